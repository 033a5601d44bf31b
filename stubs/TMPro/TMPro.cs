// Stand-in for TextMesh Pro (no registry serves it): texts keep their string and measure it with
// a fixed advance per visible character; nothing is drawn.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = string.Empty;

        public float fontSize = 36f;

        public Vector2 GetPreferredValues() => GetPreferredValues(text);

        /// <summary>
        /// Rich-text tags take no room: a character is half the font size wide, a line 1.2 times
        /// its height; the widest line gives the width.
        /// </summary>
        public Vector2 GetPreferredValues(string text)
        {
            string[] lines = Regex.Replace(text, "<[^>]*>", string.Empty).Split('\n');
            return new Vector2(lines.Max(l => l.Length) * fontSize * 0.5f, lines.Length * fontSize * 1.2f);
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        private string current = string.Empty;

        public string text
        {
            get { return current; }
            set { current = value ?? string.Empty; }
        }
    }
}
