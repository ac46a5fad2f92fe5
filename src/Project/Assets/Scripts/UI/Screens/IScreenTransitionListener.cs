/// <summary>
/// The steps of a screen's opening and closing, which a screen hands on to its transition listeners.
/// </summary>
public interface IScreenTransitionListener
{
	void RefreshContent(object payload);
	void OnWillTransitionIn();
	void OnHasTransitionedIn();
	void OnWillTransitionOut();
	void OnHasTransitionedOut();
}
