// Stand-in for the Cinemachine camera plug-in (third-party, not here): a virtual camera holds its lens and
// finds the pipeline components (transposer, composer, noise) on itself or its children; the components
// and the noise profile hold the values they are given.
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
    }

    [System.Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
    }

    public class CinemachineVirtualCamera : MonoBehaviour, ICinemachineCamera
    {
        public LensSettings m_Lens = new LensSettings { FieldOfView = 60f };

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponentInChildren<T>();
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachineTransposer : CinemachineComponentBase
    {
        public Vector3 m_FollowOffset;
    }

    public class CinemachineComposer : CinemachineComponentBase
    {
        public Vector3 m_TrackedObjectOffset;
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public NoiseSettings m_NoiseProfile;
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;
    }

    public class NoiseSettings : ScriptableObject
    {
    }
}
