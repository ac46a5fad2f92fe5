using UnityEngine;

/// <summary>
/// How a kind of ground acts on the wheels touching it: the ground is told by its collider's physic material.
/// </summary>
[System.Serializable]
public class FloorMaterial
{
	public eFloorMaterial	Type;
	public PhysicMaterial	PhysicMaterial;
	public float			ForwardFriction = 1f;
	public float			SidewaysFriction = 1f;
	public float			BrakeScale;
	public GameObject		ParticleSystem;
}
