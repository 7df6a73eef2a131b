// Stand-in for UnityEngine's WaitForSecondsRealtime: waits unscaled time (the host's frames of 1/60 s, whatever the
// time scale). The wait starts when it is first polled and rearms when it ends, so a cached instance can be reused.
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        double m_Until = -1;

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.s_Unscaled + waitTime;
                if (Time.s_Unscaled + 1e-6 < m_Until) return true;
                m_Until = -1;
                return false;
            }
        }
    }
}
