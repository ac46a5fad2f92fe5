/*
 * A ScriptableObject asset holding an editable list of strings, with indexer, count, lookup,
 * insert and removal passing straight through to that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class StringListAsset : ScriptableObject
{
	public List<string> Strings = new List<string>();

	public string this[int index] => Strings[index];
    public int Count => Strings.Count;

    public bool Contains(string value) => Strings.Contains(value);
    public void Insert(int index, string value) => Strings.Insert(index, value);
	public void RemoveAt(int index) => Strings.RemoveAt(index);

}
