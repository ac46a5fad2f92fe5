using UnityEngine;

/// <summary>
/// What a screen answers to its buttons (ScreenEventCollector hands the button events on to it).
/// </summary>
public interface IScreenEventListener
{
	void Open();
	void Close();
	void OnBackButton();
	void Confirm(GameObject source = null);
	void Cancel(GameObject source = null);
	void Prev(GameObject source = null);
	void Next(GameObject source = null);
	void GoToScreen(ScreenNames target, GameObject source = null);
	void OpenPopup(PopupNames target, GameObject source = null);
	void Select(int index, GameObject source = null);
	void Deselect(int index, GameObject source = null);
}
