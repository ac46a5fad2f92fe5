/*
 * Runs coroutines from static code on a single CoroutineHelperBehaviour, calling
 * PersistentSingleton Create before each use of its Instance. For an IEnumerable, the enumerator
 * it produced is stored under it, so passing the same IEnumerable later stops that run; starting
 * it again overwrites the entry, so only the latest run can be stopped through it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[PersistSubPath("Coroutine Helper")]
public static class CoroutineHelper
{
	private static readonly Dictionary<IEnumerable, IEnumerator> enumerators = new Dictionary<IEnumerable, IEnumerator>();

	public static Coroutine StartCoroutine(IEnumerable coroutine)
	{
		PersistentSingleton<CoroutineHelperBehaviour>.Create();
		IEnumerator enumerator = coroutine.GetEnumerator();
		enumerators[coroutine] = enumerator;
		return CoroutineHelperBehaviour.Instance.StartCoroutine(enumerator);
	}

	public static void StopCoroutine(IEnumerable coroutine)
	{
		PersistentSingleton<CoroutineHelperBehaviour>.Create();
		IEnumerator enumerator;
		if (enumerators.TryGetValue(coroutine, out enumerator))
		{
			// The entry is dropped before stopping, so a later stop with the same IEnumerable does
			// nothing.
			enumerators.Remove(coroutine);
			CoroutineHelperBehaviour.Instance.StopCoroutine(enumerator);
		}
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
