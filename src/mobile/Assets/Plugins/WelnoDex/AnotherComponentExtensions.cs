using UnityEngine;

namespace ExtensionMethods
{
	public static class AnotherComponentExtensions
	{
		/// <summary>
		/// The first other component of the object that is a T (a collector finds the screen it forwards to).
		/// </summary>
		public static T GetAnotherComponent<T>(this Component component) where T : class
		{
			foreach (Component other in component.GetComponents<Component>())
			{
				if (other != component && other is T)
				{
					return other as T;
				}
			}
			return null;
		}
	}
}
