// Stand-in for UnityEngine's Renderer (plain, in-process): holds enabled, the material slots and the
// sorting order, and measures world bounds from the MeshFilter's mesh (or a unit box) and the transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;

        Material[] slots = new Material[1];
        // Materials this renderer cloned for itself (Unity's per-renderer instances); not shared by copies.
        [NonSerialized] List<Material> instances = new List<Material>();

        public Material sharedMaterial
        {
            get { return slots.Length > 0 ? slots[0] : null; }
            set { if (slots.Length == 0) slots = new Material[1]; slots[0] = value; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])slots.Clone(); }
            set { slots = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>This renderer's own copy of its first material, cloned on first access as Unity does.</summary>
        public Material material
        {
            get { return slots.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < slots.Length; i++) Own(i);
                return (Material[])slots.Clone();
            }
            set { sharedMaterials = value; }
        }

        Material Own(int i)
        {
            Material m = slots[i];
            if (m == null) return null;
            if (instances == null) instances = new List<Material>();
            if (!instances.Contains(m))
            {
                m = m.CloneInstance();
                instances.Add(m);
                slots[i] = m;
            }
            return m;
        }

        /// <summary>World axis-aligned box around the mesh bounds (a unit box when there is no sized mesh).</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 c = Vector3.zero, e = new Vector3(0.5f, 0.5f, 0.5f);
                MeshFilter mf = GetComponent<MeshFilter>();
                Mesh mesh = mf != null ? mf.sharedMesh : null;
                if (mesh != null && mesh.bounds.extents != Vector3.zero)
                {
                    c = mesh.bounds.center;
                    e = mesh.bounds.extents;
                }
                Transform t = transform;
                Bounds b = new Bounds(t.TransformPoint(c - e), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
                    b.Encapsulate(t.TransformPoint(c + corner));
                }
                return b;
            }
        }
    }
}
