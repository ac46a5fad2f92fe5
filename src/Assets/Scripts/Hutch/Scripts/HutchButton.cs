using UnityEngine.UI;

/// <summary>
/// The UI framework's button; its click calls what the prefab wires it to.
/// </summary>
public class HutchButton : Button
{
}
