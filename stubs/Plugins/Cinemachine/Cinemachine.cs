// Stand-in for the Cinemachine camera plug-in (third-party, not here): a virtual camera holds its lens and
// priority and finds the pipeline components (transposer, composer, noise) on itself or its children; the
// components and the noise profile hold the values they are given. The brain on the camera picks the live
// virtual camera after each frame's updates (a shot of a playing timeline, that is one with a playing
// PlayableDirector; else the enabled one of highest priority, the last enabled first among equals) and
// raises its camera activated event when another one goes live.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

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
        static int s_enabledCount;

        public int m_Priority = 10;
        public LensSettings m_Lens = new LensSettings { FieldOfView = 60f };

        internal int EnabledOrder { get; private set; }

        void OnEnable()
        {
            EnabledOrder = ++s_enabledCount;
        }

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponentInChildren<T>();
        }
    }

    public class CinemachineBrain : MonoBehaviour
    {
        [System.Serializable]
        public class VcamEvent : UnityEvent<ICinemachineCamera>
        {
        }

        public VcamEvent m_CameraActivatedEvent = new VcamEvent();

        CinemachineVirtualCamera m_live;

        void LateUpdate()
        {
            CinemachineVirtualCamera live = null;
            foreach (PlayableDirector director in FindObjectsOfType<PlayableDirector>())
            {
                if (director.isActiveAndEnabled && director.state == PlayState.Playing)
                {
                    live = director.GetComponentInChildren<CinemachineVirtualCamera>() ?? live;
                }
            }
            if (live == null)
            {
                foreach (CinemachineVirtualCamera vcam in FindObjectsOfType<CinemachineVirtualCamera>())
                {
                    if (vcam.isActiveAndEnabled && (live == null || vcam.m_Priority > live.m_Priority || (vcam.m_Priority == live.m_Priority && vcam.EnabledOrder > live.EnabledOrder)))
                    {
                        live = vcam;
                    }
                }
            }
            if (live != null && live != m_live)
            {
                m_live = live;
                m_CameraActivatedEvent.Invoke(live);
            }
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
