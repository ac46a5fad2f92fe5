/*
 * Base for car inventory subscreens: refresh and transition-in do nothing, and transition-out
 * drops every event subscription.
 */
using UnityEngine;


public class CarInventoryPopupSubscreenBase : EventSubscriber
{
    public virtual void SubscreenRefreshContent(object payload)
    {

    }

    public virtual void SubscreenOnWillTransitionIn()
    {

    }

    public virtual void SubscreenOnWillTransitionOut()
    {
        Unsubscribe();
    }
}
