// Stand-in for UnityEngine's Gizmos (plain, in-process): editor drawing; the calls draw nothing.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawSphere(Vector3 center, float radius) { }

        public static void DrawCube(Vector3 center, Vector3 size) { }

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
