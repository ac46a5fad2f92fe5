using UnityEngine;

/// <summary>
/// The audio part that every screen carries (HutchScreenBase requires it); the UI's sounds go through
/// HutchAudioEventCode.
/// </summary>
public class AudioEventRouter : MonoBehaviour
{
}
