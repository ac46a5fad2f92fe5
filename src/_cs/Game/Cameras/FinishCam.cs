using UnityEngine;
using UnityEngine.Playables;
using Cinemachine;

/**
 * A camera that is activated on a race finish. Motion and camera transition logic
 * is handled via timeline animations and director (this class only plays it back).
 * The camera's position offset is setup so its position can be triggered in a consistent way.
 */
public class FinishCam : MonoBehaviour {

	// Playables
	[SerializeField] PlayableDirector m_finish_camera_director;

	// Finish Cam GameObject
	[SerializeField] CinemachineVirtualCamera m_camera;
	[SerializeField] private Vector3 m_play_position_offset;

	/// <summary>
	/// Starts hidden with the timeline rewound and stopped, so OnRaceFinished always plays from the
	/// start.
	/// </summary>
	public void Init()
	{
		this.gameObject.SetActive(false);

		m_finish_camera_director.time = 0;
		m_finish_camera_director.Stop();
	}

	public void OnRaceFinished(Vector3 finish_position)
	{
		this.gameObject.SetActive(true);
		// Positioned before Play so the timeline runs relative to the finish point.
		this.transform.position = finish_position + m_play_position_offset;

		// Play intro race start animation
		m_finish_camera_director.Play();
	}
}
