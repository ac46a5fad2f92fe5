using System;
using UnityEngine;


[Serializable]
public class CarDecalsData
{
	[SerializeField] private string key;
	public string Key { get { return key; } set { key = value; } }

	[SerializeField] private string car;
	public string Car { get { return car; } set { car = value; } }

	[SerializeField] private string decal;
	public string Decal { get { return decal; } set { decal = value; } }

	[SerializeField] private int cashcost;
	public int Cashcost { get { return cashcost; } set { cashcost = value; } }

	[SerializeField] private int goldcost;
	public int Goldcost { get { return goldcost; } set { goldcost = value; } }

	[SerializeField] private bool factory;
	public bool Factory { get { return factory; } set { factory = value; } }
}
