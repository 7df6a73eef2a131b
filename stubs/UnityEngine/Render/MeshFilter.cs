// Stand-in for UnityEngine's MeshFilter (plain, in-process): holds the mesh. Reading mesh gives this
// filter's own copy of the shared mesh, or a new empty mesh when none is assigned, as Unity does.
using System;

namespace UnityEngine
{
    public class MeshFilter : Component
    {
        Mesh shared;
        [NonSerialized] Mesh instance;   // the copy this filter made for itself

        public Mesh sharedMesh
        {
            get { return shared; }
            set { shared = value; }
        }

        public Mesh mesh
        {
            get
            {
                if (shared == null) { instance = new Mesh(); shared = instance; }
                else if (!ReferenceEquals(shared, instance)) { instance = shared.CloneInstance(); shared = instance; }
                return shared;
            }
            set { shared = value; }
        }
    }
}
