using System;

[Serializable]
public class BackActionTypeClass : EnumClass<BackActionType>
{
	public BackActionTypeClass()
	{
	}

	public BackActionTypeClass(BackActionType value) : base(value)
	{
	}
}
