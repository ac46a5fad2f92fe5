/*
 * Serializable row for one gearbox upgrade level: cash and gold costs, a delivery time,
 * performance values, a manufacturer, five resource slots and augment category numbers. Private
 * fields marked [SerializeField] let Unity save the values inside the owning asset. Matching
 * public properties read and write those fields directly, with no validation.
 */
using System;
using UnityEngine;

[Serializable]
public class GearboxData {
	/// <summary>
	/// Stored values are bound to these fields by name, so renaming a field loses the data saved
	/// under the old name.
	/// </summary>
	[SerializeField]
	private int level;
	[SerializeField]
	private int startupgradecash;
	[SerializeField]
	private int deliverytime;
	[SerializeField]
	private int skipupgradegold;
	[SerializeField]
	private int buyandupgradegold;
	/// <summary>
	/// Torque is a float, unlike the int values used for every other number here.
	/// </summary>
	[SerializeField]
	private float torque;
	[SerializeField]
	private int pp;
	[SerializeField]
	private int slots;
	[SerializeField]
	private Manufacturer manufacturer;
	/// <summary>
	/// Five fixed resource slots, each an id, a name and an amount; the id and the name are
	/// independent fields that nothing here keeps consistent.
	/// </summary>
	[SerializeField]
	private GUID resource1id;
	[SerializeField]
	private string resource1name;
	[SerializeField]
	private int resource1amount;
	[SerializeField]
	private GUID resource2id;
	[SerializeField]
	private string resource2name;
	[SerializeField]
	private int resource2amount;
	[SerializeField]
	private GUID resource3id;
	[SerializeField]
	private string resource3name;
	[SerializeField]
	private int resource3amount;
	[SerializeField]
	private GUID resource4id;
	[SerializeField]
	private string resource4name;
	[SerializeField]
	private int resource4amount;
	[SerializeField]
	private GUID resource5id;
	[SerializeField]
	private string resource5name;
	[SerializeField]
	private int resource5amount;
	/// <summary>
	/// Set to an empty array at construction so a new row holds no null here, though the setter
	/// allows any value.
	/// </summary>
	[SerializeField]
	private int[] augmentcategories = new int[0];
	public int Level {
		get {
			return this.level;
		}
		set {
			this.level = value;
		}
	}
	public int Startupgradecash {
		get {
			return this.startupgradecash;
		}
		set {
			this.startupgradecash = value;
		}
	}
	public int Deliverytime {
		get {
			return this.deliverytime;
		}
		set {
			this.deliverytime = value;
		}
	}
	public int Skipupgradegold {
		get {
			return this.skipupgradegold;
		}
		set {
			this.skipupgradegold = value;
		}
	}
	public int Buyandupgradegold {
		get {
			return this.buyandupgradegold;
		}
		set {
			this.buyandupgradegold = value;
		}
	}
	public float Torque {
		get {
			return this.torque;
		}
		set {
			this.torque = value;
		}
	}
	public int PP {
		get {
			return this.pp;
		}
		set {
			this.pp = value;
		}
	}
	public int Slots {
		get {
			return this.slots;
		}
		set {
			this.slots = value;
		}
	}
	/// <summary>
	/// Returns the stored array itself, so modifying its elements modifies the row.
	/// </summary>
	public int[] Augmentcategories {
		get {
			return this.augmentcategories;
		}
		set {
			this.augmentcategories = value;
		}
	}
	public Manufacturer MANUFACTURER {
		get {
			return this.manufacturer;
		}
		set {
			this.manufacturer = value;
		}
	}
	public GUID Resource1id {
		get {
			return this.resource1id;
		}
		set {
			this.resource1id = value;
		}
	}
	public string Resource1name {
		get {
			return this.resource1name;
		}
		set {
			this.resource1name = value;
		}
	}
	public int Resource1amount {
		get {
			return this.resource1amount;
		}
		set {
			this.resource1amount = value;
		}
	}
	public GUID Resource2id {
		get {
			return this.resource2id;
		}
		set {
			this.resource2id = value;
		}
	}
	public string Resource2name {
		get {
			return this.resource2name;
		}
		set {
			this.resource2name = value;
		}
	}
	public int Resource2amount {
		get {
			return this.resource2amount;
		}
		set {
			this.resource2amount = value;
		}
	}
	public GUID Resource3id {
		get {
			return this.resource3id;
		}
		set {
			this.resource3id = value;
		}
	}
	public string Resource3name {
		get {
			return this.resource3name;
		}
		set {
			this.resource3name = value;
		}
	}
	public int Resource3amount {
		get {
			return this.resource3amount;
		}
		set {
			this.resource3amount = value;
		}
	}
	public GUID Resource4id {
		get {
			return this.resource4id;
		}
		set {
			this.resource4id = value;
		}
	}
	public string Resource4name {
		get {
			return this.resource4name;
		}
		set {
			this.resource4name = value;
		}
	}
	public int Resource4amount {
		get {
			return this.resource4amount;
		}
		set {
			this.resource4amount = value;
		}
	}
	public GUID Resource5id {
		get {
			return this.resource5id;
		}
		set {
			this.resource5id = value;
		}
	}
	public string Resource5name {
		get {
			return this.resource5name;
		}
		set {
			this.resource5name = value;
		}
	}
	public int Resource5amount {
		get {
			return this.resource5amount;
		}
		set {
			this.resource5amount = value;
		}
	}
}
