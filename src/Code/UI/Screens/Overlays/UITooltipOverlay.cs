/*
 * Shows a tooltip next to a given rect and keeps it on screen. RefreshContent unpacks a five-item
 * payload and SetData places the tip anchor on an edge of the rect, then mirrors the frame by
 * scale and pivot when flipped. If the frame already crosses the screen edge, AutoFlip toggles the
 * flip and runs SetData again; otherwise CheckLayout runs at end of frame to slide the frame
 * sideways and flip it if needed. m_autoFlipped allows one automatic flip per refresh. Update
 * closes the overlay after m_duration plus the payload delay, counting from when the mouse button
 * is released.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Text;

public class UITooltipOverlay : HutchScreenBase
{
  [SerializeField]
  protected Text m_title;
  [SerializeField]
  protected Text m_body;
  [SerializeField]
  protected RectTransform m_tipAnchor;
  [SerializeField]
  protected RectTransform m_frame;

  [SerializeField]
  protected HutchScrollRect.ScrollerType m_type = HutchScrollRect.ScrollerType.Vertical;
  [SerializeField]
  protected float m_duration = 0.5f;
  [SerializeField]
  protected float m_padding = 10f;
  [SerializeField, Tooltip("This forces the text to wrap if it exceeds this width. NOTE: This may break rich text!")]
  protected float m_maxWidth = 300f;

  private float m_startTime;
  private bool m_countdown;

  private Canvas m_canvas;
  private IEnumerator m_coroutine;
  private bool m_autoFlipped;

  // Inputs...
  private string m_bodyInput;
  private string m_titleInput;
  private bool m_flipInput;
  private Rect m_rtPosInput;
  private float m_delayInput;

  private Vector2 m_framePos = Vector2.zero;
  private Vector2 m_framePivot = new Vector2(0.5f, 1f);



  /// <summary>
  /// Stores the frame's authored anchored position and pivot, so SetData and CheckLayout can reset
  /// to them instead of building on an earlier flip or shift.
  /// </summary>
  protected override void Awake()
  {
    // Capture the default values to start from...so we can tweak from there...
    if (m_frame != null)
    {
      m_framePos = new Vector2(m_frame.anchoredPosition.x, m_frame.anchoredPosition.y);
      m_framePivot = new Vector2(m_frame.pivot.x, m_frame.pivot.y);
    }

    base.Awake();
  }



  /// <summary>
  /// Uses unscaled time, so the countdown keeps running when timeScale is 0. A duration of 0 or
  /// less turns off auto-close. For example, with a duration of 0.5 and a delay of 1, the overlay
  /// closes 1.5 seconds after the button is released.
  /// </summary>
  private void Update()
  {
    if (IsOpen && m_duration > 0)
    {
      // Once m_countdown is set, holding the button again no longer restarts the timer.
      if (!m_countdown)
      {
        if (Input.GetMouseButton(0))
        {
          // User is holding the button down, just keep resetting the timer we aren't going to count
          // until they give us a break to let go.
          m_startTime = Time.unscaledTime;
        }
        else
        {
          // Ok, they let go! Safe to start our timer...
          m_countdown = true;
        }
      }

      // Check to autohide...
      if (Time.unscaledTime > m_startTime + m_duration + m_delayInput)
      {
        Close();
      }
    }
  }

  /// <summary>
  /// The payload must be an object array holding a Rect, a title string, a body string, a bool flip
  /// and a float delay, in that order. Each cast fails if an element has another type. A shorter
  /// array or a non-array skips SetData, but the payload still goes to the base.
  /// </summary>
  public override void RefreshContent(object payload)
  {
    if (payload != null && payload.GetType().IsArray)
    {
      object[] payloadArr = (object[])payload;
      if (payloadArr.Length >= 5)
      {
        m_rtPosInput = (Rect)payloadArr[0];
        m_titleInput = (string)payloadArr[1];
        m_bodyInput = (string)payloadArr[2];
        m_flipInput = (bool)payloadArr[3];
        m_delayInput = (float)payloadArr[4];
        // Cleared so that each new payload gets its own chance to auto-flip once.
        m_autoFlipped = false;
        SetData();
      }
    }

    base.RefreshContent(payload);
  }

  private void SetData()
  {
    // Shortcuts to simplify calcs...
    Rect rtPos = m_rtPosInput;
    string titleStr = m_titleInput;
    string bodyStr = m_bodyInput;
    bool isFlipped = m_flipInput;

    // Adjust initial position...
    Vector3 pos = Vector3.zero;
    // The Rect goes straight into the anchor's world position. For the rect (100,200,50,20),
    // Vertical gives (125,200), or (125,220) when flipped. Horizontal gives (150,210), or
    // (100,210) when flipped.
    switch (m_type)
    {
      case HutchScrollRect.ScrollerType.Vertical:
        pos.x = rtPos.x + rtPos.width * 0.5f;
        pos.y = rtPos.y + (isFlipped ? rtPos.height : 0f);
        break;
      case HutchScrollRect.ScrollerType.Horizontal:
        pos.x = rtPos.x + (isFlipped ? 0f : rtPos.width);
        pos.y = rtPos.y + rtPos.height * 0.5f;
        break;
    }

    if (m_title != null)
    {
      // An empty string hides its Text component.
      m_title.enabled = !string.IsNullOrEmpty(titleStr);
      m_title.text = ApplyWrapping(titleStr, m_maxWidth, m_title);
    }

    if (m_body != null)
    {
      m_body.enabled = !string.IsNullOrEmpty(bodyStr);
      m_body.text = ApplyWrapping(bodyStr, m_maxWidth, m_body);
    }

    if (m_tipAnchor != null)
      m_tipAnchor.position = pos;
    if (m_frame != null && m_tipAnchor != null)
    {
      // Reset pivot points...
      switch (m_type)
      {
        case HutchScrollRect.ScrollerType.Vertical:
          // A negative scale mirrors the frame and the anchor. Mirroring the pivot (1 becomes 0)
          // makes the frame grow in the other direction. Only the flipped axis of the anchored
          // position is reset here; CheckLayout resets both axes.
          m_frame.localScale = new Vector3(1f, isFlipped ? -1f : 1f, 1f);
          m_tipAnchor.localScale = new Vector3(1f, isFlipped ? -1f : 1f, 1f);

          // Reset to default...
          m_frame.anchoredPosition = new Vector2(m_frame.anchoredPosition.x, m_framePos.y);
          m_frame.pivot = new Vector2(m_frame.pivot.x, isFlipped ? (1f - m_framePivot.y) : m_framePivot.y);
          break;
        case HutchScrollRect.ScrollerType.Horizontal:
          m_frame.localScale = new Vector3(isFlipped ? -1f : 1f, 1f, 1f);
          m_tipAnchor.localScale = new Vector3(isFlipped ? -1f : 1f, 1f, 1f);

          // Reset to default...
          m_frame.anchoredPosition = new Vector2(m_framePos.x, m_frame.anchoredPosition.y);
          m_frame.pivot = new Vector2(isFlipped ? (1f - m_framePivot.x) : m_framePivot.x, m_framePivot.y);
          break;
      }

      // Calculate and reposition if we need to...
      bool needsFlip = false;
      // After an auto-flip this check is skipped, which stops SetData and AutoFlip from calling
      // each other without end.
      if (!m_autoFlipped)
      {
        // Check to make sure we are still on screen...
        float screenW = Screen.width;
        float screenH = Screen.height;
        float scale = 1f; // The scale if its on a canvas which we are striping out right now.

        Vector3[] corners = new Vector3[4];
        float minX = float.MaxValue;
        float maxX = float.MinValue;
        float minY = float.MaxValue;
        float maxY = float.MinValue;

        m_frame.GetWorldCorners(corners);
        for (int i = 0; i < corners.Length; i++)
        {
          var x = corners[i].x;
          var y = corners[i].y;
          if (x > maxX)
            maxX = x;
          if (x < minX)
            minX = x;
          if (y > maxY)
            maxY = y;
          if (y < minY)
            minY = y;
        }

        switch (m_type)
        {
          case HutchScrollRect.ScrollerType.Vertical:
            // Vertical tooltips check only the top and bottom edges here, and Horizontal ones only
            // the left and right edges, against the raw Screen size.
            if (minY < m_padding * scale)
              needsFlip = true;
            else if (maxY > screenH - (m_padding * scale))
              needsFlip = true;
            break;
          case HutchScrollRect.ScrollerType.Horizontal:
            if (minX < m_padding * scale)
              needsFlip = true;
            else if (maxX > screenW - (m_padding * scale))
              needsFlip = true;
            break;
        }
      }

      if (needsFlip)
      {
        // The nested SetData call restarts the countdown itself, so this pass returns early.
        AutoFlip();
        return;
      }
      else
      {
        // Stopping the pending coroutine means only the latest layout check runs.
        if (m_coroutine != null)
        {
          StopCoroutine(m_coroutine);
        }

        // Put off until end of frame so the new text, scale and pivot are laid out before the
        // frame's corners are read.
        m_coroutine = TriggerAtEndOfFrame(CheckLayout);
        StartCoroutine(m_coroutine);
      }

    }

    // Set this last after we finished our set-up
    m_countdown = false;
    m_startTime = Time.unscaledTime;
  }

  // Manual layout logic...
  private void CheckLayout()
  {
    float screenW = Screen.width;
    float screenH = Screen.height;
    float scale = 1f;
    if (m_canvas == null && Canvases.Length > 0)
      m_canvas = Canvases[0];
    if (m_canvas != null)
    {
      RectTransform rt = m_canvas.GetComponent<RectTransform>();
      scale = rt.localScale.x;

      screenW = rt.sizeDelta.x * scale;
      screenH = rt.sizeDelta.y * scale;
    }

    m_frame.anchoredPosition = new Vector2(m_framePos.x, m_framePos.y);
    Vector3[] corners = new Vector3[4];
    float minX = float.MaxValue;
    float maxX = float.MinValue;
    float minY = float.MaxValue;
    float maxY = float.MinValue;

    m_frame.GetWorldCorners(corners);
    for (int i = 0; i < corners.Length; i++)
    {
      var x = corners[i].x;
      var y = corners[i].y;
      if (x > maxX)
        maxX = x;
      if (x < minX)
        minX = x;
      if (y > maxY)
        maxY = y;
      if (y < minY)
        minY = y;
    }

    bool overflow = false;
    // Calculate discovered overflow...
    switch (m_type)
    {
      case HutchScrollRect.ScrollerType.Vertical:
        if (minX < m_padding * scale)
          m_frame.anchoredPosition = new Vector2(-minX / scale + m_padding, m_framePos.y);
        else if (maxX > screenW - (m_padding * scale))
          m_frame.anchoredPosition = new Vector2((screenW - maxX) / scale - m_padding, m_framePos.y);

        if (minY < m_padding * scale)
          overflow = true;
        else if (maxY > screenH - (m_padding * scale))
          overflow = true;
        break;
      case HutchScrollRect.ScrollerType.Horizontal:
        if (minY < m_padding * scale)
          m_frame.anchoredPosition = new Vector2(m_framePos.x, -minY / scale + m_padding);
        else if (maxY > screenH - (m_padding * scale))
          m_frame.anchoredPosition = new Vector2(m_framePos.x, (screenH - maxY) / scale - m_padding);

        if (minX < m_padding * scale)
          overflow = true;
        else if (maxX > screenW - (m_padding * scale))
          overflow = true;
        break;
    }

    if (overflow && !m_autoFlipped)
    {
      AutoFlip();
    }
  }

  /// <summary>
  /// Flips away from the edge by toggling the stored flip input and rebuilding.
  /// </summary>
  private void AutoFlip()
  {
    // Flip the switch...
    m_flipInput = !m_flipInput;
    m_autoFlipped = true;
    SetData();
  }

  /// <summary>
  /// Waits for WaitForEndOfFrame, then runs the callback if it is not null.
  /// </summary>
  private IEnumerator TriggerAtEndOfFrame(Action callback)
  {
    yield return new WaitForEndOfFrame();
    if (callback != null)
      callback();
  }

  /// <summary>
  /// Runs only when the string is non-empty, maxWidth is positive and the string has no newline
  /// yet. TextGenerator, limited to maxWidth and with unlimited height, finds where Unity would
  /// wrap, and a newline is put at each line start, dropping one space before it. For example,
  /// "hello world" whose second line starts at index 6 becomes "hello\nworld". The indices count
  /// raw characters, including any rich text tags.
  /// </summary>
  private static string ApplyWrapping(string str, float maxWidth, Text textComponent)
  {
    if (!string.IsNullOrEmpty(str) && maxWidth > 0f && !str.Contains("\n"))
    {
      TextGenerator tg = new TextGenerator();
      Vector2 space = new Vector2(maxWidth, float.MaxValue);
      tg.Populate(str, textComponent.GetGenerationSettings(space));
      if (tg.lineCount > 1)
      {
        UILineInfo[] lines = tg.GetLinesArray();
        StringBuilder sb = new StringBuilder();
        var lastChar = 0;
        for (var i = 1; i < tg.lineCount; i++)
        {
          // Iterate through lines to find the last whitespace character...
          var start = lines[i].startCharIdx;
          var count = start - lastChar;

          // Subtract character if it ends with whitespace...
          if (str[start - 1] == ' ')
            count--;

          sb.Append(str.Substring(lastChar, count));
          if (i < tg.lineCount)
            sb.Append("\n");
          lastChar = start;
        }
        sb.Append(str.Substring(lastChar, (str.Length - lastChar)));

        // Override the current string...
        str = sb.ToString();
      }
    }

    return str;
  }
}
