/*
 * Forwards Component calls to the matching extensions on its transform or gameObject. It also
 * finds the highest ancestor that carries a given component type, by repeating upward searches
 * until none is found.
 */
using UnityEngine;

public static class ComponentExtensions
{
	#region Transforms

	public static RectTransform AddUiChild(this Component component, string name)
	{
		return component.transform.AddUiChild(name, Vector2.zero);
	}

	public static RectTransform AddUiChild(this Component component, string name, Vector2 offset)
	{
		return component.transform.AddUiChild(name, offset);
	}

	public static RectTransform AddUiChild(this Component component, string name, Vector2 size, Vector2 position)
	{
		return component.transform.AddUiChild(name, size, position, Vector2.zero);
	}

	public static RectTransform AddUiChild(this Component component, string name, Vector2 size, Vector2 position, Vector2 offset)
	{
		return component.transform.AddUiChild(name, size, position, offset);
	}

	#endregion

	#region Components

	public static TComponent AddComponent<TComponent>(this Component component) where TComponent : Component
	{
		return component.gameObject.AddComponent<TComponent>();
	}

	public static TComponent GetParentmostComponent<TComponent>(this Component component) where TComponent : Component
	{
		// GetComponentInParent checks this object first, then its ancestors. Null here means there
		// is no match anywhere above.
		var parent = component.GetComponentInParent<TComponent>();
		if (parent == null)
		{
			return null;
		}

		while (true)
		{
			if (parent.transform.parent == null)
			{
				return parent;
			}

			// Searching from the parent's parent skips the current match. For Canvas A > Canvas B
			// > C, starting at C finds B, then A, and A having no parent ends the loop.
			var grandparent = parent.transform.parent.GetComponentInParent<TComponent>();
			if (grandparent == null)
			{
				return parent;
			}

			parent = grandparent;
		}
	}

	#endregion

	#region Paths

	/// <summary>
	/// Both Path overloads only forward to the transform's Path, with or without skip.
	/// </summary>
	public static string Path(this Component component)
	{
		return component.transform.Path();
	}

	public static string Path(this Component component, int skip)
	{
		return component.transform.Path(skip);
	}

	#endregion
}
