using UnityEngine;


/// <summary>
/// A ScriptableObject that stores an array of TierData
/// </summary>
public class TierDatabaseAsset : ScriptableObject
{
    /// <summary>
    /// Order here sets tier numbering. TierDatabase keeps it after dropping disabled tiers.
    /// </summary>
    [SerializeField] TierData[] m_data;

    public TierData[] Data { get { return m_data; } }
}
