/*
 * An extension method that builds a component's hierarchy path by walking up through its parents
 * to the root.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class WelnoDexUtils
{
	public static string GetComponentPath(this MonoBehaviour component)
	{
		GameObject source = component.gameObject;
		string path = "/" + source.name;
		// For example, a Button under Panel under Canvas gives "/Canvas/Panel/Button".
		while(source.transform.parent != null)
		{
			source = source.transform.parent.gameObject;
			path = "/" + source.name + path;
		}
		return path;
	}
}
