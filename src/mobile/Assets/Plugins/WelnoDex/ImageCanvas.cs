/*
 * An empty MonoBehaviour that declares no fields or methods and adds no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageCanvas : MonoBehaviour
{
}
