// Stand-in for UnityEngine's TextAsset: a text file of the game's data (the host makes it with its text; one that
// Resources.Load makes is blank).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        string m_Text = "";

        public TextAsset() { }
        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text { get { return m_Text; } }
    }
}
