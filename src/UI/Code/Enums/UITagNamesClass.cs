using System;

[Serializable]
public class UITagNamesClass : EnumClass<UITagNames>
{
	public UITagNamesClass()
	{
	}

	public UITagNamesClass(UITagNames value) : base(value)
	{
	}
}
