using UnityEngine;

/// <summary>
/// Marker used to pick out fields for a property drawer. It carries no data.
/// </summary>
public class CarModelNameAttribute : PropertyAttribute 
{
    /* no members */
}
