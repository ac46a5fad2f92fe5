using System.Collections;
using UnityEngine;

[PersistSubPath("Coroutine Helper")]
public static class CoroutineHelper
{
	public static Coroutine StartCoroutine(IEnumerable coroutine)
	{
		PersistentSingleton<CoroutineHelperBehaviour>.Create();
		return CoroutineHelperBehaviour.Instance.StartCoroutine(coroutine.GetEnumerator());
	}

	public static void StopCoroutine(IEnumerable coroutine)
	{
		PersistentSingleton<CoroutineHelperBehaviour>.Create();
		CoroutineHelperBehaviour.Instance.StopCoroutine(coroutine.GetEnumerator());
	}

	public static Coroutine StartCoroutine(IEnumerator coroutine)
	{
		PersistentSingleton<CoroutineHelperBehaviour>.Create();
		return CoroutineHelperBehaviour.Instance.StartCoroutine(coroutine);
	}

	public static void StopCoroutine(Coroutine coroutine)
	{
		PersistentSingleton<CoroutineHelperBehaviour>.Create();
		CoroutineHelperBehaviour.Instance.StopCoroutine(coroutine);
	}

	public static void StopCoroutine(IEnumerator coroutine)
	{
		PersistentSingleton<CoroutineHelperBehaviour>.Create();
		CoroutineHelperBehaviour.Instance.StopCoroutine(coroutine);
	}
}

public class CoroutineHelperBehaviour : PersistentSingleton<CoroutineHelperBehaviour>
{
}
