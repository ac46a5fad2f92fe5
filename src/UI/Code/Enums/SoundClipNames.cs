/// <summary>
/// The UI's sound clips (HutchAudioEventCode.PlayOneShotSound).
/// </summary>
public enum SoundClipNames
{
	None
}
