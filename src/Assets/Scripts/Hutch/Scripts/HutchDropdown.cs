using UnityEngine.UI;

/// <summary>
/// The UI framework's dropdown.
/// </summary>
public class HutchDropdown : Dropdown
{
}
