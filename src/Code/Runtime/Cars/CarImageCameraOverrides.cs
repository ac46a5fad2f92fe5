/*
 * Asset holding per-model camera placements for car images, searched linearly by model name. Grow
 * appends one empty entry by reallocating the array, copying every existing entry each time.
 */
using UnityEngine;

public class CarImageCameraOverrides : ScriptableObject
{
    [SerializeField]
    private CarImageCameraOverride[] m_data;

    public CarImageCameraOverride Grow()
    {
        int arrayIndex = m_data.Length;
        System.Array.Resize(ref m_data, arrayIndex + 1);

        // Create a new entry.
        m_data[arrayIndex] = new CarImageCameraOverride();

        return m_data[arrayIndex];
    }

    public CarImageCameraOverride GetByModelName(string carModelName)
    {
        int length = m_data.Length;
        for (int i = 0; i < length; i++)
        {
            // Exact match; the first entry wins, so a later duplicate is never returned, and null
            // means no override.
            if (m_data[i].CarModelName == carModelName)
            {
                return m_data[i];
            }
        }

        return null;
    }

    public CarImageCameraOverride[] Data { get { return m_data; } }
}
