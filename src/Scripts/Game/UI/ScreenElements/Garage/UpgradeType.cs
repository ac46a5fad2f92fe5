/*
 * Button for one upgrade type that passes its Type to whatever ClickedAction is assigned; with no
 * listener assigned, clicks do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeType : MonoBehaviour
{
	public Button Button;
	public Text Name;
	public Image Notification;
	public CarUpgradeType Type;

	public Action<CarUpgradeType> ClickedAction;
	public void OnClicked()
	{
		if (ClickedAction != null)
		{
			ClickedAction.Invoke(Type);
		}
	}
}
