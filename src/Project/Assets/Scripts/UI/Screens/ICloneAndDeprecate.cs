/// <summary>
/// A UI element that is cloned from a prefab when added, and knows whether it was just added.
/// </summary>
public interface ICloneAndDeprecate
{
	bool WasJustAdded { get; set; }
}
