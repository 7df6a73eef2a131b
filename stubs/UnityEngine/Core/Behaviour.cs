// Stand-in for UnityEngine's Behaviour (plain, in-process): a component that can be enabled or disabled. On a
// MonoBehaviour, toggling enabled sends OnEnable/OnDisable (when its object is active in the hierarchy).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) EngineLoop.UpdateState(mb);
            }
        }

        /// <summary>Enabled and on an object active in the scene's hierarchy.</summary>
        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !m_Destroyed && (object)m_GameObject != null && !m_GameObject.m_IsAsset && m_GameObject.activeInHierarchy; }
        }
    }
}
