// Stand-in for UnityEngine's ResourceRequest: Resources.LoadAsync's request; the asset is loaded when it completes
// (next frame), or at once if asset is read before, as Unity stalls for it.
using System;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        readonly string m_Path;
        readonly Type m_Type;
        Object m_Asset;
        bool m_Loaded;

        internal ResourceRequest(string path, Type type)
        {
            m_Path = path;
            m_Type = type;
            CompleteNextFrame();
        }

        public Object asset
        {
            get
            {
                if (!m_Loaded) { m_Loaded = true; m_Asset = Resources.Load(m_Path, m_Type); }
                return m_Asset;
            }
        }

        internal override void OnComplete() { Object a = asset; }
    }
}
