using System;

[Serializable]
public class ScreenNamesClass : EnumClass<ScreenNames>
{
	public ScreenNamesClass()
	{
	}

	public ScreenNamesClass(ScreenNames value) : base(value)
	{
	}
}
