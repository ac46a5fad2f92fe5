/*
 * Runs an enumerator as a coroutine on the owner, passing each yielded value on unchanged and
 * keeping the latest one of type T as Result, which is null before any such value.
 */
using UnityEngine;
using System.Collections;


public class AsyncLoader<T> where T: class
{
	public Coroutine    Coroutine { get; private set; }
	public T            Result    { get; private set; }


	public AsyncLoader(MonoBehaviour owner, IEnumerator target)
	{
		m_target = target;
		Coroutine = owner.StartCoroutine(Run());
	}


	IEnumerator Run()
	{
		while (m_target.MoveNext())
		{
			if (m_target.Current is T)
			{
				Result = m_target.Current as T;
			}
			yield return m_target.Current;
		}
	}


	private IEnumerator m_target;
}
