using System;
using UnityEngine;

[System.Serializable]
public class UpgradeAugmentsData
{
	[SerializeField] private GUID id;
	public GUID ID { get { return id; } set { id = value; } }

	[SerializeField] private string displayname;
	public string Displayname { get { return displayname; } set { displayname = value; } }

	[SerializeField] private string imagename;
	public string Imagename { get { return imagename; } set { imagename = value; } }

	[SerializeField] private CarUpgradeType carupgradetype;
	public CarUpgradeType CARUPGRADETYPE { get { return carupgradetype; } set { carupgradetype = value; } }

	[SerializeField] private int category;
	public int Category { get { return category; } set { category = value; } }

	[SerializeField] private Manufacturer manufacturer;
	public Manufacturer MANUFACTURER { get { return manufacturer; } set { manufacturer = value; } }

	[SerializeField] private int cashinstallprice;
	public int Cashinstallprice { get { return cashinstallprice; } set { cashinstallprice = value; } }

	[SerializeField] private int golduninstallprice;
	public int Golduninstallprice { get { return golduninstallprice; } set { golduninstallprice = value; } }
}
