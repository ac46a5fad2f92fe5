using UnityEngine.UI;

/// <summary>
/// The UI framework's image.
/// </summary>
public class HutchImage : Image
{
}
