/*
 * Displays the current fuel, a countdown to the next unit and a fill bar, refreshing about once a
 * second while both text canvases exist and are enabled. The fuel button opens the out-of-fuel
 * popup.
 */
using UnityEngine;

public class FuelElement : MonoBehaviour 
{
	public HutchText m_fuelAmount;
	public HutchText m_fuelTimer;
	public HutchImage m_fuelFillAmount;

	private float m_lastUpdateTime = 0;
	private int m_lastFuelLevel = -1;

	void Update()
	{
		if (ShouldUpdate())
		{
			UpdateFuel();
		}
		else
		{
			m_lastUpdateTime = 0; // Ensure that if this panel is shown there will be an immediate update
		}
	}

	private bool ShouldUpdate()
	{
		return m_fuelTimer.canvas != null &&
			m_fuelTimer.canvas.enabled &&
			m_fuelAmount.canvas != null &&
			m_fuelAmount.canvas.enabled;
	}

	private void UpdateFuel()
	{
		// Unscaled time keeps the countdown running while the game's time scale is changed or
		// zero.
		if (m_lastUpdateTime == 0 || Time.unscaledTime >= m_lastUpdateTime + 1f) // Refresh each second
		{
			Fuel fuel = HutchSingleton<Game>.Get.Fuel;

			int currentFuel = fuel.GetFuel();
			if (currentFuel != m_lastFuelLevel)
			{
				m_fuelAmount.text = currentFuel.ToString();

				// At full fuel the timer reads "FULL" and the bar is empty; this branch runs only
				// when the level changes.
				if(currentFuel == fuel.MaxFuel())
				{
					m_fuelTimer.text = "FULL";
					m_fuelFillAmount.fillAmount = 0f;
				}
				
				m_lastFuelLevel = currentFuel;
			}

			if(currentFuel < fuel.MaxFuel())
			{
				System.TimeSpan timeDifference = HutchSingleton<Game>.Get.Fuel.TimeUntilFuelAdded();
                
				m_fuelTimer.text = string.Format("{0:D2}:{1:D2}", timeDifference.Minutes, timeDifference.Seconds);
                
				// For example, with a 300 second replenish time and 120 seconds left, percentage
				// is 0.4 and the bar fills to 0.6.
				float percentage = (float)timeDifference.TotalSeconds/fuel.FuelReplenishTime();
                m_fuelFillAmount.fillAmount = 1-percentage;
			}

			m_lastUpdateTime = Time.unscaledTime;
		}
	}

	public void OnFuelButtonClicked()
	{
		OutOfFuelPopup.Data data = new OutOfFuelPopup.Data(LocalisationKeys.FUEL);
		EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup,
									  new object[] {
														PopupNames.OutOfFuelPopup, 
														data
													});
	}
}
