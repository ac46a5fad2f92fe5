/*
 * Loads the assets one car needs from Resources: its prefab, global car parameters, an optional
 * decal texture and mesh assets, plus skidmark, brake-light and exhaust trail prefabs for any
 * non-AI car. Load does it all at once. LoadAsync returns a coroutine loader that makes one
 * AsyncResourceLoader per asset, waits on them in turn, then copies every result into the
 * properties together and loads the meshes synchronously. StopLoadingAndDestroyResources stops
 * loaders still registered. Empty paths resolve to null without an error, while a missing asset is
 * logged and left null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using P31RestKit;
using System.IO;
using System;

public class CarResources
{
	private const string m_global_car_params_resource = "GlobalCarParams";
	private const string m_skidmark_renderer_resources_path = "Skidmarks/SkidMarkRenderer";
	private const string m_brake_trails_resource_path = "Trails/BrakeLightTrail";
	private const string m_exhaust_trails_resource_path = "Trails/ExhaustTrail";
    private const string m_decal_root_dir = "Decals";

    public GameObject CarPrefab { get; private set; }
    public GlobalCarParams GlobalParams { get; private set; }
    public GameObject SkidmarkRendererPrefab { get; private set; }
    public GameObject BrakeLightTrailPrefab { get; private set; }
    public GameObject ExhaustTrailPrefab { get; private set; }
    public Texture2D DecalTexture { get; private set; }
	public UnityEngine.Object[] MeshAssets { get; private set; }

	private string m_model_name;
	private string m_decal_texture;
	private CarController.ePlayerType m_player_type;
	private List<AsyncResourceLoader> m_loaders;

	/// <summary>
	/// Pairs a coroutine that loads one asset with the callback that stores it; AcquireResources
	/// runs the callback only when the loader's Result is not null, otherwise the property keeps
	/// its value.
	/// </summary>
	private class AsyncResourceLoader
	{
		public delegate void AcquireResource(ResourceRequest resource_request);

		public AsyncResourceLoader(MonoBehaviour owner, IEnumerator coroutine, AcquireResource acquire_resource)
		{
			m_loader = new AsyncLoader<ResourceRequest>(owner, coroutine);
			m_acquire_resource = acquire_resource;
		}
		
		public Coroutine Coroutine { get { return m_loader != null ? m_loader.Coroutine : null; } }

		public void AcquireResources()
		{
			if (m_loader.Result != null)
				m_acquire_resource(m_loader.Result);
		}

		private AsyncLoader<ResourceRequest> m_loader;
		private AcquireResource m_acquire_resource;
	}

	private CarResources(string model_name, string decal_texture, CarController.ePlayerType player_type)
	{
		m_model_name = model_name;
		m_decal_texture = decal_texture;
		m_player_type = player_type;
		m_loaders = new List<AsyncResourceLoader>();
	}

	public static CarResources Load(string model_name, string decal_texture, CarController.ePlayerType player_type)
	{
		var result = new CarResources(model_name, decal_texture, player_type);
		result.LoadInternal();
		return result;
	}

	public static AsyncLoader<CarResources> LoadAsync(MonoBehaviour owner, string model_name, string decal_texture, CarController.ePlayerType player_type)
	{
		var result = new CarResources(model_name, decal_texture, player_type);
		return new AsyncLoader<CarResources>(owner, result.LoadAsyncInternal(owner));
	}

	public static Texture2D LoadDecalTexture(string model_name, string decal)
	{
		return LoadResource<Texture2D>(CarDecalPath(model_name, decal));
	}

	/// <summary>
	/// Compares resolved paths rather than names, so null and empty decal names count as the same;
	/// a texture must also be loaded already.
	/// </summary>
	public bool HasDecalLoaded(string decal_texture)
	{
		return DecalTexture != null && CarDecalPath(m_model_name, decal_texture) == CarDecalPath(m_model_name, m_decal_texture);
	}

	/// <summary>
	/// Stops each registered loader coroutine on the owner and forgets them; properties already
	/// assigned keep their assets.
	/// </summary>
	public void StopLoadingAndDestroyResources(MonoBehaviour owner)
	{
		foreach (var loader in m_loaders)
		{
			if (loader.Coroutine != null)
			{
				owner.StopCoroutine(loader.Coroutine);
			}
		}
		m_loaders.Clear();
	}

	public static UnityEngine.Object[] LoadMeshAssets(string model_name)
	{
		return LoadAllResources<UnityEngine.Object>(CarMeshAssetsPath(model_name));
	}

	/// <summary>
	/// The path does not depend on model_name, so every model gets the same prefab; the same holds
	/// for the exhaust trail.
	/// </summary>
	public static GameObject LoadBrakeTrailPrefab(string model_name)
	{
		return LoadResource<GameObject>(m_brake_trails_resource_path);
	}

	public static GameObject LoadExhaustTrailPrefab(string model_name)
	{
		return LoadResource<GameObject>(m_exhaust_trails_resource_path);
	}

	private void LoadInternal()
	{
		CarPrefab = LoadResource<GameObject>(CarPrefabPath(m_model_name));

		GlobalParams = LoadResource<GlobalCarParams>(m_global_car_params_resource);

		DecalTexture = LoadResource<Texture2D>(CarDecalPath(m_model_name, m_decal_texture));

		MeshAssets = LoadAllResources<UnityEngine.Object>(CarMeshAssetsPath(m_model_name));

		// Player cars have extra requirements

		if (m_player_type != CarController.ePlayerType.AI)
		{
			// AI cars never reach this block, so these three properties stay null for them.
			SkidmarkRendererPrefab = LoadResource<GameObject>(m_skidmark_renderer_resources_path);

			BrakeLightTrailPrefab = LoadResource<GameObject>(m_brake_trails_resource_path);

			ExhaustTrailPrefab = LoadResource<GameObject>(m_exhaust_trails_resource_path);
		}
	}

	private IEnumerator LoadAsyncInternal(MonoBehaviour owner)
	{
		// Each entry pairs a load coroutine with a lambda that casts the asset with as, so an
		// asset of another type is stored as null.
		m_loaders.Add(new AsyncResourceLoader(owner
				, LoadResourceAsync<GameObject>(CarPrefabPath(m_model_name))
				, (resource_request) => { CarPrefab = resource_request.asset as GameObject; }
			));

		m_loaders.Add(new AsyncResourceLoader(owner
				, LoadResourceAsync<GlobalCarParams>(m_global_car_params_resource)
				, (resource_request) => { GlobalParams = resource_request.asset as GlobalCarParams; }
			));

		m_loaders.Add(new AsyncResourceLoader(owner
				, LoadResourceAsync<Texture2D>(CarDecalPath(m_model_name, m_decal_texture))
				, (resource_request) => { DecalTexture = resource_request.asset as Texture2D; }
			));

		// Player cars have extra requirements
		if (m_player_type != CarController.ePlayerType.AI)
		{
			m_loaders.Add(new AsyncResourceLoader(owner
					, LoadResourceAsync<GameObject>(m_skidmark_renderer_resources_path)
					, (resource_request) => { SkidmarkRendererPrefab = resource_request.asset as GameObject; }
				));

			m_loaders.Add(new AsyncResourceLoader(owner
					, LoadResourceAsync<GameObject>(m_brake_trails_resource_path)
					, (resource_request) => { BrakeLightTrailPrefab = resource_request.asset as GameObject; }
				));

			m_loaders.Add(new AsyncResourceLoader(owner
					, LoadResourceAsync<GameObject>(m_exhaust_trails_resource_path)
					, (resource_request) => { ExhaustTrailPrefab = resource_request.asset as GameObject; }
				));
		}

		// Waits on each loader in list order; a null Coroutine makes the yield wait one frame.
		foreach (var loader in m_loaders)
		{
			yield return loader.Coroutine;
		}

		// Properties are set only after every wait has finished, so none is assigned mid-load.
		foreach (var loader in m_loaders)
		{
			loader.AcquireResources();
		}

		// Mesh assets have no async loader and are loaded synchronously here, after the others.
		MeshAssets = LoadAllResources<UnityEngine.Object>(CarMeshAssetsPath(m_model_name));

		// Clearing the list leaves nothing for a later StopLoadingAndDestroyResources to stop.
		m_loaders.Clear();

		// The last value yielded is this CarResources instance.
		yield return this;
	}

	private static string CarMeshAssetsPath(string model_name)
	{
		return Path.Combine("Models", model_name, StringExtensions.Args("000_{0}_Meshes", model_name));
	}

	/// <summary>
	/// A null or empty decal gives an empty path, which the loaders treat as no decal: LoadResource
	/// returns null and LoadResourceAsync ends at once, neither logging. Otherwise the path
	/// combines Decals, the model and the decal name.
	/// </summary>
	private static string CarDecalPath(string model_name, string decal)
	{
		if (String.IsNullOrEmpty(decal))
		{
			return string.Empty;
		}
		return Path.Combine(m_decal_root_dir, model_name, decal);
	}

	private static string CarPrefabPath(string model_name)
	{
		return Path.Combine("Models", model_name, model_name);
	}

	/// <summary>
	/// Returns null silently for an empty name; a failed Resources.Load is logged and its null
	/// returned.
	/// </summary>
	private static T LoadResource<T>(string resource_name) where T : UnityEngine.Object
	{
		if (String.IsNullOrEmpty(resource_name))
		{
			return null;
		}
		var result = Resources.Load<T>(resource_name);
		if (result == null)
		{
			LogLoadResourceError(resource_name);
		}
		return result;
	}

	private static T[] LoadAllResources<T>(string resource_name) where T : UnityEngine.Object
	{
		if (String.IsNullOrEmpty(resource_name))
		{
			return null;
		}
		var result = Resources.LoadAll<T>(resource_name);
		// An empty array is logged as a failure but still returned.
		if (result == null || result.Length == 0)
		{
			LogLoadResourceError(resource_name);
		}
		return result;
	}

	private static IEnumerator LoadResourceAsync<T>(string resource_name) where T : UnityEngine.Object
	{
		if (String.IsNullOrEmpty(resource_name))
		{
			yield break;
		}
		var resource_request = Resources.LoadAsync<T>(resource_name);
		// Yielding the ResourceRequest suspends the coroutine until Unity finishes the load, after
		// which asset can be checked.
		yield return resource_request;

		if (resource_request.asset == null)
		{
			LogLoadResourceError(resource_name);
		}
	}

	private static void LogLoadResourceError(string resource_name)
	{
		Debug.LogError(Topic.Cars, "Failed to load resource {0}", resource_name.Quote());
	}
}
