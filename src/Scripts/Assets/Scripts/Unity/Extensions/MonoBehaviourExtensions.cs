/*
 * Component helpers for MonoBehaviours: fetch a component or add it, and instantiate a prefab from
 * Resources as a child of the behaviour.
 */
using System.IO;
using UnityEngine;

public static class MonoBehaviourExtensions
{
	public static TComponent GetOrAddComponent<TComponent>(this MonoBehaviour behaviour) where TComponent : Component
	{
		var component = behaviour.GetComponent<TComponent>();
		if (component == null)
		{
			component = behaviour.gameObject.AddComponent<TComponent>();
		}

		return component;
	}

	public static TComponent LoadChildPrefab<TComponent>(this MonoBehaviour behaviour, string name) where TComponent : Component
	{
		var prefab = Resources.Load<GameObject>(name);
		if (prefab == null)
		{
			Debug.LogError("Failed to load prefab {0}", name.Quote());
			return null;
		}

		var instance = Object.Instantiate(prefab);
		// The last path segment names the instance, so "UI/Menu" gives "Menu". SetParent keeps the
		// world position by default.
		instance.name = Path.GetFileName(name);
		instance.transform.SetParent(behaviour.transform);
		return instance.GetComponent<TComponent>();
	}
}
