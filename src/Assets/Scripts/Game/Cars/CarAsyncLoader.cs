/*
 * Defers building a car until a coroutine asks for it. The constructor only stores the spawn
 * parameters. LoadCarController first waits for the car's resources through LoadCarResources, then
 * waits for CarController.CreateAsync, and StopLoadingAndDestroy tears down whatever exists or is
 * still loading. Both in-flight loaders, the finished controller and resources, and the two flags
 * are the shared state. Each loader field is cleared once its result is taken, so a non-null
 * loader means that stage has not finished, and after StopLoadingAndDestroy every field is null
 * again so loading can start over.
 */
using UnityEngine;
using System;
using System.Collections;
using P31.Utils;
using System.Collections.Generic;

public class CarControllerAsyncLoader
{
	MonoBehaviour					m_owner;
	CarController					m_car_controller;
	/// <summary>
	/// True from the start of LoadCarController until it either finishes or abandons the load for
	/// lack of resources.
	/// </summary>
	bool							m_is_loading;
	/// <summary>
	/// Set only after the controller loader's coroutine has finished and its result has been taken.
	/// </summary>
	bool							m_is_loaded;
	CarResources					m_car_resources;
	AsyncLoader<CarController>		m_car_controller_loader;
	AsyncLoader<CarResources>		m_car_resources_loader;

	// Init
	CarController.ePlayerType 		m_player_type;
	CarVariant				  		m_variant;
	TierData						m_tier_data;
	RaceEvent						m_race_event;
	CurvySpline						m_spline;
	CarData.CarStartData			m_car_start_data;
	CarController.CarTransformSettings m_transform_settings;
	int								m_lod;
	float							m_torque_upgrade_percent;
	float							m_boost_upgrade_percent;
	float							m_start_dist;
	float							m_start_offset;
	CarController.BoostSettings		m_boost_settings;

	public CarControllerAsyncLoader( MonoBehaviour owner,
									 CarController.ePlayerType player_type,
									 CarVariant variant,
									 int lod,
									 float torque_upgrade_percent, 
									 float boost_upgrade_percent, 
									 TierData tier_data, 
									 RaceEvent race_event, 
									 CurvySpline spline,
									 float start_dist,
									 float start_offset,
									 CarData.CarStartData car_start_data, 
									 CarController.CarTransformSettings transform_settings,
									 CarController.BoostSettings boost_settings )
	{
		m_owner = owner;
		m_player_type = player_type; 
		m_variant = variant; 
		m_tier_data = tier_data;
		m_race_event = race_event;
		m_spline = spline;
		m_car_start_data = car_start_data;
		m_transform_settings = transform_settings;
		m_lod = lod;
		m_torque_upgrade_percent = torque_upgrade_percent;
		m_boost_upgrade_percent = boost_upgrade_percent;
		m_start_dist = start_dist;
		m_start_offset = start_offset;
		m_boost_settings = boost_settings;
	}

	public IEnumerator LoadCarController()
	{
		// Once a controller exists this call does nothing, and both flags keep their current
		// values.
		if( m_car_controller == null )
		{
			m_is_loaded = false;
			m_is_loading = true;

			if( m_car_resources == null )
			{
				// Yielding the nested iterator runs LoadCarResources to completion inside this
				// coroutine before the next step.
				yield return LoadCarResources();
			}

			// Resources still null means the resource load produced nothing, so the load is
			// abandoned with both flags false and no controller loader created.
			if( m_car_resources == null )
			{
				m_is_loading = false;
				m_is_loaded = false;
				yield break;
			}

			// A controller loader already in flight is waited on rather than starting a second
			// creation.
			if( m_car_controller_loader == null )
			{

				// The controller is built from the stored parameters plus the loaded resources,
				// which is why resources must be loaded first.
				m_car_controller_loader = CarController.CreateAsync( m_owner,
																	 m_player_type, 
																	 m_variant, 
																	 m_lod,
																	 m_torque_upgrade_percent, 
																	 m_boost_upgrade_percent, 
																	 m_tier_data, 
																	 m_race_event, 
																	 m_spline,
																	 m_start_dist,
																	 m_start_offset,
																	 m_car_start_data,
																	 m_car_resources,
																	 m_transform_settings,
																	 m_boost_settings );
			}

			yield return m_car_controller_loader.Coroutine;

			// Taking the result and then dropping the loader marks this stage finished, so
			// StopLoadingAndDestroy will not try to stop a coroutine that has already completed.
			m_car_controller = m_car_controller_loader.Result;
			m_car_controller_loader = null;

			m_is_loading = false;
			m_is_loaded = true;
		}
	}

    /// <summary>
    /// Can be run on its own to fetch resources ahead of the controller; it does nothing when
    /// resources are already loaded, and it reuses a loader already in flight.
    /// </summary>
    public IEnumerator LoadCarResources()
    {
		if( m_car_resources == null )
		{
			if( m_car_resources_loader == null )
			{
				// Resources are chosen by the variant's model name and decal albedo together with
				// the player type.
				m_car_resources_loader = CarResources.LoadAsync( m_owner, m_variant.ModelName, m_variant.DecalAlbedo, m_player_type );
			}

    		yield return m_car_resources_loader.Coroutine;
    		m_car_resources = m_car_resources_loader.Result;
			m_car_resources_loader = null;
    	}
    }

	public CarController GetCarController()
	{
		return m_car_controller;
	}

	public CarResources GetCarResources()
	{
		return m_car_resources;
	}

	public string ModelName()
	{
		return m_variant.ModelName;
	}

	/// <summary>
	/// owner must be the MonoBehaviour running the loaders' coroutines, because StopCoroutine only
	/// affects coroutines started on that behaviour.
	/// </summary>
	public void StopLoadingAndDestroy( MonoBehaviour owner )
	{
		if( m_car_controller_loader != null )
		{
		   // A result the interrupted loader has already produced is adopted, so it gets destroyed
		   // below rather than staying in the scene.
		   if(  m_car_controller_loader.Result != null && m_car_controller == null )
		   {
			   m_car_controller = m_car_controller_loader.Result;
		   }

			owner.StopCoroutine( m_car_controller_loader.Coroutine );
			m_car_controller_loader = null;
		}

		if( m_car_controller != null )
		{
			// The controller's whole GameObject is destroyed, not just the component.
			UnityEngine.Object.Destroy( m_car_controller.gameObject );
			m_car_controller = null;

		}
		
		// Resources are torn down only after the controller that was built from them.
		if( m_car_resources_loader != null )
		{
		   if(  m_car_resources_loader.Result != null && m_car_resources == null )
		   {
			   m_car_resources = m_car_resources_loader.Result;
		   }

			owner.StopCoroutine( m_car_resources_loader.Coroutine );
			m_car_resources_loader = null;
		}

		if( m_car_resources != null )
		{
			// Resources release themselves through their own teardown, which is given the same
			// owner.
			m_car_resources.StopLoadingAndDestroyResources( owner );
			m_car_resources = null;
		}

		m_is_loading = false;
		m_is_loaded = false;
	}

	public bool IsLoading()
	{
		return m_is_loading;
	}

	public bool IsLoaded()
	{
		return m_is_loaded;
	}
}
