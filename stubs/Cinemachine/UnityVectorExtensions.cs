// Stand-in for Cinemachine 2.x's Cinemachine.Utility.UnityVectorExtensions: the Vector3 helpers src's Cinemachine
// copies call.
using UnityEngine;

namespace Cinemachine.Utility
{
    public static class UnityVectorExtensions
    {
        public const float Epsilon = 0.0001f;

        /// <summary>The vector less its component along the plane's (unit) normal.</summary>
        public static Vector3 ProjectOntoPlane(this Vector3 vector, Vector3 planeNormal)
        {
            return vector - Vector3.Dot(vector, planeNormal) * planeNormal;
        }

        public static bool AlmostZero(this Vector3 v)
        {
            return v.sqrMagnitude < Epsilon * Epsilon;
        }

        /// <summary>The angle in degrees from one vector to the other, negative when that turn is about -refNormal.</summary>
        public static float SignedAngle(this Vector3 from, Vector3 to, Vector3 refNormal)
        {
            float angle = Vector3.Angle(from, to);
            return Vector3.Dot(Vector3.Cross(from, to), refNormal) < 0f ? -angle : angle;
        }
    }
}
