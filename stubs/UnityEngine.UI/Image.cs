// Stand-in for UnityEngine.UI's Image (plain state): sprite, fill amount (kept within 0..1) and fill origin.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public int fillOrigin { get; set; }
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}
