/*
 * Declares a scrollbar type with no added behaviour beyond the base.
 */
using UnityEngine.UI;

public class HutchScrollbar : Scrollbar {}
