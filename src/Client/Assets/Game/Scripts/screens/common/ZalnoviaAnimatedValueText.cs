using UnityEngine;

/// <summary>
/// A text that counts its number up (or down) from one value to the next.
/// </summary>
public class ZalnoviaAnimatedValueText : HutchText
{
	[SerializeField]
	private float m_duration = 0.5f;

	private int m_from;
	private int m_to;
	private float m_startTime;
	private bool m_counting;

	public void SetTarget(int from, int to)
	{
		m_from = from;
		m_to = to;
		m_startTime = Time.time;
		ShowValue();
	}

	private void Update()
	{
		if (m_counting)
		{
			ShowValue();
		}
	}

	private void ShowValue()
	{
		float t = m_duration > 0f ? Mathf.Clamp01((Time.time - m_startTime) / m_duration) : 1f;
		text = Mathf.RoundToInt(Mathf.Lerp(m_from, m_to, t)).ToString();
		m_counting = t < 1f;
	}
}
