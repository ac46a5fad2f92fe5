using System;
using UnityEngine;


[Serializable]
public class CarDecalColoursData
{
	[SerializeField] private string key;
	public string Key { get { return key; } set { key = value; } }

	[SerializeField] private string car;
	public string Car { get { return car; } set { car = value; } }

	[SerializeField] private string colour1;
	public string Colour1 { get { return colour1; } set { colour1 = value; } }

	[SerializeField] private string colour2;
	public string Colour2 { get { return colour2; } set { colour2 = value; } }

	[SerializeField] private string colour3;
	public string Colour3 { get { return colour3; } set { colour3 = value; } }

	[SerializeField] private string colour4;
	public string Colour4 { get { return colour4; } set { colour4 = value; } }

	[SerializeField] private float opacity1;
	public float Opacity1 { get { return opacity1; } set { opacity1 = value; } }

	[SerializeField] private float opacity2;
	public float Opacity2 { get { return opacity2; } set { opacity2 = value; } }

	[SerializeField] private float opacity3;
	public float Opacity3 { get { return opacity3; } set { opacity3 = value; } }

	[SerializeField] private float opacity4;
	public float Opacity4 { get { return opacity4; } set { opacity4 = value; } }

	[SerializeField] private int cashcost;
	public int Cashcost { get { return cashcost; } set { cashcost = value; } }

	[SerializeField] private int goldcost;
	public int Goldcost { get { return goldcost; } set { goldcost = value; } }

	[SerializeField] private bool factory;
	public bool Factory { get { return factory; } set { factory = value; } }
}
