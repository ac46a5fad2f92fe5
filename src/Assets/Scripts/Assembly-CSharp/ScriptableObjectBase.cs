using UnityEngine;

/// <summary>
/// The asset a spreadsheet (QuickSheet) is imported into: one row of the sheet per element of dataArray.
/// </summary>
public class ScriptableObjectBase<T> : ScriptableObject
{
	public T[] dataArray;
}
