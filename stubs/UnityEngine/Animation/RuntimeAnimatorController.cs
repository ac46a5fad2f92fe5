// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine, not rebuilt): an animator's
// controller asset, Resources/<path>.json. Its clips are art that is not rebuilt; what the game hears of
// them is kept: the states by name, the events each state's clip sends at its end (methods called on the
// animator's object), and the transitions out of a state, the first that holds being taken: when a
// parameter is set (a trigger is used up by it), at the state's end, or both.
using System;

namespace UnityEngine
{
    public class RuntimeAnimatorController : ScriptableObject
    {
        [Serializable]
        public class Transition
        {
            public string m_To;
            public string m_When;
            public bool m_AtEnd;
        }

        [Serializable]
        public class State
        {
            public string m_Name;
            public string[] m_Events = new string[0];
            public Transition[] m_Transitions = new Transition[0];
        }

        public State[] m_States = new State[0];

        internal State Find(int shortNameHash)
        {
            return Array.Find(m_States, s => Animator.StringToHash(s.m_Name) == shortNameHash);
        }
    }
}
