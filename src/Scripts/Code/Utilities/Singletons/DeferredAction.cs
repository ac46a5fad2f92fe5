/*
 * Runs an action later through CoroutineHelper: after scaled game time, after real time, or on the
 * next frame. Every path ends in the one-argument Invoke, which logs an exception with the
 * action's method name and rethrows it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public static class DeferredAction
{
    public static void Invoke(float timeInSeconds, Action action)
    {
        CoroutineHelper.StartCoroutine(DoAfterWait(timeInSeconds, action));
    }

    public static void InvokeAfterRealTime(float timeInSeconds, Action action)
    {
        CoroutineHelper.StartCoroutine(DoAfterRealTimeWait(timeInSeconds, action));
    }

	private static IEnumerator DoAfterWait(float timeInSeconds, Action action)
	{
		yield return new WaitForSeconds(timeInSeconds);
		// Resolves to the private one-argument Invoke, not the public two-argument scheduler.
		Invoke(action);
	}

	private static IEnumerator DoAfterRealTimeWait(float timeInSeconds, Action action)
	{
		var startTime = Time.realtimeSinceStartup;
		// Uses realtimeSinceStartup, so Time.timeScale does not stretch the wait; the check runs
		// once per frame after each yield.
		while ((startTime + timeInSeconds) >= Time.realtimeSinceStartup)
		{
			yield return null;
		}
		Invoke(action);
	}

    public static void InvokeNextFrame(Action action)
    {
        CoroutineHelper.StartCoroutine(DoNextFrame(action));
    }

    private static IEnumerator DoNextFrame(Action action)
    {
        yield return null;
        Invoke(action);
    }

    private static void Invoke(Action action)
    {
        try
        {
            action.Invoke();
        }
        catch (Exception exception)
        {
            Debug.LogException(exception, "during deferred execution of {0}", new object[] { TypeUtils.MethodName(action.Method, true) });

            throw;
        }
    }
}
