using UnityEngine;

/** 
  * Use this attribute to reference an enum or string value
  * Supply a field of type Type in the parent object if you are referencing an enum type 
  */
public class EventReactionAttribute : PropertyAttribute
{
    /// <summary>
    /// Stays null when the parameterless constructor is used.
    /// </summary>
    public string typeMember;

    public EventReactionAttribute()
    {
        this.typeMember = null;
    }

    public EventReactionAttribute(string _typeMember)
    {
        this.typeMember = _typeMember;
    }
}
