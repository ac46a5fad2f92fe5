/*
 * Places a car's four wheel colliders from front and rear offsets, mirroring them for the left
 * side, and finds where the car should sit by raycasting down to the ground and lifting the hit
 * point by the wheel height.
 */
using UnityEngine;

[System.Serializable]
public class CarPhysics : MonoBehaviour
{
    public Rigidbody RigidBody;
    public WheelCollider[] WheelColliders = new WheelCollider[CarWheel.Count];

    /// <summary>
    /// Offsets are for the right-hand wheels; left wheels get the same offset with x negated, e.g.
    /// front (0.8, 0.3, 1.4) puts FrontLeft at (-0.8, 0.3, 1.4). Missing colliders are skipped.
    /// </summary>
    public void SetWheelOffsets(Vector3 front, Vector3 rear)
    {
        if (WheelColliders != null)
        {
            if (WheelColliders[CarWheel.FrontLeft] != null)
            {
                WheelColliders[CarWheel.FrontLeft].transform.localPosition = new Vector3(-front.x, front.y, front.z);
            }
            if (WheelColliders[CarWheel.FrontRight] != null)
            {
                WheelColliders[CarWheel.FrontRight].transform.localPosition = front;
            }
            if (WheelColliders[CarWheel.RearLeft] != null)
            {
                WheelColliders[CarWheel.RearLeft].transform.localPosition = new Vector3(-rear.x, rear.y, rear.z);
            }
            if (WheelColliders[CarWheel.RearRight] != null)
            {
                WheelColliders[CarWheel.RearRight].transform.localPosition = rear;
            }
        }
    }

    public Vector3 GetCarFloorPos(Vector3 startPos, Quaternion startRot)
    {
		// int.MaxValue has bit 31 clear, so layer 31 is excluded along with CarBody.
		int layerMask = int.MaxValue & ~(1 << LayerMask.NameToLayer("CarBody"));

		Vector3 start_dir = startRot * Vector3.down;

        RaycastHit hit;
		// The ray starts 5 units back up the down direction, so ground slightly above startPos is
		// still found, and reaches 100 units.
		if (Physics.Raycast(startPos - start_dir * 5, start_dir, out hit, 100.0f, layerMask))
        {
            WheelCollider rearright = WheelColliders[CarWheel.FrontRight];
            
            // Height is wheel radius, plus the suspension travel below the target position, plus
            // the body's world height over this collider; the wheel data comes from the FrontRight
            // collider.
            float wheelHeight = rearright.radius
                //Car suspension in down position
                + rearright.suspensionDistance * (1 - rearright.suspensionSpring.targetPosition) 
                //Car Upright but raised to wheel height
                + (transform.position.y - rearright.transform.position.y);

			return hit.point - start_dir * wheelHeight;
        }
        else
        {
            // On a miss the error is logged and startPos is returned unchanged.
            Debug.LogError("Can't find floor pos for " + name + ": pos " + startPos + ", dir " + start_dir);
        }
        return startPos;
    }
}
