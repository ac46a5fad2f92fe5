using UnityEngine;

/// <summary>
/// Holds the UI script whose updates it looks after (a ZalnoviaRapidActionButton hands itself in).
/// </summary>
public class UISleepMonoUpdate : MonoBehaviour
{
	private MonoBehaviour m_targetScript;

	public MonoBehaviour TargetScript
	{
		get { return m_targetScript; }
		set { m_targetScript = value; }
	}
}
