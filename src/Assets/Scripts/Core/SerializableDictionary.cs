using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dictionary that Unity can serialize: the entries are kept in two serialized lists, keys and values, and the
/// lookup from key to entry is rebuilt from them whenever they have been replaced (deserialized or copied).
/// Derive a non-generic [Serializable] class from it for each use, as Unity doesn't serialize generic fields.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue>
{
	[SerializeField]
	private List<TKey> m_keys = new List<TKey>();

	[SerializeField]
	private List<TValue> m_values = new List<TValue>();

	[NonSerialized]
	private Dictionary<TKey, int> m_lookup;

	[NonSerialized]
	private List<TKey> m_lookupKeys;

	public TValue this[TKey key]
	{
		get
		{
			int index;
			if (!Lookup.TryGetValue(key, out index))
			{
				throw new KeyNotFoundException("The key {0} was not present in the dictionary.".Args(key));
			}
			return m_values[index];
		}
		set
		{
			int index;
			if (Lookup.TryGetValue(key, out index))
			{
				m_values[index] = value;
			}
			else
			{
				Add(key, value);
			}
		}
	}

	public bool ContainsKey(TKey key)
	{
		return Lookup.ContainsKey(key);
	}

	public void Add(TKey key, TValue value)
	{
		Dictionary<TKey, int> lookup = Lookup;
		if (lookup.ContainsKey(key))
		{
			throw new ArgumentException("An item with the same key has already been added. Key: {0}".Args(key));
		}

		lookup.Add(key, m_keys.Count);
		m_keys.Add(key);
		m_values.Add(value);
	}

	public bool TryGetValue(TKey key, out TValue value)
	{
		int index;
		if (Lookup.TryGetValue(key, out index))
		{
			value = m_values[index];
			return true;
		}

		value = default(TValue);
		return false;
	}

	private Dictionary<TKey, int> Lookup
	{
		get
		{
			if (m_lookup == null || !ReferenceEquals(m_lookupKeys, m_keys) || m_lookup.Count != m_keys.Count)
			{
				Rebuild();
			}
			return m_lookup;
		}
	}

	private void Rebuild()
	{
		if (m_keys == null)
		{
			m_keys = new List<TKey>();
		}
		if (m_values == null)
		{
			m_values = new List<TValue>();
		}
		if (m_keys.Count != m_values.Count)
		{
			Debug.LogError("SerializableDictionary has {0} keys but {1} values: dropping the unmatched entries", m_keys.Count, m_values.Count);
			int count = Math.Min(m_keys.Count, m_values.Count);
			m_keys.RemoveRange(count, m_keys.Count - count);
			m_values.RemoveRange(count, m_values.Count - count);
		}

		m_lookup = new Dictionary<TKey, int>(m_keys.Count);
		m_lookupKeys = m_keys;

		int i = 0;
		while (i < m_keys.Count)
		{
			TKey key = m_keys[i];
			if (key == null || m_lookup.ContainsKey(key))
			{
				Debug.LogError("SerializableDictionary has a null or duplicate key {0}: dropping the entry", ValueUtils.ToString(key));
				m_keys.RemoveAt(i);
				m_values.RemoveAt(i);
				continue;
			}

			m_lookup.Add(key, i);
			i++;
		}
	}
}
