/*
 * Coordinates the race's start, chase and finish cameras through Init, the end of the intro, the
 * finish and a restart. It forwards car collisions to the chase camera and tracks whether the
 * chase camera is the active view. Each frame it copies the player car's pose onto the follow and
 * look-at objects.
 */
using UnityEngine;

public class RaceCameras : MonoBehaviour
{
	[SerializeField] private Camera m_camera;

	[SerializeField] private ChaseCam m_chase_cam;
	[SerializeField] private StartCam m_start_cam;
	[SerializeField] private FinishCam m_finish_cam;

	[SerializeField] public GameObject m_follow_transform;
	[SerializeField] public GameObject m_look_at_transform;

	private CarController m_player_car;
	private bool m_chase_cam_active;

	public void Init(CarController player_car, Vector3 start_position) {
		m_player_car = player_car;

		UpdateTransforms();

		// The chase view counts as active only after the intro ends or Cinemachine reports it
		// activated.
		m_chase_cam_active = false;

		m_chase_cam.Init(player_car);
		m_start_cam.Init(start_position);
		m_finish_cam.Init();
	}

	public void OnCarCollisionEnter(CarController car, UnityEngine.Collision collision)
	{
		m_chase_cam.OnCarCollisionEnter(car, collision);
	}

	public void OnCameraActivated(Cinemachine.ICinemachineCamera cinemachine_camera)
	{
		// Report whenever the game's chase cam becomes active
		if (ReferenceEquals(cinemachine_camera, m_chase_cam.VirtualCamera())) {
			// Event value 1 marks the chase view and 0 any other camera; another camera activating
			// does not clear the flag here.
			EventRouter.Global.RouteEvent(GameEventCode.Camera_Activated, 1f);
			m_chase_cam_active = true;
		} else {
			EventRouter.Global.RouteEvent(GameEventCode.Camera_Activated, 0f);
		}
	}

	public void OnRaceIntroEnded()
	{
		m_start_cam.OnRaceIntroEnded();
		m_chase_cam_active = true;
	}

	public void OnRaceFinished(Vector3 position)
	{
		m_chase_cam.OnRaceFinished();
		m_chase_cam_active = false;

		m_finish_cam.OnRaceFinished(position);
	}

	public void OnRestart(CarController player_car, Vector3 start_position)
	{
		m_player_car = player_car;

		UpdateTransforms();

		// A restart skips the intro: the start camera is hidden and the chase camera is reported
		// active directly, without waiting for Cinemachine.
		m_start_cam.gameObject.SetActive(false);

		m_chase_cam_active = true;
		m_chase_cam.Reset(player_car);

		m_finish_cam.Init();

		EventRouter.Global.RouteEvent(GameEventCode.Camera_Activated, 1f);
	}

	public bool ChaseCamActive()
	{
		return m_chase_cam_active;
	}

	private void Awake()
	{
		// Disable the fallback root cinemachine camera, which interferes with the current active camera
		if (m_camera != null)
			m_camera.eventMask = 0;
	}

	private void Update()
	{
		UpdateTransforms();
	}

	/// <summary>
	/// Does nothing until Init or OnRestart supplies a car.
	/// </summary>
	private void UpdateTransforms() {
		if (m_player_car != null) {
			m_follow_transform.transform.position = m_player_car.transform.position;
			m_follow_transform.transform.rotation = m_player_car.transform.rotation;
			m_look_at_transform.transform.position = m_player_car.transform.position;
			m_look_at_transform.transform.rotation = m_player_car.transform.rotation;
		}
	}
}
