// Stand-in for TMPro's TextMeshProUGUI (plain state): text, font size and the text's bounds, measured plainly:
// each character is fontSize/2 wide, each line fontSize*1.2 high, lines wrap at the rect's width.
using System;
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        string m_Text = "";

        public float fontSize { get; set; } = 36f;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public void SetText(string sourceText) { text = sourceText; }

        public Bounds textBounds
        {
            get
            {
                if (m_Text.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                float charWidth = fontSize * 0.5f, lineHeight = fontSize * 1.2f;
                RectTransform rt = rectTransform;
                float width = rt != null ? rt.rect.width : 0f;
                int perLine = width >= charWidth ? (int)(width / charWidth) : int.MaxValue;
                int lines = 0, longest = 0;
                foreach (string line in m_Text.Split('\n'))
                {
                    lines += line.Length == 0 ? 1 : (line.Length - 1) / perLine + 1;
                    longest = Math.Max(longest, Math.Min(line.Length, perLine));
                }
                return new Bounds(Vector3.zero, new Vector3(longest * charWidth, lines * lineHeight, 0f));
            }
        }
    }
}
