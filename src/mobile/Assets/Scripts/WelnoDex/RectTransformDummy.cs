/*
 * Keeps a target RectTransform, which may sit under another parent, matching this object's world
 * position, rotation, scale, size and pivot, in edit mode as well. The Target setter caches
 * references and syncs once, and Update then resyncs whenever this transform reports a change. The
 * target's active state follows this component's enabled state, and the target is destroyed along
 * with it.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class RectTransformDummy : MonoBehaviour
{
	[SerializeField] RectTransform m_target;
	[SerializeField] Color m_color = Color.white;

	RectTransform m_rectTransform;
	Transform m_targetParent;
	Graphic m_graphic;
	bool m_hasGraphic;
	bool m_syncColorOnFrame;

	public bool SyncColor
	{
		get { return m_syncColorOnFrame; }
		set { m_syncColorOnFrame = value; }
	}
	public RectTransform Target
	{ 
		get { return m_target; }
		set 
		{ 
			m_target = value;
			if(m_target != null)
			{
				m_rectTransform = GetComponent<RectTransform>();
				m_targetParent = m_target.parent;
				m_graphic = m_target.GetComponent<Graphic>();
				m_hasGraphic = m_graphic != null;
				if(m_hasGraphic)
				{
					// The target Graphic's colour replaces the serialised colour, so after Start
					// m_color holds the target's own colour.
					m_color = m_graphic.color;
				}
				Sync();
			}
		}
	}

	void Start()
	{
		Target = m_target;
	}

	void OnEnable()
	{
		if(m_target != null && !m_target.gameObject.activeInHierarchy)
		{
			m_target.gameObject.SetActive(true);
		}
	}
	void OnDisable()
	{
		if(m_target != null && m_target.gameObject.activeInHierarchy)
		{
			m_target.gameObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
		if(m_target != null)
		{
			if(Application.isEditor)
			{
				// Destroy cannot be used outside play mode, and isEditor is true in both modes
				// inside the editor, so the editor always uses DestroyImmediate.
				DestroyImmediate(m_target.gameObject);
			}else{
				Destroy(m_target.gameObject);
			}
		}
	}

	void Update()
	{
		if(m_target != null && m_rectTransform.hasChanged)
		{
			Sync();
		}else if(m_syncColorOnFrame && m_hasGraphic)
		{
			m_graphic.color = m_color;
		}
	}

	void Sync()
	{
		var anchorMin = m_rectTransform.anchorMin;
		var anchorMax = m_rectTransform.anchorMax;

		m_target.position = m_rectTransform.position;
		m_target.rotation = m_rectTransform.rotation;
		Vector3 parentScale = m_rectTransform.lossyScale;
		Vector3 scale = m_targetParent.lossyScale;
		// Divides out the target parent's scale. For example, a lossy scale of 2 under a parent at
		// 0.5 gives a local scale of 4, so the target's world scale is also 2.
		parentScale.x = parentScale.x / scale.x;
		parentScale.y = parentScale.y / scale.y;
		parentScale.z = parentScale.z / scale.z;
		m_target.localScale = parentScale;

		m_target.sizeDelta = new Vector2(m_rectTransform.rect.width,m_rectTransform.rect.height);
		// Centred anchors make sizeDelta equal the rect size.
		m_target.anchorMin = new Vector2(0.5f,0.5f);
		m_target.anchorMax = new Vector2(0.5f,0.5f);
		m_target.pivot = m_rectTransform.pivot;

		if(m_hasGraphic)
		{
			m_graphic.color = m_color;
		}

		// Clearing the flag means Update resyncs only after the next change.
		m_rectTransform.hasChanged = false;
	}
}
