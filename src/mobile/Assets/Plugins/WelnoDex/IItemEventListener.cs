/// <summary>
/// What a list item answers to its buttons (ItemEventCollector hands the button events on to it).
/// </summary>
public interface IItemEventListener
{
	int Index { get; }
	bool IsSelected { get; }
	void ToggleExpanded();
	void ToggleSelected();
}
