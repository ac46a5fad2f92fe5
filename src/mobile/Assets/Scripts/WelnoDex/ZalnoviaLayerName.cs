using System;
using UnityEngine;

/// <summary>
/// A layer chosen in the inspector.
/// </summary>
[Serializable]
public class ZalnoviaLayerName
{
	[SerializeField]
	private int m_layerIndex = 0;

	public int LayerIndex
	{
		get { return m_layerIndex; }
	}
}
