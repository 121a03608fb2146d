// Stand-in for TextMesh Pro (TMPro), written for this project: the UI text component with the text, font size and
// font material the game sets, and a preferred height worked out from the lines of text (explicit line breaks and
// wrapping at the rect's width with an average glyph width of half the font size). Nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        string m_Text = "";
        Material m_FontMaterial;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public float fontSize { get; set; } = 36f;

        // The material instance of this text's font, made on first use.
        public virtual Material fontMaterial
        {
            get { if (m_FontMaterial == null) m_FontMaterial = new Material((Shader)null) { name = "Font Material (Instance)" }; return m_FontMaterial; }
            set { m_FontMaterial = value; }
        }

        public float preferredHeight
        {
            get
            {
                if (m_Text.Length == 0) return 0f;
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                float glyph = fontSize * 0.5f;
                int lines = 0;
                foreach (string line in m_Text.Split('\n'))
                    lines += width > 0f ? Math.Max(1, (int)Math.Ceiling(line.Length * glyph / width)) : 1;
                return lines * fontSize * 1.2f;
            }
        }

        public void ForceMeshUpdate() { }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
