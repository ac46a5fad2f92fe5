using System;

[Serializable]
public class ScreenAnimationNamesClass : EnumClass<ScreenAnimationNames>
{
	public ScreenAnimationNamesClass()
	{
	}

	public ScreenAnimationNamesClass(ScreenAnimationNames value) : base(value)
	{
	}
}
