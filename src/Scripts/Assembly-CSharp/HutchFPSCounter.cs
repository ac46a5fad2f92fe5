/*
 * Draws an FPS label in a chosen screen corner with immediate-mode GUI, in edit mode too. Once
 * unscaled time passes m_startTime, the label fades in over m_fadeIn seconds. In play mode it
 * averages instantaneous frame rates and refreshes the shown value once per m_timeWindow, while
 * outside play mode it shows a fixed 60 at full opacity. Sizes scale with the smaller screen side
 * times m_scale.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HutchFPSCounter : MonoBehaviour {
    public enum CornerAnchor {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
    }

    [SerializeField]
    CornerAnchor m_anchor = CornerAnchor.TopRight;

    [SerializeField]
    float m_timeWindow = 1.0f;

    [SerializeField]
    float m_startTime = 3.0f;

    [SerializeField, Range(0.4f, 2.0f)]
    float m_scale = 1.0f;

    float m_nextUpdate;
    float m_fpsCounter;
    int m_count;

    float m_fadeIn = 0.5f;
    string m_fps = string.Empty;

    [SerializeField]
    bool m_background;

    void OnGUI(){
        if (Time.unscaledTime > m_startTime){
            var alpha = Mathf.Clamp01((Time.unscaledTime - m_startTime)/m_fadeIn);

            if (Application.isPlaying){
                // Samples are taken on every OnGUI call, which Unity can make several times per
                // frame, and a refresh call takes no sample. Example: samples 58, 62 and 60
                // average 60, which is then clamped to 0–60 and rounded up.
                if (Time.unscaledTime > m_nextUpdate && m_count > 0){
                    m_nextUpdate = Time.unscaledTime + m_timeWindow;
                    m_fps = Mathf.CeilToInt(Mathf.Clamp(m_fpsCounter/m_count, 0.0f, 60.0f)).ToString();
                    m_fpsCounter = 0.0f;
                    m_count = 0;
                }
                else{
                    m_fpsCounter += (1.0f/Time.unscaledDeltaTime);
                    m_count++;
                }
            }
            else{
                m_fps = "60";
                alpha = 1.0f;
            }

            // The shared skin's label settings are saved here and restored after drawing, so other
            // OnGUI code still sees its own values.
            var restoreAlignment = GUI.skin.label.alignment;
            var restoreFontSize = GUI.skin.label.fontSize;

            // At 1080x1920 with scale 1, min is 1080, which gives a margin of about 14 px, a
            // 230x81 box and a font size of 51.
            var min = Mathf.Min(Screen.width, Screen.height)*m_scale;
            var dist = min*0.013f;
            var width = min*0.213f;
            var height = min*0.075f;
            GUI.skin.label.fontSize = Mathf.RoundToInt(min*0.046875f);

            Rect rect;

            switch (m_anchor){
            case CornerAnchor.TopLeft:
                rect = new Rect(dist, dist, width, height);
                break;

            case CornerAnchor.TopRight:
                rect = new Rect(Screen.width - width - dist, dist, width, height);
                break;

            case CornerAnchor.BottomLeft:
                rect = new Rect(dist, Screen.height - height - dist, width, height);
                break;

            default:
            // Sharing a branch with default ensures rect is always assigned.
            case CornerAnchor.BottomRight:
                rect = new Rect(Screen.width - width - dist, Screen.height - height - dist, width, height);
                break;
            }

            if (m_background){
                GUI.color = new Color(0.0f, 0.0f, 0.0f, 0.75f*alpha);
                GUI.Box(rect, string.Empty);
                GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
            }
            else{
                // Without a background, the text itself is drawn in translucent black; with one,
                // white text sits over a dark box.
                GUI.color = new Color(0.0f, 0.0f, 0.0f, 0.75f*alpha);
            }
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.Label(rect, "FPS: " + m_fps);

            GUI.skin.label.alignment = restoreAlignment;
            GUI.skin.label.fontSize = restoreFontSize;
            GUI.color = Color.white;
        }
    }
}
