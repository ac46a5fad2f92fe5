// Stand-in for UnityEngine.Playables.PlayableAsset (Unity engine, not rebuilt): a timeline asset; its
// tracks are art that is not rebuilt, only its length is kept.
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
