/// <summary>
/// A value held by reference, so that a method can update its caller's value (e.g. the cheapest upgrade found so far).
/// </summary>
public class WrappedValue<T>
{
	private T m_value;

	public WrappedValue(T value)
	{
		m_value = value;
	}

	public void Set(T value)
	{
		m_value = value;
	}

	public static implicit operator T(WrappedValue<T> wrapped)
	{
		return wrapped.m_value;
	}
}
