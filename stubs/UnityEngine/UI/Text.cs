// Engine stand-in: UnityEngine.UI.Text, a label that holds its string, font and layout settings and
// lays the string out with the stand-in's TextGenerator when it rebuilds.
using System;

using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] bool m_BestFit;
        [SerializeField] int m_MinSize = 10;
        [SerializeField] int m_MaxSize = 40;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_RichText = true;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] float m_LineSpacing = 1f;

        [NonSerialized] TextGenerator m_TextCache;
        /// <summary>Set while the text builds its mesh, so a font texture rebuild then does not mark it dirty again.</summary>
        [NonSerialized] protected bool m_DisableFontTextureRebuiltCallback;

        public TextGenerator cachedTextGenerator
        {
            get { return m_TextCache ?? (m_TextCache = new TextGenerator()); }
        }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text)) return;
                    m_Text = "";
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    // Unity also marks the layout dirty when the string changes, but this stub
                    // marks only the vertices.
                    m_Text = value;
                    SetVerticesDirty();
                }
            }
        }

        public Font font
        {
            get { return m_Font; }
            set
            {
                if (m_Font == value) return;
                m_Font = value;
                SetAllDirty();
            }
        }

        public int fontSize { get { return m_FontSize; } set { SetProperty(ref m_FontSize, value); } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { SetProperty(ref m_BestFit, value); } }
        public TextAnchor alignment { get { return m_Alignment; } set { SetProperty(ref m_Alignment, value); } }
        public bool supportRichText { get { return m_RichText; } set { SetProperty(ref m_RichText, value); } }

        void SetProperty<T>(ref T field, T value)
        {
            if (field.Equals(value)) return;
            field = value;
            SetVerticesDirty();
        }

        /// <summary>Text pixels per UI unit: the canvas's scale.</summary>
        public float pixelsPerUnit
        {
            get
            {
                Canvas localCanvas = canvas;
                return localCanvas == null ? 1f : localCanvas.scaleFactor;
            }
        }

        /// <summary>
        /// This is always null in this stub, unlike Unity, which gives the font material's texture,
        /// or a fallback texture when there is none.
        /// </summary>
        public override Texture mainTexture { get { return null; } }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            var settings = new TextGenerationSettings();
            settings.generationExtents = extents;
            settings.fontSize = m_FontSize;
            settings.resizeTextMinSize = m_MinSize;
            settings.resizeTextMaxSize = m_MaxSize;
            settings.textAnchor = m_Alignment;
            settings.scaleFactor = pixelsPerUnit;
            settings.color = color;
            settings.font = m_Font;
            settings.pivot = rectTransform.pivot;
            settings.richText = m_RichText;
            settings.lineSpacing = m_LineSpacing;
            settings.fontStyle = m_FontStyle;
            settings.resizeTextForBestFit = m_BestFit;
            settings.horizontalOverflow = m_HorizontalOverflow;
            settings.verticalOverflow = m_VerticalOverflow;
            return settings;
        }

        public static Vector2 GetTextAnchorPivot(TextAnchor anchor)
        {
            int column = (int)anchor % 3;
            int row = (int)anchor / 3;
            return new Vector2(column * 0.5f, 1f - row * 0.5f);
        }

        /// <summary>Lays the text out in its rectangle and fills the mesh with a quad per character.</summary>
        protected override void OnPopulateMesh(Mesh toFill)
        {
            if (m_Font == null) return;
            m_DisableFontTextureRebuiltCallback = true;
            cachedTextGenerator.Populate(text, GetGenerationSettings(rectTransform.rect.size));
            using (var vh = new VertexHelper())
            {
                IList<UIVertex> verts = cachedTextGenerator.verts;
                var quad = new UIVertex[4];
                // Vertices go into the mesh in the generator's pixels as they are. Unity divides
                // them by pixelsPerUnit, so with a canvas scale other than 1 this mesh is that
                // many times larger than Unity's.
                for (int i = 0; i + 3 < verts.Count; i += 4)
                {
                    for (int j = 0; j < 4; j++) quad[j] = verts[i + j];
                    vh.AddUIVertexQuad(quad);
                }
                vh.FillMesh(toFill);
            }
            m_DisableFontTextureRebuiltCallback = false;
        }
    }
}
