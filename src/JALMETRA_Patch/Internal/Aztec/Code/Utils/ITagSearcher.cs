using UnityEngine;

/// <summary>
/// Something that looks for the UI element carrying a tag (it sends itself with WelnoDexEventCode.FindUITag).
/// </summary>
public interface ITagSearcher
{
	void OnFoundTarget(RectTransform target, string tag);
}
