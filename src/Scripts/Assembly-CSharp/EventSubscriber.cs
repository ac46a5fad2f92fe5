/*
 * Ties event subscriptions to the component's lifetime. Awake calls the overridable Subscribe, in
 * which subclasses register handlers on the global EventRouter through SubscribeTo, and OnDestroy
 * disposes of every stored subscription.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class EventSubscriber : MonoBehaviour {
    protected List<RouterSubscription> m_eventSubscriptions = new List<RouterSubscription>();

    /// <summary>
    /// A subclass that overrides Awake or OnDestroy must call the base method, or its handlers are
    /// never subscribed or never released.
    /// </summary>
    protected virtual void Awake(){
        Subscribe();
    }

    protected virtual void OnDestroy(){
        Unsubscribe();
    }

    protected virtual void Subscribe(){
    }

    protected void SubscribeTo(Enum enumType, EventRouter.Handler0 callback){
        m_eventSubscriptions.Add(EventRouter.Global.Subscribe(callback, enumType));
    }

    protected virtual void SubscribeTo(Enum enumType, EventRouter.Handler1 callback){
        m_eventSubscriptions.Add(EventRouter.Global.Subscribe(callback, enumType));
    }

    protected virtual void SubscribeTo(Enum enumType, EventRouter.Handler2 callback){
        m_eventSubscriptions.Add(EventRouter.Global.Subscribe(callback, enumType));
    }

    protected void Unsubscribe(){
        var count = m_eventSubscriptions.Count;
        for (var i = 0; i < count; ++i){
            m_eventSubscriptions[i].Dispose();
        }
        // Clearing after disposal means a second Unsubscribe call does not dispose of the same
        // subscriptions again.
        m_eventSubscriptions.Clear();
    }
}
