using UnityEngine;
using UnityEngine.Playables;

/**
 * A camera that is activated on a race start. Motion and camera transition logic
 * is handled via timeline animations and director (this class only plays it back).
 * The camera's position offset is setup so its position can be triggered in a consistent way.
 */
public class StartCam : MonoBehaviour {

	// Playables
	[SerializeField] PlayableDirector m_start_camera_director;

	public void Init(Vector3 start_position)
	{
		// Positioned before Play so the intro runs from the start point.
		this.transform.position = start_position;

		// Play intro race start animation
		m_start_camera_director.Play();
	}

	public void OnRaceIntroEnded()
	{
		// Skips the rest of the intro by moving the timeline to its end rather than stopping it.
		m_start_camera_director.time = m_start_camera_director.playableAsset.duration;
	}
}
