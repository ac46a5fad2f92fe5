using System;
using System.Collections.Generic;
using System.Reflection;

////////////////////////////////////////
//
// Attributes
//
////////////////////////////////////////

// Replaces a field and will make sure to strip it out before saving.
[AttributeUsage( AttributeTargets.Property | AttributeTargets.Field )]
public class DeletedAttribute : Attribute {
	private string m_fieldName;
	public DeletedAttribute( string fieldName ) { m_fieldName = fieldName; }
	public string FieldName { get { return m_fieldName; } }
}

// Tags data that is considered ok to be sent in a resolved conflict check
[AttributeUsage( AttributeTargets.Property | AttributeTargets.Field )]
public class ConflictDataAttribute : Attribute {
	public ConflictDataAttribute() {}
}

// Sets the new name of a field and will ensure that it is saved to the new name
// If the type is also updated, the data will be lost.
[AttributeUsage( AttributeTargets.Property | AttributeTargets.Field )]
public class RenamedAttribute : Attribute {
	private string m_oldName;
	public RenamedAttribute( string oldName ) { m_oldName = oldName; }
	public string OldName { get { return m_oldName; } }
}

public static class SaveExtensions {
	/// <summary>
	/// Each value is cloned through ICloneable and the source comparer is kept, so lookups match in
	/// the copy. A null value throws on Clone.
	/// </summary>
	public static Dictionary<K, V> DeepClone<K, V>( this Dictionary<K, V> dict ) where V : ICloneable {
		var dictEx = new Dictionary<K, V>( dict.Count, dict.Comparer );
		foreach ( var kvp in dict ) dictEx.Add( kvp.Key, (V)kvp.Value.Clone() );
		return dictEx;
	}

	// Get the underlying type of the member for easier reflection
	public static Type GetMemberType( this MemberInfo member ) {
		// Member kinds not listed here, such as constructors or nested types, map to Object rather
		// than throwing.
		switch ( member.MemberType ) {
			case MemberTypes.Event:
				return ( (EventInfo)member ).EventHandlerType;
			case MemberTypes.Field:
				return ( (FieldInfo)member ).FieldType;
			case MemberTypes.Method:
				return ( (MethodInfo)member ).ReturnType;
			case MemberTypes.Property:
				return ( (PropertyInfo)member ).PropertyType;
			default:
				return typeof( Object );
		}
	}
}
