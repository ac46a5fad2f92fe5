/*
 * On Awake, builds two stacked, shadowed text lines on its own RectTransform, and each frame
 * rewrites them with the current TimeUtils offset and time.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugTimeOffset : MonoBehaviour {
    static readonly Color TextColour = new Color(1.0f, 0.667f, 0.333f);

    const int TextSize = 24;

    Text Offset;
    Text Time;

    void Awake(){
        // The "as" cast yields null if this object has no RectTransform.
        var rect = transform as RectTransform;
        rect.AddVerticalGroup(TextAnchor.LowerCenter);
        Offset = rect.AddChild("Offset").AddText(TextSize, TextColour, TextAnchor.MiddleCenter);
        Time = rect.AddChild("Time").AddText(TextSize, TextColour, TextAnchor.MiddleCenter);
        rect.AddTextShadows(new Vector2(1.0f, -1.0f));
    }

    void Update(){
        Offset.text = "Offset: {0}".Args(TimeUtils.Offset.Format(false));
        Time.text = "Time: {0:u}".Args(TimeUtils.Now);
    }
}
