// Stand-in for UnityEngine.UI.Text (Unity UI text: plain holder; no font is rendered, so the preferred size is an estimate from the text).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private bool m_BestFit;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }

        public Font font { get => m_Font; set => m_Font = value; }

        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }

        public bool resizeTextForBestFit { get => m_BestFit; set => m_BestFit = value; }

        /// <summary>Estimated width of the longest line: half the font size per character (no font metrics here).</summary>
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_Text.Split('\n')) longest = System.Math.Max(longest, line.Length);
                return longest * m_FontSize * 0.5f;
            }
        }

        /// <summary>Estimated height: one font size per line.</summary>
        public virtual float preferredHeight => m_Text.Split('\n').Length * m_FontSize;
    }
}
