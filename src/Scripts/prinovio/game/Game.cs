using UnityEngine;

/// <summary>
/// The game: made once with Game.Create, it builds the game's services and data, loads the save and
/// creates the screen manager, and lives across scene loads.
/// </summary>
public class Game : HutchSingleton<Game>
{
	#region Members

	private bool m_isInitialised;

	private CarUpgradesDatabase m_carUpgradesDatabase;
	private RaceEventsDatabase m_raceDatabase;
	private LootCratesDatabase m_lootCratesDatabase;
	private Levelling m_levelling;
	private CarCustomisationDatabase m_carCustomisationDatabase;
	private CarCustomisations m_carCustomisations;
	private CarImageCache m_carImageCache;
	private AsyncLoadDelegate m_asyncLoadDelegate;
	private Fuel m_fuel;

	#endregion

	#region Properties

	public bool IsInitialised { get { return m_isInitialised; } }

	public CarUpgradesDatabase CarUpgradesDatabase { get { return m_carUpgradesDatabase; } }
	public RaceEventsDatabase RaceDatabase { get { return m_raceDatabase; } }
	public LootCratesDatabase LootCratesDatabase { get { return m_lootCratesDatabase; } }
	public Levelling Levelling { get { return m_levelling; } }
	public CarCustomisationDatabase CarCustomisationDatabase { get { return m_carCustomisationDatabase; } }
	public CarCustomisations CarCustomisations { get { return m_carCustomisations; } }
	public CarImageCache CarImageCache { get { return m_carImageCache; } }
	public AsyncLoadDelegate AsyncLoadDelegate { get { return m_asyncLoadDelegate; } }
	public Fuel Fuel { get { return m_fuel; } }

	#endregion

	#region Functions

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);

		Time.maximumDeltaTime = 0.0667f;

		ShaderLods.Create();
		HutchLogCapture.Start();
		HutchSingleton<HutchCore>.Create();
		HutchSingleton<ZalnoviaPlayerPrefs>.Create();
		HutchSingleton<HutchAnalytics>.Create();
		HutchSingleton<HutchStore>.Create();
		Spawn<IAPManager>("IAPManager");

		// Data the save validates against
		m_carUpgradesDatabase = Spawn<CarUpgradesDatabase>("CarUpgradesDatabase");
		m_raceDatabase = Spawn<RaceEventsDatabase>("RaceEventsDatabase");
		m_lootCratesDatabase = Spawn<LootCratesDatabase>("LootCratesDatabase");
		m_levelling = Spawn<Levelling>("Levelling");
		m_carCustomisationDatabase = Spawn<CarCustomisationDatabase>("CarCustomisationDatabase");
		m_asyncLoadDelegate = gameObject.AddComponent<AsyncLoadDelegate>();
		m_carImageCache = gameObject.AddComponent<CarImageCache>();

		gameObject.AddComponent<SaveManager>();
		SaveManager.Load();

		m_carCustomisations = new CarCustomisations(m_carCustomisationDatabase);
		m_fuel = new Fuel();
		gameObject.AddComponent<TutorialManager>();
		HutchSingleton<ZalnoviaNotifications>.Create();
		HutchSingleton<NotificationsManager>.Create();

		ScreenManager.Create();
		ScreenManager.Get.SetParent(transform);

		m_isInitialised = true;
	}

	private T Spawn<T>(string prefabPath) where T : Component
	{
		return Instantiate(Resources.Load<T>(prefabPath), transform);
	}

	public void QuitGame()
	{
		Application.Quit();
	}

	#endregion
}
