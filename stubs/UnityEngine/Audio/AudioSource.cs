// Stand-in for UnityEngine.AudioSource (Unity engine, not rebuilt): nothing is heard; the source holds
// its settings, and Play / Pause / Stop set isPlaying. A clip of known length that does not loop ends
// after its length (at the source's pitch) in real time; a placeholder clip, of unknown length, plays
// until stopped.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_clip;
        [SerializeField] float m_volume = 1f;
        [SerializeField] float m_pitch = 1f;
        [SerializeField] bool m_loop;
        bool m_playing;
        bool m_paused;
        float m_position;
        float m_clockMark;

        public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_pitch; } set { m_pitch = value; } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }

        public bool isPlaying
        {
            get
            {
                Catch();
                return m_playing && !m_paused;
            }
        }

        public float time
        {
            get
            {
                Catch();
                return m_position;
            }
            set
            {
                Catch();
                m_position = value;
            }
        }

        public void Play()
        {
            m_playing = m_clip != null && isActiveAndEnabled;
            m_paused = false;
            m_position = 0f;
            m_clockMark = Time.unscaledTime;
        }

        public void Pause()
        {
            Catch();
            m_paused = m_playing;
        }

        public void UnPause()
        {
            Catch();
            m_paused = false;
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_position = 0f;
        }

        // Moves the play position on with the real clock and ends a clip that has run out.
        void Catch()
        {
            float now = Time.unscaledTime;
            if (m_playing && !m_paused)
            {
                m_position += (now - m_clockMark) * Mathf.Abs(m_pitch);
                float length = m_clip != null ? m_clip.length : 0f;
                if (length > 0f && m_position >= length)
                {
                    if (m_loop)
                    {
                        m_position %= length;
                    }
                    else
                    {
                        Stop();
                    }
                }
            }
            m_clockMark = now;
        }
    }
}
