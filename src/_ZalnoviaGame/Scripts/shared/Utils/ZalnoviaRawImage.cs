/*
 * RawImage subclass that adds no members or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZalnoviaRawImage : RawImage
{
}
