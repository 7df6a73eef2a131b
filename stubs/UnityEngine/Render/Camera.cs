// Stand-in for UnityEngine's Camera (plain, in-process): holds the lens and culling settings and
// projects world points with a pinhole model onto the Screen (1920x1080 by default).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        public bool orthographic;
        public float orthographicSize = 5f;

        float[] cullDistances = new float[32];
        float aspectSet;   // 0 = follow the screen

        static readonly List<Camera> s_Cameras = new List<Camera>();   // every camera made, pruned when destroyed

        public Camera() { s_Cameras.Add(this); }

        /// <summary>The first enabled camera of an active scene object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                s_Cameras.RemoveAll(c => c.m_Destroyed);
                foreach (Camera cam in s_Cameras)
                {
                    GameObject go = cam.m_GameObject;
                    if ((object)go != null && !go.m_IsAsset && cam.enabled && go.activeInHierarchy && go.CompareTag("MainCamera"))
                        return cam;
                }
                return null;
            }
        }

        /// <summary>Width over height; the screen's unless set.</summary>
        public float aspect
        {
            get { return aspectSet > 0f ? aspectSet : Screen.width / (float)Screen.height; }
            set { aspectSet = value; }
        }

        /// <summary>Per-layer cull distances (0 = far plane); reads and writes copy the 32 values.</summary>
        public float[] layerCullDistances
        {
            get { return (float[])cullDistances.Clone(); }
            set
            {
                if (value == null || value.Length != 32)
                    throw new ArgumentException("layerCullDistances needs exactly 32 values");
                cullDistances = (float[])value.Clone();
            }
        }

        /// <summary>Screen pixels (x right, y up from the bottom-left) and z = distance along the view
        /// direction, negative for points behind the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            float x = Vector3.Dot(d, t.right);
            float y = Vector3.Dot(d, t.up);
            float z = Vector3.Dot(d, t.forward);
            float w = Screen.width, h = Screen.height;
            float nx, ny;
            if (orthographic)
            {
                nx = x / (orthographicSize * aspect);
                ny = y / orthographicSize;
            }
            else
            {
                float tanHalf = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
                float zz = Math.Abs(z) < 1e-6f ? (z < 0f ? -1e-6f : 1e-6f) : z;
                nx = x / (zz * tanHalf * aspect);
                ny = y / (zz * tanHalf);
            }
            return new Vector3((nx + 1f) * 0.5f * w, (ny + 1f) * 0.5f * h, z);
        }
    }
}
