using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tuning shared by every car (resource "GlobalCarParams"): auto-brake, stabilising in the air,
/// getting unstuck, and the kinds of ground.
/// </summary>
public class GlobalCarParams : ScriptableObject
{
	[Header("Auto Brake")]
	public float	AutoBrakeLookAhead;
	public float	AutoBrakeLineSplineCurvature;
	public float	AutoBrakeLineSpeedMultiplier;
	public float	AutoBrakeLineSpeedOffset;
	public float	AutoBrakeStrength;
	public float	CornerEndSplineCurvature;
	public float	SplineSteerLookAhead;

	[Header("In The Air")]
	public float	AutoLevelMinAirTime;
	public bool		StabilizeNoseDive;
	public float	NoseDiveResistAngle;
	public float	NoseDiveResistAngleMax;
	public float	NoseDiveResistForceScale;
	public float	NoseDiveResistForceMax;
	public bool		ApplyJumpForces;
	public float	JumpDownForce;
	public float	JumpDownTorque;
	public bool		StabilizeSidewaysRoll;
	public float	SidewaysRollResistAngle;
	public float	SidewaysRollResistAngleMax;
	public float	SidewaysRollResistForceScale;
	public float	SidewaysRollResistForceMax;

	[Header("Reset")]
	public float	CarStuckResetSpeed;
	public float	CarStuckResetTime;
	public Vector3	CarCollisionOffset;
	public Vector3	CarCollisionSize;

	[Header("Floor")]
	public List<FloorMaterial> FloorMaterials = new List<FloorMaterial>();

	public FloorMaterial GetFloorMaterial(Collider collider)
	{
		PhysicMaterial physic_material = collider != null ? collider.sharedMaterial : null;
		for (int i = 0; i < FloorMaterials.Count; ++i)
		{
			if (FloorMaterials[i].PhysicMaterial == physic_material)
			{
				return FloorMaterials[i];
			}
		}
		return FloorMaterials[0];
	}
}
