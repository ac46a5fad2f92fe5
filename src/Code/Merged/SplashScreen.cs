/*
 * Shows a splash image, either fading it in or showing it at once, and then moves on to a scene or
 * screen named in an optional payload. RefreshContent reads the payload and starts the Reveal
 * coroutine. Reveal does the fade and then, one frame later, loads the follow-on scene or routes
 * to the follow-on screen. A non-empty scene name takes priority over a screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashScreen : HutchScreenBase
{
    const float kFadeTime = 0.25f;
    public HutchImage m_splashImage;

    Data m_data;

    private IEnumerator<YieldInstruction> Reveal()
    {
        Data.RevealType reveal = Data.RevealType.FadeIn;
        // Without a payload the image fades in and nothing follows it.
        if (m_data != null) reveal = m_data.Reveal;

        switch (reveal)
        {
            case Data.RevealType.FadeIn:
                float elapsed = 0.0f;

                Color splashImageColour = Color.white;
                splashImageColour.a = 0.0f;
                m_splashImage.color = splashImageColour;

                // Over 0.25 seconds the alpha rises from 0 along a sine ease-in of elapsed / 0.25.
                // At 60 frames per second that takes about 15 frames.
                while (elapsed < kFadeTime)
                {
                    yield return null;
                    elapsed += Time.deltaTime;

                    float alpha = EasingFunctions.SineEaseIn(elapsed / kFadeTime);
                    splashImageColour.a = alpha;
                    m_splashImage.color = splashImageColour;
                }

                // The last step can overshoot the fade time, so the colour is set to fully opaque
                // white at the end.
                m_splashImage.color = Color.white;
                break;
            case Data.RevealType.ShowNow:
                m_splashImage.color = Color.white;
                break;
        }

        // Delay by a single frame to avoid a synchronous scene/screen load
        yield return null;

        if (m_data != null)
        {
            if (!string.IsNullOrEmpty(m_data.SceneToFollow))
            {                
                SceneManager.LoadScene(m_data.SceneToFollow);
            }
            else
            {
                if (m_data.ScreenToFollow != ScreenNames.None)
                {
                    EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, m_data.ScreenToFollow);
                }
            }
        }
    }

    public Data PayloadData
    {
        get { return m_data; }
    }

    public override void RefreshContent(object payload)
    {
        base.RefreshContent(payload);
        if (payload is object[])
        {
            object[] blob = payload as object[];
            // Element 1 holds the Data, matching the array TestRaceScreen builds with the screen
            // name at element 0. Any other kind of payload clears the data.
            m_data = blob[1] as Data;
        }
        else
        {
            m_data = null;
        }

        // Each refresh starts another reveal.
        StartCoroutine(Reveal());
    }

    public class Data
    {
        public enum RevealType
        {
            FadeIn,
            ShowNow
        }

        private RevealType m_reveal = RevealType.FadeIn;
        /// <summary>
        /// Stays null unless a constructor sets it. Reveal treats null or empty as no scene to
        /// load.
        /// </summary>
        private string m_sceneToFollow;
        private ScreenNames m_screenToFollow = ScreenNames.None;

        public Data(RevealType reveal)
        {
            m_reveal = reveal;
        }

        public Data(RevealType reveal, string sceneToFollow)
        {
            m_reveal = reveal;
            m_sceneToFollow = sceneToFollow;
        }

        public Data(RevealType reveal, ScreenNames screenToFollow)
        {
            m_reveal = reveal;
            m_screenToFollow = screenToFollow;
        }

        public Data(RevealType reveal, string sceneToFollow, ScreenNames screenToFollow)
        {
            m_reveal = reveal;
            m_sceneToFollow = sceneToFollow;
            m_screenToFollow = screenToFollow;
        }

        public RevealType Reveal
        {
            get { return m_reveal; }
        }

        public string SceneToFollow
        {
            get { return m_sceneToFollow; }
        }

        public ScreenNames ScreenToFollow
        {
            get { return m_screenToFollow; }
        }
    }
}
