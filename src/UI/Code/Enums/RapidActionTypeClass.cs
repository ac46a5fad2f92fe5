using System;

[Serializable]
public class RapidActionTypeClass : EnumClass<RapidActionType>
{
	public RapidActionTypeClass()
	{
	}

	public RapidActionTypeClass(RapidActionType value) : base(value)
	{
	}
}
