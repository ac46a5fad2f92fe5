/*
 * Base types that show and edit a member's value for a given instance in Unity's immediate-mode
 * GUI. The three-parameter subclass seals Show and Edit and routes both through GetData. GetData
 * builds per-instance data with MakeData and caches it, so subclasses only implement the overloads
 * that take data.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;

public abstract class DebugMember<TClass, TValue> where TClass : class
{
	static DebugMember()
	{
		// CentredLabel starts as a copy of the current skin's label style.
		CentredLabel = new GUIStyle(GUI.skin.label);
	}

	public DebugMember(MemberInfo member)
	{
		Member = member;
	}

	public abstract void Show(TClass instance, TValue value);

	public abstract bool Edit(TClass instance, ref TValue value);

	protected static GUIStyle CentredLabel { get; private set; }

	protected MemberInfo Member { get; private set; }
}

public abstract class DebugMember<TClass, TData, TValue> : DebugMember<TClass, TValue> where TClass : class where TData : class
{
	public DebugMember(MemberInfo member) : base(member)
	{
		InstanceData = new Dictionary<int, TData>();
	}

	public sealed override void Show(TClass instance, TValue value)
	{
		Show(instance, GetData(instance, value), value);
	}

	public sealed override bool Edit(TClass instance, ref TValue value)
	{
		return Edit(instance, GetData(instance, value), ref value);
	}

	protected virtual void Show(TClass instance, TData data, TValue value)
	{
		GUILayout.Label(ValueUtils.ToString(value));
	}

	protected abstract bool Edit(TClass instance, TData data, ref TValue value);

	protected abstract TData MakeData(TClass instance, TValue value);

	private TData GetData(TClass instance, TValue value)
	{
		TData data = null;

		// The cache is keyed by hash code, not by reference, so distinct instances with equal hash
		// codes share one entry.
		int hash = instance.GetHashCode();

		if (!InstanceData.TryGetValue(hash, out data))
		{
			// Data is built once, from the first value seen; later values never rebuild it.
			InstanceData[hash] = data = MakeData(instance, value);
		}

		return data;
	}

	private Dictionary<int, TData> InstanceData;
}
