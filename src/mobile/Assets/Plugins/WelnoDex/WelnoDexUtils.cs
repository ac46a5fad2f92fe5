using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class WelnoDexUtils
{
	public static string GetComponentPath(MonoBehaviour component)
	{
		GameObject source = component.gameObject;
		string path = "/" + source.name;
		while(source.transform.parent != null)
		{
			source = source.transform.parent.gameObject;
			path = "/" + source.name + path;
		}
		return path;
	}
}
