using System;

[Serializable]
public class PopupNamesClass : EnumClass<PopupNames>
{
	public PopupNamesClass()
	{
	}

	public PopupNamesClass(PopupNames value) : base(value)
	{
	}
}
