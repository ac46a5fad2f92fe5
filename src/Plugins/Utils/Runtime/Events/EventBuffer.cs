/*
 * Queues string- or enum-keyed events with a parameter and later routes them through
 * EventRouter.Global in the order they were queued. The two flags decide whether the queue is
 * flushed in Update, LateUpdate, both or neither; by default only LateUpdate flushes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventBuffer : MonoBehaviour
{
    /// <summary>
    /// First in, first out; each event waits here until the next flush.
    /// </summary>
    private Queue<RoutedEvent> m_eventQueue = new Queue<RoutedEvent>();

    /// <summary>
    /// With both flags on, events queued between Update and LateUpdate go out in LateUpdate; with
    /// both off, nothing is ever sent.
    /// </summary>
    public bool routeOnUpdate;
    public bool routeOnLateUpdate = true;

    public void BufferEvent(string eventType, object parameter)
    {
        m_eventQueue.Enqueue(new RoutedStringEvent(eventType, parameter));
    }

    public void BufferEvent(System.Enum eventType, object parameter)
    {
        m_eventQueue.Enqueue(new RoutedEnumEvent(eventType, parameter));
    }

    /// <summary>
    /// The loop checks the count on every pass, so events added to the queue during the loop are
    /// also sent in the same call.
    /// </summary>
    private void SendEvents()
    {
        while (m_eventQueue.Count != 0)
        {
            RoutedEvent evt = m_eventQueue.Dequeue();

            // Each entry is one of the two subclasses, and the type tests pick the matching
            // RouteEvent overload.
            RoutedStringEvent stringEvent = evt as RoutedStringEvent;
            if (stringEvent != null)
            {
                EventRouter.Global.RouteEvent(stringEvent.eventType, stringEvent.parameter);
            }

            RoutedEnumEvent enumEvent = evt as RoutedEnumEvent;
            if (enumEvent != null)
            {
                EventRouter.Global.RouteEvent(enumEvent.eventType, enumEvent.parameter);
            }
        }
    }

    private void Update()
    {
        if (routeOnUpdate)
        {
            SendEvents();
        }
    }

    private void LateUpdate()
    {
        if (routeOnLateUpdate)
        {
            SendEvents();
        }
    }

    /// <summary>
    /// Base type that holds the parameter shared by both kinds of key.
    /// </summary>
    private class RoutedEvent
    {
        public object parameter;
    }

    private class RoutedStringEvent : RoutedEvent
    {
        public string eventType;

        public RoutedStringEvent(string _eventType, object _parameter)
        {
            eventType = _eventType;
            parameter = _parameter;
        }
    }

    private class RoutedEnumEvent : RoutedEvent
    {
        public Enum eventType;

        public RoutedEnumEvent(Enum _eventType, object _parameter)
        {
            eventType = _eventType;
            parameter = _parameter;
        }
    }
}
