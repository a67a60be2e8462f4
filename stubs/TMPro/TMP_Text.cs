// Stand-in for TMPro.TMP_Text (TextMeshPro): the text and its formatting values; text info (characters, lines) and preferred sizes are estimated from the parsed text (nothing is rendered).
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private static readonly Regex s_Tags = new Regex("<[^<>]*>");
        private static readonly Regex s_SetTextArgs = new Regex(@"\{(\d+)(?::(\d+))?\}");
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36;
        [SerializeField] protected float m_fontSizeMin = 18;
        [SerializeField] protected float m_fontSizeMax = 72;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected bool m_enableWordWrapping = true;
        [SerializeField] protected TextOverflowModes m_overflowMode = TextOverflowModes.Overflow;
        [SerializeField] protected float m_characterSpacing, m_wordSpacing, m_lineSpacing, m_paragraphSpacing;
        [SerializeField] protected Vector4 m_margin;
        [SerializeField] protected int m_maxVisibleCharacters = 99999, m_maxVisibleWords = 99999, m_maxVisibleLines = 99999, m_firstVisibleCharacter;
        [SerializeField] protected TMP_SpriteAsset m_spriteAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [NonSerialized] protected TMP_TextInfo m_textInfo;

        public event Action<TMP_TextInfo> OnPreRenderText;

        public virtual string text
        {
            get => m_text;
            set { if (m_text == value) return; m_text = value ?? string.Empty; SetVerticesDirty(); SetLayoutDirty(); }
        }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
        public virtual Material fontSharedMaterial { get => m_sharedMaterial; set => m_sharedMaterial = value; }
        /// <summary>
        /// This returns the shared material, whereas TextMeshPro's fontMaterial gives this object
        /// its own material instance.
        /// </summary>
        public virtual Material fontMaterial { get => m_sharedMaterial; set => m_sharedMaterial = value; }
        public TMP_SpriteAsset spriteAsset { get => m_spriteAsset; set => m_spriteAsset = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public float fontSizeMin { get => m_fontSizeMin; set => m_fontSizeMin = value; }
        public float fontSizeMax { get => m_fontSizeMax; set => m_fontSizeMax = value; }
        /// <summary>
        /// This flag is only stored; fontSize is never adjusted between fontSizeMin and
        /// fontSizeMax, as TextMeshPro's auto-sizing does.
        /// </summary>
        public bool enableAutoSizing { get => m_enableAutoSizing; set => m_enableAutoSizing = value; }
        public FontStyles fontStyle { get => m_fontStyle; set => m_fontStyle = value; }
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }
        public HorizontalAlignmentOptions horizontalAlignment
        {
            get => (HorizontalAlignmentOptions)((int)m_textAlignment & 0xFF);
            set => m_textAlignment = (TextAlignmentOptions)(((int)m_textAlignment & 0xFF00) | (int)value);
        }
        public VerticalAlignmentOptions verticalAlignment
        {
            get => (VerticalAlignmentOptions)((int)m_textAlignment & 0xFF00);
            set => m_textAlignment = (TextAlignmentOptions)(((int)m_textAlignment & 0xFF) | (int)value);
        }
        public bool richText { get => m_isRichText; set => m_isRichText = value; }
        public bool enableWordWrapping { get => m_enableWordWrapping; set => m_enableWordWrapping = value; }
        public TextOverflowModes overflowMode { get => m_overflowMode; set => m_overflowMode = value; }
        public float characterSpacing { get => m_characterSpacing; set => m_characterSpacing = value; }
        public float characterWidthAdjustment { get; set; }
        public float wordSpacing { get => m_wordSpacing; set => m_wordSpacing = value; }
        public float lineSpacing { get => m_lineSpacing; set => m_lineSpacing = value; }
        public float paragraphSpacing { get => m_paragraphSpacing; set => m_paragraphSpacing = value; }
        public Vector4 margin { get => m_margin; set => m_margin = value; }
        public int maxVisibleCharacters { get => m_maxVisibleCharacters; set => m_maxVisibleCharacters = value; }
        public int maxVisibleWords { get => m_maxVisibleWords; set => m_maxVisibleWords = value; }
        public int maxVisibleLines { get => m_maxVisibleLines; set => m_maxVisibleLines = value; }
        public int firstVisibleCharacter { get => m_firstVisibleCharacter; set => m_firstVisibleCharacter = value; }
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
        /// <summary>
        /// This is always false here; TextMeshPro reports whether the laid-out text overflows its
        /// rectangle.
        /// </summary>
        public bool isTextOverflowing => false;
        public bool havePropertiesChanged { get; set; }
        public TMP_TextInfo textInfo => m_textInfo ??= new TMP_TextInfo();
        public float preferredWidth => GetPreferredValues().x;
        public float preferredHeight => GetPreferredValues().y;
        public float renderedWidth => preferredWidth;
        public float renderedHeight => preferredHeight;
        public Bounds bounds => new Bounds(Vector3.zero, GetPreferredValues());
        public Bounds textBounds => bounds;

        public string GetParsedText() => m_isRichText ? s_Tags.Replace(m_text ?? string.Empty, string.Empty) : m_text ?? string.Empty;

        public Vector2 GetPreferredValues() => GetPreferredValues(m_text);
        /// <summary>
        /// Width and height are ignored, so no wrapping is measured, unlike TextMeshPro, which lays
        /// the text out within them.
        /// </summary>
        public Vector2 GetPreferredValues(float width, float height) => GetPreferredValues(m_text);
        public Vector2 GetPreferredValues(string text, float width, float height) => GetPreferredValues(text);

        /// <summary>
        /// Sizes are estimated here rather than measured from glyphs as in TextMeshPro. Width is
        /// half the font size per character of the longest line, plus margins. Height is 1.2 font
        /// sizes plus line spacing in hundredths per line, plus margins. For example, "Hello" at
        /// size 36 with no spacing gives 90 by 43.2.
        /// </summary>
        public Vector2 GetPreferredValues(string text)
        {
            var lines = (m_isRichText ? s_Tags.Replace(text ?? string.Empty, string.Empty) : text ?? string.Empty).Split('\n');
            var longest = 0;
            foreach (var l in lines) longest = Math.Max(longest, l.Length);
            return new Vector2(longest * m_fontSize * 0.5f + m_margin.x + m_margin.z, lines.Length * m_fontSize * (1.2f + m_lineSpacing * 0.01f) + m_margin.y + m_margin.w);
        }

        /// <summary>
        /// Only the counts are filled, with lines taken from newlines alone, and per-character info
        /// stays empty. TextMeshPro lays out the text, wrapping included, and fills that info.
        /// </summary>
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            var parsed = GetParsedText();
            var info = textInfo;
            info.characterCount = parsed.Length;
            info.lineCount = parsed.Length == 0 ? 0 : parsed.Split('\n').Length;
            info.wordCount = parsed.Split(new[] { ' ', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries).Length;
            info.pageCount = 1;
            OnPreRenderText?.Invoke(info);
        }

        public void SetText(string sourceText, bool syncTextInputBox = true) => text = sourceText;
        public void SetText(StringBuilder sourceText) => text = sourceText?.ToString();
        public void SetText(char[] sourceText) => text = sourceText == null ? string.Empty : new string(sourceText);
        public void SetText(string sourceText, float arg0) => SetText(sourceText, arg0, 0, 0);
        public void SetText(string sourceText, float arg0, float arg1) => SetText(sourceText, arg0, arg1, 0);

        public void SetText(string sourceText, float arg0, float arg1, float arg2)
        {
            var args = new[] { arg0, arg1, arg2 };
            text = s_SetTextArgs.Replace(sourceText ?? string.Empty, m =>
            {
                var i = int.Parse(m.Groups[1].Value);
                var decimals = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
                return i < args.Length ? args[i].ToString("F" + decimals, CultureInfo.InvariantCulture) : m.Value;
            });
        }
    }
}
