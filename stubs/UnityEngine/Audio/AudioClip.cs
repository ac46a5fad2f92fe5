// Stand-in for UnityEngine.AudioClip (Unity engine, not rebuilt): a sound's length and format; its
// samples are art that is not rebuilt.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] int m_samples;
        [SerializeField] int m_channels = 1;
        [SerializeField] int m_frequency = 44100;

        public int samples { get { return m_samples; } }
        public int channels { get { return m_channels; } }
        public int frequency { get { return m_frequency; } }
        public float length { get { return m_frequency > 0 ? (float)m_samples / m_frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_samples = lengthSamples, m_channels = channels, m_frequency = frequency };
        }
    }
}
