/*
 * Declares HutchTextPro as a plain class with no members.
 */
using UnityEngine;
using UnityEngine.Events;

public class HutchTextPro
{
}
