// Stand-in for UnityEngine.UI's Text (legacy text; plain state): the string shown. A null text reads back as "".
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
