/*
 * Holds one start data row keyed by GUID. It gives a rev range, a rev curve string, a perfect
 * start window, a good zone size, and a torque boost for each start grade. The values are stored
 * as given, with no checks between related fields.
 */
using System;
using UnityEngine;

///#Class=StartData

[System.Serializable]
public class StartDataData
{
	[SerializeField] private GUID guid;
	public GUID GUID { get { return guid; } set { guid = value; } }

	[SerializeField] private float minrevs;
	public float Minrevs { get { return minrevs; } set { minrevs = value; } }

	[SerializeField] private float maxrevs;
	public float Maxrevs { get { return maxrevs; } set { maxrevs = value; } }

	/// <summary>
	/// Revcurves is kept as a single string; nothing here parses it, so its format is set only by
	/// whatever reads it.
	/// </summary>
	[SerializeField] private string revcurves;
	public string Revcurves { get { return revcurves; } set { revcurves = value; } }

	/// <summary>
	/// The perfect window is stored as separate start and end floats. Nothing here checks that they
	/// lie within minrevs and maxrevs or that start comes before end.
	/// </summary>
	[SerializeField] private float perfectstartrevsstart;
	public float Perfectstartrevsstart { get { return perfectstartrevsstart; } set { perfectstartrevsstart = value; } }

	[SerializeField] private float perfectstartrevsend;
	public float Perfectstartrevsend { get { return perfectstartrevsend; } set { perfectstartrevsend = value; } }

	/// <summary>
	/// Goodstartzonesize is a single size, not a pair of bounds, so how it sits around the perfect
	/// window is decided where it is read.
	/// </summary>
	[SerializeField] private float goodstartzonesize;
	public float Goodstartzonesize { get { return goodstartzonesize; } set { goodstartzonesize = value; } }

	/// <summary>
	/// Each start grade (bad, good, perfect) has a boost percent and a duration, stored as flat
	/// float pairs rather than grouped; none of them are range checked.
	/// </summary>
	[SerializeField] private float badstarttorqueboostpercent;
	public float Badstarttorqueboostpercent { get { return badstarttorqueboostpercent; } set { badstarttorqueboostpercent = value; } }

	[SerializeField] private float badstarttorqueboostduration;
	public float Badstarttorqueboostduration { get { return badstarttorqueboostduration; } set { badstarttorqueboostduration = value; } }

	[SerializeField] private float goodstarttorqueboostpercent;
	public float Goodstarttorqueboostpercent { get { return goodstarttorqueboostpercent; } set { goodstarttorqueboostpercent = value; } }

	[SerializeField] private float goodstarttorqueboostduration;
	public float Goodstarttorqueboostduration { get { return goodstarttorqueboostduration; } set { goodstarttorqueboostduration = value; } }

	[SerializeField] private float perfectstarttorqueboostpercent;
	public float Perfectstarttorqueboostpercent { get { return perfectstarttorqueboostpercent; } set { perfectstarttorqueboostpercent = value; } }

	[SerializeField] private float perfectstarttorqueboostduration;
	public float Perfectstarttorqueboostduration { get { return perfectstarttorqueboostduration; } set { perfectstarttorqueboostduration = value; } }
}
