using System;

[Serializable]
public class SoundClipNamesClass : EnumClass<SoundClipNames>
{
	public SoundClipNamesClass()
	{
	}

	public SoundClipNamesClass(SoundClipNames value) : base(value)
	{
	}
}
