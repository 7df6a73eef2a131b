using UnityEngine;

namespace Cinemachine.Utility
{
    /// <summary>
    /// Quaternion extensions.  Among other things, it adds alternative
    /// Normalized and Slerp implementations that avoid lossy conversions in some
    /// situations.
    /// </summary>
    public static class UnityQuaternionExtensions
    {
        /// <summary>Spherical interpolation between 2 orientations,
        /// with interpolation done through a reference UP vector</summary>
        public static Quaternion SlerpWithReferenceUp(
            Quaternion qA, Quaternion qB, float t, Vector3 up)
        {
            // Project the quaternions onto the reference plane
            var fwdA = (qA * Vector3.forward).ProjectOntoPlane(up);
            // If either forward lies along up, its projection is near zero and no heading frame
            // can be built, so plain Slerp is used instead.
            var fwdB = (qB * Vector3.forward).ProjectOntoPlane(up);
            if (fwdA.AlmostZero() || fwdB.AlmostZero())
                return Quaternion.Slerp(qA, qB, t); // forward is parallel to up
            // q0 shares qA's heading on the reference plane, so a and b are measured in a frame
            // whose forward axis is level.
            var q0 = Quaternion.LookRotation(fwdA, up);

            // Work in local space wrt to reference orientation
            var a = Quaternion.Inverse(q0) * qA;
            var b = Quaternion.Inverse(q0) * qB;

            // Perform the angular interpolation
            var euler0 = a.eulerAngles;
            // Each Euler component is lerped along the shortest arc, so going from 350 to 10
            // degrees passes through 0 rather than 180.
            var euler = b.eulerAngles;
            var q1 = Quaternion.Euler(
                Mathf.LerpAngle(euler0.x, euler.x, t),
                Mathf.LerpAngle(euler0.y, euler.y, t),
                Mathf.LerpAngle(euler0.z, euler.z, t));

            // Transform back out to world space
            return q0 * q1;
        }

        /// <summary>
        /// Create a quaternion with a normalized value.  Unity's built-in
        /// Normalized property produces numerically unstable results for almost-identity
        /// quaternions, and this corrects that.
        /// </summary>
        public static Quaternion Normalized(this Quaternion q)
        {
            // All four components are scaled together as a plain 4-vector, so their ratios are
            // kept.
            Vector4 v = new Vector4(q.x, q.y, q.z, q.w).normalized;
            return new Quaternion(v.x, v.y, v.z, v.w);
        }

        /// <summary>
        /// Get a rotation vector that describes how to rotate an orientation to look
        /// at a target with a given rotation up vector. The magnitude of the vector
        /// will be the roll.  The XY component will describe the X/Y angles in the
        /// coordinates local to the original orientation.
        /// This means that if we apply the resulting rotation, it will result in "orientation"
        /// looking in the direction of the specified target, with up described by "worldUp".
        /// </summary>
        /// <param name="orient">The original orientation</param>
        /// <param name="lookAtDir">The target that we want to be looking at</param>
        /// <param name="worldUp">The world up to use for stabilization</param>
        /// <returns>Rotation that would rotate "orientation" so it looks at lookAtDir</returns>
        public static Vector2 GetCameraRotationToTarget(
            this Quaternion orient, Vector3 lookAtDir, Vector3 worldUp)
        {
            // A zero direction has no heading or pitch to measure.
            if (lookAtDir.AlmostZero())
                return Vector2.zero; // No direction info

            // Work in local space, to avoid problems when the camera is pitched
            // near the poles, or relative to the ground plane
            var inverseOrient = Quaternion.Inverse(orient);
            // Both vectors are moved into the orientation's local frame, so the camera's own
            // forward is Vector3.forward from here on.
            var localUp = inverseOrient * worldUp;
            lookAtDir = inverseOrient * lookAtDir;

            // Find the latitude and longitude angles that point the camera
            // at the target.  The latitude must be relative to the plane
            // formed by vecToCamera and localUp.
            var roll = 0f;
            var horizDir = lookAtDir.ProjectOntoPlane(localUp);
            if (!horizDir.AlmostZero())
            {
                // Not pointing at the north or south pole
                var cameraFwd = Vector3.forward.ProjectOntoPlane(localUp);
                // Special case when camera is pointing at a pole, or behind
                if (cameraFwd.AlmostZero())
                {
                    // When local forward is parallel to up, the heading reference falls back to
                    // down or up, depending on which pole is faced.
                    if (Vector3.Dot(Vector3.forward, localUp) > 0)
                        cameraFwd = Vector3.down.ProjectOntoPlane(localUp);
                    else
                        cameraFwd = Vector3.up.ProjectOntoPlane(localUp);
                }
                // roll is the signed heading angle around localUp, and the result returns it in y.
                roll = cameraFwd.SignedAngle(horizDir, localUp);
            }

            // Describe the camera rotation relative to the reference up
            var hRot = Quaternion.AngleAxis(roll, localUp);
            var vRot = hRot * Vector3.forward;
            // Pitch is measured about the right axis of the heading-rotated frame, so it does not
            // depend on the heading just found.
            var latitude = vRot.SignedAngle(lookAtDir, hRot * Vector3.right);
            return new Vector2(latitude, roll);
        }

        /// <summary>Apply a rotation that was generated by
        /// GetCameraRotationToTarget() to a new reference up vector.
        /// The result will be an orientation equivalent to the original
        /// orientation before the rotation was applied, but with the supplied
        /// reference up.</summary>
        /// <param name="orient">The original orientation</param>
        /// <param name="rot">The rotation to apply to worldUp</param>
        /// <param name="worldUp">The new reference up vector</param>
        /// <returns>A camera orientation looking to the same place as it did
        /// before GetCameraRotationToTarget() was called on it</returns>
        public static Quaternion ApplyCameraRotation(
            this Quaternion orient, Vector2 rot, Vector3 worldUp)
        {
            Quaternion latitudeQ = Quaternion.AngleAxis(rot.x, Vector3.right);
            // Heading is applied in world space (left) and pitch in local space (right), matching
            // how GetCameraRotationToTarget separates them.
            return Quaternion.AngleAxis(rot.y, worldUp) * orient * latitudeQ;
        }
    }
}
