/*
 * RectMask2D subclass that adds no members or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZalnoviaRectMask2D : RectMask2D
{
}
