/// <summary>
/// One of the player's hero cars shown in the hub: its data, its car object and its save
/// </summary>
public class HeroCarData
{
	private CarData m_carData;
	private CarController m_carController;
	private Save.CarSaveData m_carSaveData;

	public HeroCarData(CarData carData, CarController carController, Save.CarSaveData carSaveData)
	{
		m_carData = carData;
		m_carController = carController;
		m_carSaveData = carSaveData;
	}

	public CarData CarData { get { return m_carData; } }
	public CarController CarController { get { return m_carController; } }
	public Save.CarSaveData CarSaveData { get { return m_carSaveData; } }
}
