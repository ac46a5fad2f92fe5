using System;

[Serializable]
public class ButtonAnimationNamesClass : EnumClass<ButtonAnimationNames>
{
	public ButtonAnimationNamesClass()
	{
	}

	public ButtonAnimationNamesClass(ButtonAnimationNames value) : base(value)
	{
	}
}
