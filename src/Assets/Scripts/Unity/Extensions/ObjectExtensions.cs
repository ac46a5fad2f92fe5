/*
 * Wrappers for UnityEngine.Object that destroy an object or find the one scene instance of a type,
 * logging instead of throwing when the count is not exactly one.
 */
using UnityEngine;

public static class ObjectExtensions
{
	public static void DestroyASAP(this Object obj)
	{
		Object.Destroy(obj);
	}

	public static T FindObjectOfType<T>(bool warnIfNone = true) where T : Object
	{
		var objects = Object.FindObjectsOfType<T>();
		if (objects.Length < 1)
		{
			if (warnIfNone)
			{
				Debug.LogWarning("Looking for object of type: " + typeof(T) + " in scene, but could not find any");
			}

			return null;
		}

		// More than one match is only logged. The first element the search returned is still used.
		if (objects.Length > 1)
		{
			Debug.LogError("Looking for object of type: " + typeof(T) + " in scene, but found too many: " + objects.Length);
		}

		return objects[0];
	}
}
