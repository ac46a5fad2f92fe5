using System;

[Serializable]
public class OverlayNamesClass : EnumClass<OverlayNames>
{
	public OverlayNamesClass()
	{
	}

	public OverlayNamesClass(OverlayNames value) : base(value)
	{
	}
}
