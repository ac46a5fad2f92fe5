/*
 * Empty PropertyAttribute used only as a marker on fields.
 */
using UnityEngine;

public class UsableArrayAttribute : PropertyAttribute
{

}
