/// <summary>
/// The screens of the ScreenManager prefab's list, in its order (HutchScreenManager maps a value to its
/// resource index by subtracting one, so None comes first).
/// </summary>
public enum ScreenNames
{
	None,
	SplashScreen,
	CarScreen,
	WorldMapScreen,
	ValidationShopScreen,
	TestRaceScreen,
	HUD,
	ResultScreen,
	UpgradeScreen,
	CustomisationScreen,
	ShopScreen
}
