// Engine stand-in: UnityEngine.TextGenerator and TextGenerationSettings, the text layout of the UI.
// There is no font rasterizer here, so glyphs follow a plain model: every character advances half
// the font size, a line is the font size times the line spacing high, and characters inside a rich
// text tag take no room. On that model the layout is real: word wrap, truncation, alignment, best
// fit, one quad (four vertices) per visible character plus the closing one the engine adds. As in
// the engine, sizes and vertices are in pixels: the settings' extents times their scale factor.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    public sealed class TextGenerator
    {
        /// <summary>A character's advance as a share of the font size.</summary>
        const float AdvanceRatio = 0.5f;

        struct Line
        {
            public int Start;
            public int Length;
            public float Width;
        }

        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        string m_LastString;
        TextGenerationSettings m_LastSettings;
        bool m_HasGenerated;
        bool m_LastResult;
        int m_CharacterCountVisible;
        int m_FontSizeUsedForBestFit;

        public IList<UIVertex> verts { get { return m_Verts; } }
        public int characterCountVisible { get { return m_CharacterCountVisible; } }
        public int fontSizeUsedForBestFit { get { return m_FontSizeUsedForBestFit; } }

        public void Invalidate() { m_HasGenerated = false; }

        /// <summary>Lays the string out; false when it does not fit the extents.</summary>
        public bool Populate(string str, TextGenerationSettings settings)
        {
            if (m_HasGenerated && str == m_LastString && SameSettings(settings, m_LastSettings)) return m_LastResult;
            m_LastString = str;
            m_LastSettings = settings;
            m_HasGenerated = true;
            m_LastResult = Generate(str ?? "", settings);
            return m_LastResult;
        }

        /// <summary>
        /// Unlike Unity, whose GetPreferredHeight populates the generator (replacing its vertices
        /// and cache) and measures the result, this one turns best fit off, multiplies the wrapped
        /// line count by the line height, and leaves the vertices and cache untouched.
        /// </summary>
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            settings.verticalOverflow = VerticalWrapMode.Overflow;
            settings.resizeTextForBestFit = false;
            settings.generationExtents *= Scale(settings);
            float size = settings.fontSize * Scale(settings);
            return Layout(str ?? "", settings, size).Count * LineHeight(settings, size);
        }

        static float Scale(TextGenerationSettings settings) { return settings.scaleFactor > 0f ? settings.scaleFactor : 1f; }

        static float LineHeight(TextGenerationSettings settings, float size) { return size * (settings.lineSpacing > 0f ? settings.lineSpacing : 1f); }

        static bool SameSettings(TextGenerationSettings a, TextGenerationSettings b)
        {
            return a.font == b.font && a.color == b.color && a.fontSize == b.fontSize && a.lineSpacing == b.lineSpacing && a.richText == b.richText
                && a.scaleFactor == b.scaleFactor && a.fontStyle == b.fontStyle && a.textAnchor == b.textAnchor && a.resizeTextForBestFit == b.resizeTextForBestFit
                && a.resizeTextMinSize == b.resizeTextMinSize && a.resizeTextMaxSize == b.resizeTextMaxSize && a.verticalOverflow == b.verticalOverflow
                && a.horizontalOverflow == b.horizontalOverflow && a.generationExtents == b.generationExtents && a.pivot == b.pivot;
        }

        /// <summary>Which characters sit inside a rich text tag (and so take no room).</summary>
        static bool[] TagMask(string str, bool richText)
        {
            var mask = new bool[str.Length];
            if (!richText) return mask;
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] != '<') continue;
                // Anything from '<' to the next '>' is taken for a tag here, whereas Unity's rich
                // text hides only the tags it supports and shows any other as plain text.
                int end = str.IndexOf('>', i + 1);
                if (end < 0) break;
                for (int j = i; j <= end; j++) mask[j] = true;
                i = end;
            }
            return mask;
        }

        /// <summary>Breaks the string into lines: at each newline, and at the last space before the width runs out when wrapping.</summary>
        static List<Line> Layout(string str, TextGenerationSettings settings, float size)
        {
            bool[] tag = TagMask(str, settings.richText);
            float advance = size * AdvanceRatio;
            bool wrap = settings.horizontalOverflow == HorizontalWrapMode.Wrap;
            float maxWidth = settings.generationExtents.x;
            var lines = new List<Line>();
            int start = 0;
            float width = 0f;
            int lastSpace = -1;
            float widthAtSpace = 0f;
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (c == '\n')
                {
                    lines.Add(new Line { Start = start, Length = i - start + 1, Width = width });
                    start = i + 1;
                    width = 0f;
                    lastSpace = -1;
                    continue;
                }
                float w = tag[i] ? 0f : advance;
                if (wrap && w > 0f && width + w > maxWidth + 0.001f && i > start)
                {
                    if (lastSpace >= start)
                    {
                        lines.Add(new Line { Start = start, Length = lastSpace - start + 1, Width = widthAtSpace });
                        width -= widthAtSpace + advance;
                        start = lastSpace + 1;
                    }
                    else
                    {
                        lines.Add(new Line { Start = start, Length = i - start, Width = width });
                        start = i;
                        width = 0f;
                    }
                    lastSpace = -1;
                }
                if (c == ' ' && !tag[i])
                {
                    lastSpace = i;
                    widthAtSpace = width;
                }
                width += w;
            }
            lines.Add(new Line { Start = start, Length = str.Length - start, Width = width });
            return lines;
        }

        static int VisibleLines(List<Line> lines, TextGenerationSettings settings, float size)
        {
            if (settings.verticalOverflow == VerticalWrapMode.Overflow) return lines.Count;
            float lineHeight = LineHeight(settings, size);
            int fit = lineHeight <= 0f ? lines.Count : Mathf.FloorToInt(settings.generationExtents.y / lineHeight + 0.001f);
            return Mathf.Clamp(fit, 0, lines.Count);
        }

        static bool Fits(string str, TextGenerationSettings settings, float size)
        {
            List<Line> lines = Layout(str, settings, size);
            if (lines.Count * LineHeight(settings, size) > settings.generationExtents.y + 0.001f) return false;
            if (settings.horizontalOverflow == HorizontalWrapMode.Wrap)
                foreach (Line line in lines)
                    if (line.Width > settings.generationExtents.x + 0.001f) return false;
            return true;
        }

        bool Generate(string str, TextGenerationSettings settings)
        {
            float scale = Scale(settings);
            settings.generationExtents *= scale;
            int fontSize = Mathf.RoundToInt(settings.fontSize * scale);
            if (settings.resizeTextForBestFit)
            {
                int min = Mathf.RoundToInt(settings.resizeTextMinSize * scale);
                int max = Mathf.RoundToInt(settings.resizeTextMaxSize * scale);
                fontSize = min;
                for (int s = max; s >= min; s--)
                {
                    if (Fits(str, settings, s))
                    {
                        fontSize = s;
                        break;
                    }
                }
            }
            m_FontSizeUsedForBestFit = fontSize;

            List<Line> lines = Layout(str, settings, fontSize);
            int visibleLines = VisibleLines(lines, settings, fontSize);
            m_CharacterCountVisible = 0;
            for (int i = 0; i < visibleLines; i++) m_CharacterCountVisible += lines[i].Length;

            bool[] tag = TagMask(str, settings.richText);
            float advance = fontSize * AdvanceRatio;
            float lineHeight = LineHeight(settings, fontSize);
            Vector2 extents = settings.generationExtents;
            float left = -settings.pivot.x * extents.x;
            float top = (1f - settings.pivot.y) * extents.y;
            int anchor = (int)settings.textAnchor;
            float alignX = (anchor % 3) * 0.5f;
            float alignY = (anchor / 3) * 0.5f;
            float blockHeight = visibleLines * lineHeight;
            float y = top - (extents.y - blockHeight) * alignY;

            m_Verts.Clear();
            Color32 color = settings.color;
            float x = left;
            for (int l = 0; l < visibleLines; l++)
            {
                Line line = lines[l];
                x = left + (extents.x - line.Width) * alignX;
                for (int i = line.Start; i < line.Start + line.Length; i++)
                {
                    char c = str[i];
                    bool blank = tag[i] || char.IsWhiteSpace(c);
                    float w = tag[i] || c == '\n' ? 0f : advance;
                    AddQuad(x, y, blank ? 0f : w, blank ? 0f : lineHeight, color);
                    x += w;
                }
                y -= lineHeight;
            }
            AddQuad(x, y + (visibleLines > 0 ? lineHeight : 0f), 0f, 0f, color);
            return m_CharacterCountVisible >= str.Length;
        }

        void AddQuad(float x, float top, float width, float height, Color32 color)
        {
            UIVertex v = UIVertex.simpleVert;
            v.color = color;
            v.position = new Vector3(x, top, 0f);
            v.uv0 = new Vector2(0f, 1f);
            m_Verts.Add(v);
            v.position = new Vector3(x + width, top, 0f);
            v.uv0 = new Vector2(1f, 1f);
            m_Verts.Add(v);
            v.position = new Vector3(x + width, top - height, 0f);
            v.uv0 = new Vector2(1f, 0f);
            m_Verts.Add(v);
            v.position = new Vector3(x, top - height, 0f);
            v.uv0 = new Vector2(0f, 0f);
            m_Verts.Add(v);
        }
    }
}
