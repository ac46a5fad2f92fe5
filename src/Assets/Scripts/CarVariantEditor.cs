/*
 * A MonoBehaviour that holds a car variant id, which Unity does not serialize.
 */
using System;
using UnityEngine;

public class CarVariantEditor : MonoBehaviour
{
    [NonSerialized]
    public string CarVariantId;
}
