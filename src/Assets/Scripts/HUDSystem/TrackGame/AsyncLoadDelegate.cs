using System.Collections;
using UnityEngine;

/// <summary>
/// Loads resources and files in the background and hands each to its callback when it is there
/// </summary>
public class AsyncLoadDelegate : MonoBehaviour
{
    public void LoadResource(string resourcePath, System.Action<Object> callback)
    {
        StartCoroutine(LoadResourceCoroutine(resourcePath, callback));
    }

    public void LoadWWW(string url, System.Action<WWW> callback)
    {
        StartCoroutine(LoadWWWCoroutine(url, callback));
    }

    private IEnumerator LoadResourceCoroutine(string resourcePath, System.Action<Object> callback)
    {
        ResourceRequest request = Resources.LoadAsync(resourcePath);
        yield return request;
        callback(request.asset);
    }

    private IEnumerator LoadWWWCoroutine(string url, System.Action<WWW> callback)
    {
        WWW www = new WWW(url);
        yield return www;
        callback(string.IsNullOrEmpty(www.error) ? www : null);
    }
}
