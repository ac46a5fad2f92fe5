/*
 * Shows frames per second and milliseconds per frame from an Fps component it adds to its own
 * object. Both labels are coloured by the frame rate, and they are refreshed only on frames where
 * the timer reports a new value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiFps : UIBehaviour
{
  private const int FontSize = 30;
  private const int Padding = 10;

  private static readonly Color Background = new Color(0f, 0f, 0f, 0.25f);

  Fps Timer;
  TextFloat FpsText;
  TextFloat MsText;

  protected override void Awake()
  {
    Timer = gameObject.AddComponent<Fps>();

    RectTransform t = (RectTransform)transform;
    t.AddImage(Background);

    HorizontalLayoutGroup layout = t.AddHorizontalGroup(new Vector2(0, 0.5f), TextAnchor.MiddleCenter);
    layout.padding = new RectOffset(Padding, Padding, 0, 0);

    RectTransform textTransform1 = t.AddChild("FPS");
    FpsText = TextFloat.Create(textTransform1, 3, 1, FontSize);
    FpsText.SuffixText = " fps -";

    RectTransform textTransform2 = t.AddChild("MS");
    MsText = TextFloat.Create(textTransform2, 5, 1, FontSize);
    MsText.SuffixText = " ms/frame";
  }

  private void Update()
  {
    // Frames where the Fps component set no new value are skipped, so the labels keep their last
    // reading.
    if (!Timer.SetThisFrame)
    {
      return;
    }

    float fps = Timer.CurrentFps;
    Color colour = GetColour(fps);

    FpsText.color = colour;
    FpsText.SetValue(fps);

    MsText.color = colour;
    MsText.SetValue(Timer.MsPerFrame);
  }

  Color GetColour(float fps)
  {
    // At 30 fps or more the colour is green, from 20 up to 30 it is yellow, and below 20 it is
    // red; 25 fps shows yellow.
    if (fps >= 30f)
    {
      return Color.green;
    }
    if (fps >= 20f)
    {
      return Color.yellow;
    }

    return Color.red;
  }
}
