// Stand-in for UnityEngine.Animator (Unity engine, not rebuilt): keeps its bool and trigger parameters
// (triggers stay set until reset or used up by a transition of the controller; float parameters, which
// nothing reads back, are not kept), the state last played and the time spent in it. Clips are art that
// is not rebuilt: a state lasts one second, as an empty state does in Unity, and its time runs with the
// game clock, plus what Update adds.
// Each frame, after Update, the frame driver steps it: at its state's end the clip's events go to the
// object, and the controller's transitions move it on (see RuntimeAnimatorController).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        const string k_baseLayer = "Base Layer.";
        const float k_stateLength = 1f;

        static uint[] s_crcTable;

        [SerializeField] RuntimeAnimatorController m_controller;
        readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
        readonly HashSet<int> m_triggers = new HashSet<int>();
        int m_stateHash;
        bool m_stateEnded;
        float m_stateTime;
        float m_clockMark;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_controller; }
            set
            {
                m_controller = value;
                Rebind();
            }
        }

        // Unity's name hash: the CRC-32 of the UTF-8 name.
        public static int StringToHash(string name)
        {
            if (s_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        #region Parameters

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

        public void SetTrigger(int id)
        {
            m_bools[id] = true;
            m_triggers.Add(id);
        }

        public void ResetTrigger(string name) { m_bools[StringToHash(name)] = false; }
        public void SetBool(string name, bool value) { m_bools[StringToHash(name)] = value; }

        public bool GetBool(int id)
        {
            bool value;
            return m_bools.TryGetValue(id, out value) && value;
        }

        public void SetFloat(string name, float value) { }

        #endregion

        #region States

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            string shortName = stateName.StartsWith(k_baseLayer) ? stateName.Substring(k_baseLayer.Length) : stateName;
            Enter(StringToHash(shortName), normalizedTime);
        }

        // Without a given time, a state already playing goes on and another starts from its beginning.
        void Enter(int shortHash, float normalizedTime)
        {
            Advance();
            bool same = m_stateHash == shortHash && m_stateHash != 0;
            m_stateHash = shortHash;
            if (!float.IsNegativeInfinity(normalizedTime))
            {
                m_stateTime = normalizedTime * k_stateLength;
            }
            else if (!same)
            {
                m_stateTime = 0f;
            }
            if (!same || !float.IsNegativeInfinity(normalizedTime))
            {
                m_stateEnded = false;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_stateHash == 0)
            {
                return new AnimatorStateInfo();
            }
            Advance();
            return new AnimatorStateInfo { m_normalizedTime = m_stateTime / k_stateLength };
        }

        // Transitions are taken at once, in the frame driver's step.
        public bool IsInTransition(int layerIndex) { return false; }

        public void Update(float deltaTime)
        {
            Advance();
            m_stateTime += deltaTime;
        }

        // The frame driver's step: the clip's events once at the state's end, then the first transition
        // of the state that holds.
        internal void Step()
        {
            RuntimeAnimatorController.State state = m_controller != null ? m_controller.Find(m_stateHash) : null;
            if (state == null)
            {
                return;
            }
            Advance();
            bool ended = m_stateTime >= k_stateLength;
            if (ended && !m_stateEnded)
            {
                m_stateEnded = true;
                foreach (string method in state.m_Events)
                {
                    SendMessage(method);
                }
                if (m_controller.Find(m_stateHash) != state)
                {
                    return;
                }
            }
            foreach (RuntimeAnimatorController.Transition transition in state.m_Transitions)
            {
                int when = StringToHash(transition.m_When);
                if ((transition.m_AtEnd && !ended) || (!string.IsNullOrEmpty(transition.m_When) && !GetBool(when)))
                {
                    continue;
                }
                if (m_triggers.Contains(when))
                {
                    m_bools[when] = false;
                }
                Play(transition.m_To);
                return;
            }
        }

        // Back to no state and no parameters set, as the controller starts.
        public void Rebind()
        {
            m_bools.Clear();
            m_triggers.Clear();
            m_stateHash = 0;
            m_stateTime = 0f;
            m_clockMark = Time.time;
        }

        // Adds the clock's time since the last look, while the animator runs.
        void Advance()
        {
            float now = Time.time;
            if (isActiveAndEnabled && now > m_clockMark)
            {
                m_stateTime += now - m_clockMark;
            }
            m_clockMark = now;
        }

        #endregion
    }
}
