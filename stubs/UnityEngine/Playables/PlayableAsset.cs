// Stand-in for UnityEngine.Playables.PlayableAsset and UnityEngine.Timeline.TimelineAsset (Unity engine,
// not rebuilt): a timeline asset; its tracks are art that is not rebuilt, only its length is kept.
namespace UnityEngine.Playables
{
    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration { get { return double.PositiveInfinity; } }
    }

    // The blank timeline a director holds when its asset (missing art) was not given: no tracks, no length.
    internal sealed class BlankTimelineAsset : PlayableAsset
    {
        public override double duration { get { return 0.0; } }
    }
}

namespace UnityEngine.Timeline
{
    // A timeline of the project (its tracks are art that is not rebuilt): its fixed length is kept.
    public class TimelineAsset : Playables.PlayableAsset
    {
        [SerializeField] double m_FixedDuration;

        public override double duration { get { return m_FixedDuration; } }
    }
}
