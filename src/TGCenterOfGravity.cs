/*
 * Sets the rigidbody's centre of mass to this marker's position, converted from world space into
 * the body's local space.
 */
using UnityEngine;

public class TGCenterOfGravity : MonoBehaviour
{
	public Transform myTransform;

    public void Initialize(Rigidbody airplaneRigidbody)
    {
        airplaneRigidbody.centerOfMass = airplaneRigidbody.transform.InverseTransformPoint(myTransform.position);
    }
}
