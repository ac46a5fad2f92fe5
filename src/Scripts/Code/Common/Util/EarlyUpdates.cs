/*
 * Calls EarlyUpdate at most once per frame, from whichever of Update or FixedUpdate runs first.
 */
using UnityEngine;

public abstract class EarlyUpdates : MonoBehaviour
{
	protected abstract void EarlyUpdate();

	protected virtual void Update()
	{
		MaybeCallEarlyUpdate();
	}

	protected virtual void FixedUpdate()
	{
		MaybeCallEarlyUpdate();
	}

	private void MaybeCallEarlyUpdate()
	{
		var frame = Time.frameCount;
		if (frame != FrameEarlyUpdateLastCalled)
		{
			FrameEarlyUpdateLastCalled = frame;
			EarlyUpdate();
		}
	}

	/// <summary>
	/// Starts below any frame count, so the first call always runs.
	/// </summary>
	private int FrameEarlyUpdateLastCalled = -1;
}
