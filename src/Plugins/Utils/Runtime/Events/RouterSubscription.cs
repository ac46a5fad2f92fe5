using System;

/// <summary>
/// A handler's subscription to an event of an EventRouter; Dispose ends it.
/// </summary>
public class RouterSubscription : IDisposable
{
    private EventRouter m_router;
    private readonly object m_eventType;
    private readonly Delegate m_handler;

    public RouterSubscription(EventRouter router, object eventType, Delegate handler)
    {
        m_router = router;
        m_eventType = eventType;
        m_handler = handler;
    }

    public void Dispose()
    {
        if (m_router != null)
        {
            m_router.Unsubscribe(m_eventType, m_handler);
            m_router = null;
        }
    }
}
