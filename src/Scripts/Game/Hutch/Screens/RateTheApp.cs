#region Using Statements
using UnityEngine;
#endregion

/// <summary>
/// Asks the player once, when back in the garage after enough races, to rate the game in the store
/// </summary>
public static class RateTheApp
{
	#region Constants

	const int kRacesBeforeAsking = 3;

	#endregion

	#region Properties

	public static string AppStoreURL
	{
		get { return "market://details?id=" + Application.identifier; }
	}

	#endregion

	#region Functions

	public static bool ShouldShowCustomRatingDialog()
	{
		Save save = HutchSaveManager<Save>.Current;
		if (save.RateTheAppCount == 0 && save.GetNumRacesCompleted() >= kRacesBeforeAsking)
		{
			save.RateTheAppCount++;
			return true;
		}
		return false;
	}

	#endregion
}
