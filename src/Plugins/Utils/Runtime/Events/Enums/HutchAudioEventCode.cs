/// <summary>
/// The UI's sound events (payload: a SoundClipNames).
/// </summary>
public enum HutchAudioEventCode
{
    PlayOneShotSound
}
