using System;

[Serializable]
public class LocalisationKeysClass : EnumClass<LocalisationKeys>
{
	public LocalisationKeysClass()
	{
	}

	public LocalisationKeysClass(LocalisationKeys value) : base(value)
	{
	}
}
