/*
 * Keeps three parallel entries for every car in the current save, each tied to its saved car ID:
 * the chosen customisation records, the options available for its model, and the options already
 * bought. The lists are filled from the save at construction and then kept in step by global
 * router events. An added car appends one entry to each list, a removed car deletes the matching
 * entry from each, and a save reset clears all three and rebuilds them from the save.
 */
using UnityEngine;
using System.Collections.Generic;


public class CarCustomisations
{
	/// <summary>
	/// Each lookup is a linear List.Find and returns null when no entry matches.
	/// </summary>
	public CarCustomisation             GetCustomisation(GUID saved_car_ID)				{ return m_car_customisations.Find(delegate(CarCustomisation car) { return car.SavedCarID() == saved_car_ID; }); }
	public CarCustomisationOptions       GetCustomisationOptions(string model_name)			{ return m_car_customisation_options.Find(delegate(CarCustomisationOptions car) { return car.m_model_name == model_name; }); }
	public CarCustomisationPurchasedOptions GetCustomisationPurchasedOptions(GUID saved_car_ID)	{ return m_car_customisation_purchased_options.Find(delegate(CarCustomisationPurchasedOptions car) { return car.SavedCarID() == saved_car_ID; }); }
	/// <summary>
	/// Counts only the customisation list; the other two lists are filled alongside it, one entry
	/// per car.
	/// </summary>
	public int                          Count()                                        { return m_car_customisations.Count; }


	/// <summary>
	/// m_database is stored because the event handlers use it later to build records; the
	/// subscription handles are kept in m_subscriptions.
	/// </summary>
	public CarCustomisations(CarCustomisationDatabase database)
	{
		m_database = database;
		InitFromSave(database);
		m_subscriptions.Add(EventRouter.Global.Subscribe(OnCarAdded, GameEventCode.Car_Added));
		m_subscriptions.Add(EventRouter.Global.Subscribe(OnCarRemoved, GameEventCode.Car_Removed));
		m_subscriptions.Add(EventRouter.Global.Subscribe(OnSaveReset, GameEventCode.Save_Reset));
	}


	void InitFromSave(CarCustomisationDatabase database)
	{
		var saves = HutchSaveManager<Save>.Current.Cars;
		
		for (int i = 0, count = saves.Count; i < count; ++i)
		{
			var save = saves[i];
			var car_data = CarDatabase.GetByGuid(save.CarDataGuid);
			m_car_customisations.Add(new CarCustomisation(save.ID, car_data, new CarCustomisationRecords(save.Customisation, database)));
			// Options are built per car from its model name, so two cars of the same model each
			// get their own entry.
			m_car_customisation_options.Add(new CarCustomisationOptions(save.ID, car_data.ModelName, database));
			m_car_customisation_purchased_options.Add(new CarCustomisationPurchasedOptions(save.ID, save.PurchasedCustomisations, database));
		}
	}


	void OnCarAdded(System.Enum evt, object parameter)
	{
		// Parameters that are not CarSaveData are ignored.
		var save_data = parameter as Save.CarSaveData;
		
		if (save_data != null)
		{
			var car_data = CarDatabase.GetByGuid(save_data.CarDataGuid);
			m_car_customisations.Add(new CarCustomisation(save_data.ID, car_data, new CarCustomisationRecords(save_data.Customisation, m_database)));
			m_car_customisation_options.Add(new CarCustomisationOptions(save_data.ID, car_data.ModelName, m_database));
			m_car_customisation_purchased_options.Add(new CarCustomisationPurchasedOptions(save_data.ID, save_data.PurchasedCustomisations, m_database));
		}
	}


	void OnCarRemoved(System.Enum evt, object parameter)
	{
		Save.CarSaveData save_data = parameter as Save.CarSaveData;
		if(save_data != null)
		{
			GUID saved_car_ID = save_data.ID;
			
			// Each list is searched separately, and only the first match is removed from each; a
			// missing entry in one list does not stop removal from the others.
			int index = m_car_customisations.FindIndex(delegate(CarCustomisation car) { return car.SavedCarID() == saved_car_ID; });
			if (index != -1)
			{
				m_car_customisations.RemoveAt(index);
			}
			// The options list matches on its m_saved_car_ID field rather than a SavedCarID()
			// call.
			index = m_car_customisation_options.FindIndex(delegate(CarCustomisationOptions car) { return car.m_saved_car_ID == saved_car_ID; });
			if (index != -1)
			{
				m_car_customisation_options.RemoveAt(index);
			}
			index = m_car_customisation_purchased_options.FindIndex(delegate(CarCustomisationPurchasedOptions car) { return car.SavedCarID() == saved_car_ID; });
			if (index != -1)
			{
				m_car_customisation_purchased_options.RemoveAt(index);
			}
		}
	}


	void OnSaveReset(System.Enum evt, object parameter)
	{
		m_car_customisations.Clear();
		m_car_customisation_options.Clear();
		m_car_customisation_purchased_options.Clear();
		// Reusing InitFromSave rebuilds the lists in the order of the save's car list.
		InitFromSave(m_database);
	}


	CarCustomisationDatabase                  m_database;
	List<CarCustomisation>                    m_car_customisations = new List<CarCustomisation>();
	List<CarCustomisationOptions>             m_car_customisation_options = new List<CarCustomisationOptions>();
	List<CarCustomisationPurchasedOptions>    m_car_customisation_purchased_options = new List<CarCustomisationPurchasedOptions>();
	List<RouterSubscription>				            m_subscriptions = new List<RouterSubscription>();
}
