using UnityEngine;

/// <summary>
/// The blurred screenshot behind the screen cameras' UI.
/// </summary>
public class UIScreenShotBlur : MonoBehaviour
{
}
