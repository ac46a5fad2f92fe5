/*
 * Shows a count from the GetCount callback as a padded text label on a translucent background, and
 * rebuilds the text only when the value changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiCounter : MonoBehaviour
{
  private const int FontSize = 30;
  private const int Padding = 10;

  static readonly Color Background = new Color(0f, 0f, 0f, 0.25f);
  static readonly Color Foreground = new Color(0.75f, 0.75f, 0.75f);

  public Func<int> GetCount;
  public string Prefix;
  public string Suffix;

  Text Display;

  int LastCount;

  private void Awake()
  {
    RectTransform t = (RectTransform)transform;
    t.AddImage(Background);

    HorizontalLayoutGroup layout = t.AddHorizontalGroup(new Vector2(0, 0.5f), TextAnchor.MiddleCenter);
    layout.padding = new RectOffset(Padding, Padding, 0, 0);

    RectTransform textTransform = t.AddChild("Text");
    Display = textTransform.AddText(FontSize, Foreground, TextAnchor.MiddleLeft);

    // Awake assigns these, so values set before Awake runs are replaced.
    Prefix = "Count: ";
    Suffix = string.Empty;
    // Starting at -1 forces the first Update to write the text, unless GetCount returns -1.
    LastCount = -1;
  }

  private void Update()
  {
    // With no callback set, the count shows as 0. N0 adds group separators and no decimals, for
    // example 12345 becomes "12,345" in cultures that use commas.
    int count = GetCount != null ? GetCount() : 0;
    if (count == LastCount)
    {
      return;
    }

    Display.text = "{0}{1:N0}{2}".Args(Prefix, count, Suffix);
    LastCount = count;
  }
}
