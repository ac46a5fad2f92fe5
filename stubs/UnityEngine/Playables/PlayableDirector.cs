// Stand-in for UnityEngine.Playables.PlayableDirector (Unity engine, not rebuilt): plays its asset's
// timeline as a clock only: while playing, time runs with the game clock (Time.time) from where it
// was started, and at the end it holds, loops or stops as the wrap mode says. It has nothing to
// animate.
using System;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    public enum DirectorWrapMode
    {
        Hold,
        Loop,
        None
    }

    public class PlayableDirector : Behaviour
    {
        [SerializeField] PlayableAsset m_playableAsset = new BlankTimelineAsset();
        [SerializeField] DirectorWrapMode m_wrapMode;
        double m_time;
        float m_startClock;
        bool m_playing;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset { get { return m_playableAsset; } set { m_playableAsset = value; } }
        public double duration { get { return m_playableAsset != null ? m_playableAsset.duration : 0.0; } }

        public PlayState state
        {
            get
            {
                Catch();
                return m_playing ? PlayState.Playing : PlayState.Paused;
            }
        }

        public double time
        {
            get
            {
                Catch();
                return m_time;
            }
            set
            {
                Catch();
                m_time = value;
                m_startClock = Time.time;
            }
        }

        public void Play()
        {
            Catch();
            if (!m_playing)
            {
                m_playing = true;
                m_startClock = Time.time;
                played?.Invoke(this);
            }
        }

        public void Stop()
        {
            Catch();
            m_time = 0.0;
            if (m_playing)
            {
                m_playing = false;
                stopped?.Invoke(this);
            }
        }

        // Brings the time up to the clock and applies the wrap mode at the end of the timeline.
        void Catch()
        {
            if (!m_playing)
            {
                return;
            }
            float now = Time.time;
            m_time += now - m_startClock;
            m_startClock = now;
            double length = duration;
            if (m_time < length)
            {
                return;
            }
            switch (m_wrapMode)
            {
                case DirectorWrapMode.Hold:
                    m_time = length;
                    break;
                case DirectorWrapMode.Loop:
                    m_time = length > 0.0 ? m_time % length : 0.0;
                    break;
                default:
                    m_playing = false;
                    m_time = 0.0;
                    stopped?.Invoke(this);
                    break;
            }
        }
    }
}
