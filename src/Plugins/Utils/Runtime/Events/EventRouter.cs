using System;
using System.Collections.Generic;

/// <summary>
/// Routes events, named by an enum value (or a string), to the handlers subscribed to them.
/// A payload of several parameters reaches the handlers as one object[].
/// </summary>
public class EventRouter
{
    public delegate void Handler0();
    public delegate void Handler1(object parameter);
    public delegate void Handler2(Enum eventType, object parameter);

    public static readonly EventRouter Global = new EventRouter();

    private readonly Dictionary<object, List<Delegate>> m_handlers = new Dictionary<object, List<Delegate>>();

    public RouterSubscription Subscribe(Handler0 handler, Enum eventType)
    {
        return Add(eventType, handler);
    }

    public RouterSubscription Subscribe(Handler1 handler, Enum eventType)
    {
        return Add(eventType, handler);
    }

    public RouterSubscription Subscribe(Handler2 handler, Enum eventType)
    {
        return Add(eventType, handler);
    }

    public void RouteEvent(Enum eventType, params object[] parameters)
    {
        // A typed array (such as OverlayNamesClass[]) stands for the params array itself: it is one payload.
        object payload = parameters != null && parameters.GetType() != typeof(object[]) ? parameters
            : parameters == null || parameters.Length == 0 ? null : parameters.Length == 1 ? parameters[0] : parameters;
        Route(eventType, eventType, payload);
    }

    public void RouteEvent(string eventType, object parameter)
    {
        Route(eventType, null, parameter);
    }

    internal void Unsubscribe(object eventType, Delegate handler)
    {
        List<Delegate> handlers;
        if (m_handlers.TryGetValue(eventType, out handlers))
        {
            handlers.Remove(handler);
        }
    }

    private RouterSubscription Add(object eventType, Delegate handler)
    {
        List<Delegate> handlers;
        if (!m_handlers.TryGetValue(eventType, out handlers))
        {
            handlers = new List<Delegate>();
            m_handlers.Add(eventType, handlers);
        }
        handlers.Add(handler);
        return new RouterSubscription(this, eventType, handler);
    }

    private void Route(object key, Enum eventType, object payload)
    {
        List<Delegate> handlers;
        if (!m_handlers.TryGetValue(key, out handlers))
        {
            return;
        }
        foreach (Delegate handler in handlers.ToArray())
        {
            if (!handlers.Contains(handler))
            {
                continue;
            }
            if (handler is Handler0 handler0)
            {
                handler0();
            }
            else if (handler is Handler1 handler1)
            {
                handler1(payload);
            }
            else
            {
                ((Handler2)handler)(eventType, payload);
            }
        }
    }
}
