/*
 * Every frame, creates or destroys a child overlay that shows the debug time offset. The child
 * exists while TimeUtils.Offset is not its default value or AlwaysDisplayTimeOffset is set.
 */
using UnityEngine;

public class DebugOverlay : PersistentSingleton<DebugOverlay> {
    [SerializeField]
    bool AlwaysDisplayTimeOffset;

    DebugTimeOffset TimeOffset;

    void Update(){
        UpdateTimeOffset();
    }

    void UpdateTimeOffset(){
        var offset = TimeUtils.Offset;
        if (offset == default && !AlwaysDisplayTimeOffset){
            if (TimeOffset != null){
                Destroy(TimeOffset.gameObject);
                // Clearing the reference lets a later frame rebuild the overlay.
                TimeOffset = null;
            }
        }
        else if (TimeOffset == null){
            var rect = transform.AddUiChild("Time Offset");
            rect.AddOverlayCanvas(DebugPanel.ReferenceResolution, false);
            TimeOffset = rect.AddComponent<DebugTimeOffset>();
        }
    }
}
