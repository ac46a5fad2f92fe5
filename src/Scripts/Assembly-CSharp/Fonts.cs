/*
 * Loads a Fonts asset from Resources on first use of Default or DefaultSize and caches it. If
 * loading fails, it logs a warning and falls back to a new instance whose DefaultFont is null and
 * whose size is 20.
 */
using System.Collections.Generic;

using UnityEngine;

public class Fonts : ScriptableObject {
    const string ResourceName = "Fonts";
    static Fonts Instance;

    [SerializeField]
    Font DefaultFont;

    [SerializeField]
    int DefaultFontSize = 20;

    [SerializeField]
    List<Font> OtherFonts;

    public static Font Default => GetInstance().DefaultFont;
    public static int DefaultSize => GetInstance().DefaultFontSize;

    static Fonts GetInstance(){
        if (Instance == null){
            Instance = Resources.Load<Fonts>(ResourceName);
            if (Instance == null){
                Debug.LogWarning("Failed to load resource {0}", ResourceName.Quote(false, false));
                Instance = CreateInstance<Fonts>();
            }
        }
        return Instance;
    }
}
