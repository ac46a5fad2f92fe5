/*
 * GameObject helpers. They forward UI-child and path requests to Transform extensions, walk the
 * hierarchy recursively to set layers and hide flags, test ancestry, filter components by any
 * assignable type, and cross-fade UI alpha through whichever fading component is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class GameObjectExtensions
{
	#region Transforms

	public static RectTransform AddUiChild(this GameObject gameObject, string name)
	{
		return gameObject.transform.AddUiChild(name, Vector2.zero);
	}

	public static RectTransform AddUiChild(this GameObject gameObject, string name, Vector2 offset)
	{
		return gameObject.transform.AddUiChild(name, offset);
	}

	public static RectTransform AddUiChild(this GameObject gameObject, string name, Vector2 size, Vector2 position)
	{
		return gameObject.transform.AddUiChild(name, size, position, Vector2.zero);
	}

	public static RectTransform AddUiChild(this GameObject gameObject, string name, Vector2 size, Vector2 position, Vector2 offset)
	{
		return gameObject.transform.AddUiChild(name, size, position, offset);
	}

	#endregion

	#region Layers

	public static void SetAllLayers(this GameObject obj, int layer)
	{
		// Pre-order recursion: this object first, then each child's whole subtree, so every
		// descendant ends up on the layer.
		obj.layer = layer;
		foreach (Transform transform in obj.transform)
		{
			transform.gameObject.SetAllLayers(layer);
		}
	}

	#endregion

	#region Children

	public static IEnumerable<GameObject> Children(this GameObject parent)
	{
		// Lazy iterator over direct children only. Nothing runs until it is enumerated, so it
		// reflects the hierarchy at that moment.
		foreach (Transform child in parent.transform)
		{
			yield return child.gameObject;
		}
	}

	#endregion

	#region Components

	public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
	{
		var component = gameObject.GetComponent<T>();
		// The explicit != goes through Unity's overloaded equality, so a destroyed component
		// counts as missing and a new one is added.
		return component != null ? component : gameObject.AddComponent<T>();
	}

	#endregion

	#region Paths

	public static string Path(this GameObject obj)
	{
		return obj.transform.Path();
	}

	public static string Path(this GameObject obj, int skip)
	{
		return obj.transform.Path(skip);
	}

	#endregion

	#region Casts

	public static T[] GetComponentsAssignableTo<T>(this GameObject gameObject) where T : class
	{
		// Filtering with "is", not a typed GetComponents, lets T be any class or interface that
		// the components derive from or implement.
		return gameObject.GetComponents<Component>().Where(x => x is T).Cast<T>().ToArray();
	}

	public static T[] GetComponentsInChildrenAssignableTo<T>(this GameObject gameObject) where T : class
	{
		return gameObject.GetComponentsInChildren<Component>().Where(x => x is T).Cast<T>().ToArray();
	}

	#endregion

	#region Ancestry

	public static bool IsAncestorOf(this GameObject obj, Component component)
	{
		if (component == null)
		{
			return false;
		}

		return obj.IsAncestorOf(component.gameObject);
	}

	public static bool IsAncestorOf(this GameObject obj, GameObject other)
	{
		if (other == null)
		{
			return false;
		}

		// The walk starts at other itself, so an object counts as its own ancestor.
		var xform = other.transform;

		do
		{
			if (xform.gameObject == obj)
			{
				return true;
			}

			xform = xform.parent;
		}

		while (xform != null);

		return false;
	}

	#endregion

	#region Flags

	public static void SetHideFlags(this GameObject obj, HideFlags flags)
	{
		obj.hideFlags = flags;
		// Same pre-order recursion as SetAllLayers, so the flags reach every descendant.
		foreach (Transform xform in obj.transform)
		{
			xform.gameObject.SetHideFlags(flags);
		}
	}

	#endregion
	
	#region UI

	public static void CrossFadeAlpha(this GameObject gameobject, float alpha, float duration, bool ignoreTimeScale, bool setActive = false)
	{
		// A CanvasGroup is preferred over a Graphic. The Graphic branch drops setActive, because
		// Graphic.CrossFadeAlpha has no such parameter.
		var canGroup  = gameobject.GetComponent<CanvasGroup>();
		var canRander = gameobject.GetComponent<Graphic>();
		if (canGroup != null)
		{
			canGroup.CrossFadeAlpha(alpha, duration, ignoreTimeScale, setActive);
		}
		else if (canRander != null)
		{
			canRander.CrossFadeAlpha(alpha, duration, ignoreTimeScale);
		}
		else if (setActive)
		{
			// With nothing to fade, visibility switches at once: any nonzero alpha activates, and
			// zero deactivates.
			gameobject.SetActive(alpha != 0);
		}
	}

	#endregion
}
