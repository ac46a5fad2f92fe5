/// <summary>
/// The payload of WelnoDexEventCode.GoToScreen: the screen to open, its payload, and whether the move is
/// forwards (the new screen remembers the one it came from) or back.
/// </summary>
public class EventPayloadGoToScreen
{
	public ScreenNames m_target;
	public object m_payload;
	public bool m_isForward;

	public EventPayloadGoToScreen(ScreenNames target, object payload, bool isForward)
	{
		m_target = target;
		m_payload = payload;
		m_isForward = isForward;
	}
}
