/*
 * A UI Graphic that draws nothing unless the shared static debug flag is on; in that case it draws
 * its default quad in translucent green. When Padding is set and auto padding is on, it stretches
 * to cover its parent plus a margin on each side. The never-auto-pad flag keeps auto padding
 * switched off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InvisibleHitZone : Graphic
{
	[SerializeField] bool m_autoPadding = true;
	[SerializeField] float m_padding = 5f;
	[SerializeField][HideInInspector] bool m_neverAutoPad = false;

	static bool m_debug = false;

	public static bool Debug
	{
		get { return m_debug; }
		set 
		{
			m_debug = value;
			// Each zone that is found is marked dirty, so OnPopulateMesh rebuilds it in the new
			// mode.
			InvisibleHitZone[] zones = FindObjectsOfType<InvisibleHitZone>();
			for(int i = 0; i < zones.Length; i++)
			{
				zones[i].SetVerticesDirty();
			}
		}
	}

	public bool AutoPadding
	{
		get { return m_autoPadding; }
		set { if(value && m_neverAutoPad) value = false;  m_autoPadding = value; }
	}
	public bool NeverAutoPad
	{
		get { return m_neverAutoPad; }
		// Setting this to true also clears auto padding, and after that the AutoPadding setter
		// turns any true into false.
		set { m_neverAutoPad = value; if(m_neverAutoPad) m_autoPadding = false; }
	}
	public float Padding { 
		get { return m_padding; } 
		set { m_padding = value; if(m_autoPadding) Stretch(); } 
	}


	protected override void OnPopulateMesh(VertexHelper toFill)
	{
		bool debug = m_debug;
		if(debug)
		{
			base.OnPopulateMesh(toFill);

			List<UIVertex> vertices = new List<UIVertex>();
			toFill.GetUIVertexStream(vertices);
			for(int i = 0; i < vertices.Count; i++)
			{
				UIVertex vert = vertices[i];
				vert.color = new Color32(0,255,0,100);
				vertices[i] = vert;
			}
			toFill.Clear();
			toFill.AddUIVertexTriangleStream(vertices);
		}else{
			toFill.Clear();
		}
	}

	void Stretch()
	{
		rectTransform.anchorMin = Vector2.zero;
		rectTransform.anchorMax = Vector2.one;
		rectTransform.anchoredPosition = Vector2.zero;
		// The anchors span the parent, so a positive sizeDelta grows past it. For example, padding
		// 5 adds 10 to the width and height, which is 5 beyond each edge.
		rectTransform.sizeDelta = new Vector2(m_padding * 2f, m_padding * 2f);
	}
}
