/*
 * No-op hooks a shop subscreen can override for refresh, transitions and per-frame update; touch
 * extents stay off unless overridden.
 */
using UnityEngine;

public class ShopSubscreenBase : MonoBehaviour
{
	public virtual void SubscreenRefreshContent(object payload)
	{

	}

    public virtual void SubscreenOnWillTransitionIn()
    {

    }

    public virtual void SubscreenOnWillTransitionOut()
    {

    }

    public virtual void SubscreenUpdate()
    {

    }

    public virtual bool IsApplyingTouchExtents()
    {
        return false;
    }

}
