using System;
using UnityEngine;

/// <summary>
/// An enum value boxed for the inspector: the base of the generated name wrappers (ScreenNamesClass ...).
/// </summary>
[Serializable]
public class EnumClass<T> where T : struct
{
	[SerializeField]
	private T m_value;

	public EnumClass()
	{
	}

	public EnumClass(T value)
	{
		m_value = value;
	}

	public T Value
	{
		get { return m_value; }
		set { m_value = value; }
	}
}
