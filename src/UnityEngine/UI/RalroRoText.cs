/*
 * Text component that also draws inline sprites from rich-text tags of the form <quad sprite=...
 * style=...> and, when clipPattern is set, cuts text that does not fit at a word boundary and
 * appends that pattern. OnPopulateMesh calls PostprocessText, which rewrites each tag with a size,
 * creates a Quad and a pooled child CanvasRenderer per found sprite, then applies clipping. It
 * then strips the tag characters' vertices from the generated text, recording where each quad's
 * vertices land. ModifyMesh runs afterwards on those vertices, moving each quad's four corners
 * onto its child renderer with the sprite's UVs.
 */
using System.Collections.Generic;
using UnityEngine.Rendering;
using UnityEngine.Sprites;

namespace UnityEngine.UI
{
    ///<summary>
    /// A general purpose RalroRoText component which provides a few basic text cleanup features. 
    /// This is to make it easier to work with compared to the standard Unity text which has its own set of unique issues.
    /// Additional utilities include quad support (both plain and inlined).
    ///</summary>
    public class RalroRoText : Text, IMeshModifier
    {
        /// <summary>
        /// Appended after the cut point when text overflows; an empty value turns clipping off.
        /// </summary>
        [SerializeField]
        private string clipPattern = "[...]";
        /// <summary>
        /// Child CanvasRenderers reused across rebuilds and indexed by the tag's order among
        /// matches; serialized so the children persist with the object.
        /// </summary>
        [SerializeField]
        private System.Collections.Generic.List<CanvasRenderer> quadRenderersPool = new System.Collections.Generic.List<CanvasRenderer>();
        /// <summary>
        /// Rebuilt on every PostprocessText, in the order the tags appear in the text.
        /// </summary>
        private System.Collections.Generic.List<Quad> quads = new System.Collections.Generic.List<Quad>();

        /// <summary>
        /// User-assigned quad material; QuadBaseMaterial falls back to the default UI material
        /// while it is null.
        /// </summary>
        private Material m_QuadMaterial;

        private static Material stencilTrigger;

        private Material QuadBaseMaterial
        {
            get
            {
                if (m_QuadMaterial == null)
                    return Graphic.defaultGraphicMaterial;
                return m_QuadMaterial;
            }
        }

        /// <summary>
        /// Quad material used for rendering.
        /// </summary>
        public Material QuadMaterial
        {
            // Under a mask (stencil depth above 0) with no Mask on this object, each read
            // registers a stencil material that draws only where the stencil equals (1 << depth) -
            // 1, releases the previous one and applies it to every quad renderer; e.g. depth 2
            // gives reference and read mask 3.
            get
            {
                if (m_StencilValue > 0 && GetComponent<Mask>() == null)
                {
                    var maskMaterial = StencilMaterial.Add(QuadBaseMaterial, (1 << m_StencilValue) - 1, StencilOp.Keep, CompareFunction.Equal, ColorWriteMask.All, (1 << m_StencilValue) - 1, 0);
                    StencilMaterial.Remove(m_QuadMaskMaterial);
                    m_QuadMaskMaterial = maskMaterial;

                    foreach (var quad in quads)
                    {
                        quad.Renderer.SetMaterial(m_QuadMaskMaterial, quad.Texture);
                    }
                }
                else
                {
                    m_QuadMaskMaterial = QuadBaseMaterial;
                }
                return m_QuadMaskMaterial;
            }
            set
            {
                // Marking the material dirty leads the graphic's rebuild to call
                // GetModifiedMaterial.
                if (m_QuadMaterial == value)
                    return;
                m_QuadMaterial = value;
                SetMaterialDirty();
            }
        }

        bool IsPrefab
        {
            get
            {
                // Always false, so DrawQuad never skips setup on this check.
                return false;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Invalidating forces the next OnPopulateMesh to regenerate instead of reusing cached
            // generator output.
            cachedTextGenerator.Invalidate();
        }

        /// <summary>
        /// Settings and input of the latest generation, shared by PostprocessText, DrawQuad and
        /// OnPopulateMesh.
        /// </summary>
        TextGenerationSettings currentSettings;
        string textGeneratorInput;
        /// <summary>
        /// Stripped vertex list from the latest OnPopulateMesh; ModifyMesh reads it, so it depends
        /// on OnPopulateMesh having run first.
        /// </summary>
        IList<UIVertex> uiVertices;

        /// <summary>
        /// Main method responsible re-generating the mesh for text and quads.
        /// </summary>
        protected override void OnPopulateMesh(Mesh toFill)
        {
            // When font is null the mesh keeps only this rectangle over the pixel-adjusted rect;
            // otherwise the FillMesh at the end replaces it.
            var r = GetPixelAdjustedRect();
            var v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);

            var color32 = color;
            using (var vh = new VertexHelper())
            {
                vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(0f, 0f));
                vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(0f, 1f));
                vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(1f, 1f));
                vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(1f, 0f));

                vh.AddTriangle(0, 1, 2);
                vh.AddTriangle(2, 3, 0);
                vh.FillMesh(toFill);
            }

            if (font == null)
                return;

            // We don't care if we the font Texture changes while we are doing our Update.
            // The end result of cachedTextGenerator will be valid for this instance.
            // Otherwise we can get issues like Case 619238.
            m_DisableFontTextureRebuiltCallback = true;

            Vector2 extents = rectTransform.rect.size;
            var settings = GetGenerationSettings(extents);
            // Rich text is forced on for generation even when supportRichText is off.
            settings.richText = true;
            textGeneratorInput = PostprocessText();

            // Best fit reuses the size the generator settled on during PostprocessText's Populate
            // calls.
            if (settings.resizeTextForBestFit)
                settings.fontSize = cachedTextGenerator.fontSizeUsedForBestFit;

            cachedTextGenerator.Populate(textGeneratorInput, settings);

            Rect inputRect = rectTransform.rect;
            Vector2 anchorPivot = GetTextAnchorPivot(alignment);
            Vector2 roundingOffset = Vector2.zero;
            // Snapping is measured at the corner the alignment anchors to: the right edge only for
            // right alignment, the bottom edge only for bottom alignment; pixelOffset is how far
            // that corner moves when snapped.
            roundingOffset.x = anchorPivot.x != 1 ? inputRect.xMin : inputRect.xMax;
            roundingOffset.y = anchorPivot.y != 0 ? inputRect.yMax : inputRect.yMin;
            Vector2 pixelOffset = PixelAdjustPoint(roundingOffset) - roundingOffset;

            IList<UIVertex> verts = cachedTextGenerator.verts;
            // Walks one input character per four generator vertices. Vertices of every character
            // from '<' up to but not including '>' are removed; the '>' keeps its four. Each '<',
            // while quads remain, gives the next quad the current offset, which after removal is
            // where that '>' sits. Example: for a<q>b, 'a' ends at offset 4, '<' records 4, '<'
            // and 'q' lose their vertices, so '>' occupies 4 to 7.
            bool isPrefix = false;
            int vertsOffset = 0;
            int quadIndex = 0;
            for (int i = 0; i < textGeneratorInput.Length; i++)
            {
                char c = textGeneratorInput[i];
                // True from a '<' through the character before the next '>'.
                isPrefix = (isPrefix || c == '<') && c != '>';
                if (c == '<' && quadIndex < quads.Count)
                {
                    quads[quadIndex].CharacterPosition = vertsOffset;
                    quadIndex++;
                }

                if (isPrefix)
                {
                    verts.RemoveAt(vertsOffset);
                    verts.RemoveAt(vertsOffset);
                    verts.RemoveAt(vertsOffset);
                    verts.RemoveAt(vertsOffset);
                }
                else
                {
                    vertsOffset += 4;
                }

            }

            uiVertices = verts;

            // Generator vertices are in pixels; dividing by pixelsPerUnit converts them to local
            // units.
            float unitsPerPixel = 1 / pixelsPerUnit;
            //Last 4 verts are always a new line...
            int vertexCount = verts.Count - 4;

            using (var helper = new VertexHelper())
            {
                if (pixelOffset != Vector2.zero)
                {
                    for (int i = 0; i < vertexCount; ++i)
                    {
                        // i & 3 is the corner within the current glyph; a glyph is emitted once
                        // its fourth corner arrives.
                        int tempVertsIndex = i & 3;
                        m_TempVerts[tempVertsIndex] = verts[i];
                        m_TempVerts[tempVertsIndex].position *= unitsPerPixel;
                        m_TempVerts[tempVertsIndex].position.x += pixelOffset.x;
                        m_TempVerts[tempVertsIndex].position.y += pixelOffset.y;
                        if (tempVertsIndex == 3)
                            helper.AddUIVertexQuad(m_TempVerts);
                    }
                }
                else
                {
                    for (int i = 0; i < vertexCount; ++i)
                    {
                        int tempVertsIndex = i & 3;
                        m_TempVerts[tempVertsIndex] = verts[i];
                        m_TempVerts[tempVertsIndex].position *= unitsPerPixel;
                        if (tempVertsIndex == 3)
                            helper.AddUIVertexQuad(m_TempVerts);
                    }
                }

                helper.FillMesh(toFill);
            }

            m_DisableFontTextureRebuiltCallback = false;
        }


        /// <summary>
        /// Rewrites each &lt;quad sprite=X style=Y&gt; tag to carry size=, the best-fit font size
        /// times the style's SizeScalar divided by the canvas scale factor; e.g. 30 * 1.5 / 2 =
        /// 22.5. Replace changes every identical tag at once.
        /// </summary>
        private string PreProcessTags()
        {
            string _text = text;
            var quadMatch = System.Text.RegularExpressions.Regex.Matches(text, @"<quad sprite=(.+?) style=(.+?)>");
            for (int i = 0; i < quadMatch.Count; i++)
            {
                var match = quadMatch[i];
                string spriteName = match.Groups[1].Value;
                string styleName = match.Groups[2].Value;
                SpriteQuadStyle style = LanguageManager.GetSpriteQuadStyle(styleName);
                var fontSize = cachedTextGenerator.fontSizeUsedForBestFit * style.SizeScalar;
                if (canvas)
                    fontSize /= canvas.scaleFactor;

                var quad = string.Format("<quad sprite={0} style={1} size={2}>", spriteName, styleName, fontSize);
                _text = _text.Replace(quadMatch[i].Value, quad);

            }
            return _text;
        }

        private string PostprocessText()
        {
            // Starts from the raw text on each call, so earlier rewrites and clipping never
            // accumulate.
            textGeneratorInput = text;
            currentSettings = GetGenerationSettings(rectTransform.rect.size);
            quads.Clear();

            // Drops renderers whose child objects were destroyed, then clears the rest so unused
            // quad renderers draw nothing.
            quadRenderersPool.RemoveAll(quadRenderer => quadRenderer == null);
            foreach (var quadRenderer in quadRenderersPool)
            {
                quadRenderer.Clear();
            }

            if (supportRichText)
            {
                // Populating first makes fontSizeUsedForBestFit current for PreProcessTags.
                cachedTextGenerator.Populate(textGeneratorInput, currentSettings);

                textGeneratorInput = PreProcessTags();
                // Matches only the rewritten tags; i is the match order and selects the pooled
                // renderer.
                var matches = System.Text.RegularExpressions.Regex.Matches(textGeneratorInput, @"<quad sprite=(.+?) style=(.+?) size=(.+?)>");
                for (int i = 0; i < matches.Count; i++)
                {
                    var match = matches[i];
                    DrawQuad(match.Groups[1].Value, match.Groups[2].Value, match, i);
                }
            }

            if (!string.IsNullOrEmpty(clipPattern))
            {
                cachedTextGenerator.Populate(textGeneratorInput, currentSettings);

                // Cuts when the input has more characters than the generator can show: it searches
                // backward for a space from five characters before the visible count and keeps the
                // text before it. Example: 40 visible gives index 35; a space at 30 keeps
                // characters 0 to 29 plus a space and clipPattern. If the only space found is at
                // 0, or none, the text stays as is.
                if (textGeneratorInput.Length > cachedTextGenerator.characterCountVisible)
                {
                    var index = Mathf.Max(cachedTextGenerator.characterCountVisible - 5, 0);
                    var length = textGeneratorInput.LastIndexOf(" ", index, System.StringComparison.Ordinal);
                    if (length > 0)
                    {
                        textGeneratorInput = textGeneratorInput.Substring(0, length) + " " + clipPattern;
                    }
                }
            }
            return textGeneratorInput;
        }

        /// <summary>
        /// Method responsible for drawing a quad image based on the given sprite and style.
        /// </summary>
        private void DrawQuad(string spriteName, string styleName, System.Text.RegularExpressions.Match match, int matchIndex)
        {
            Sprite sprite;
            SpriteQuadStyle style;

            sprite = LanguageManager.GetSprite(spriteName);
            style = LanguageManager.GetSpriteQuadStyle(styleName);

            if (supportRichText && !IsPrefab)
            {
                RectTransform quadChildContextTransform = null;

                // A missing sprite is logged and produces no Quad and no renderer setup.
                if (sprite == null)
                {
                    Debug.Log("Sprite Not Found " + spriteName);
                    return;
                }
                // Index of the tag's closing '>'.
                int index = match.Index + match.Value.Length - 1;
                Quad quad = new Quad(sprite, style, new IndexRange(index, index));
                quad.UsedFontSize = cachedTextGenerator.GetPreferredHeight("<quad>", currentSettings) * style.SizeScalar;
                quads.Add(quad);

                // Grows the pool with new child objects under this transform until matchIndex has
                // a renderer.
                while (matchIndex >= quadRenderersPool.Count)
                {
                    var quadRendererChild = new GameObject("<quad>", typeof(RectTransform), typeof(CanvasRenderer));
                    quadRendererChild.transform.SetParent(transform);
                    quadRenderersPool.Add(quadRendererChild.GetComponent<CanvasRenderer>());
                }
                quadChildContextTransform = quadRenderersPool[matchIndex].transform as RectTransform;

                // Stretches the child over this rect with the same pivot and an identity local
                // transform, so quad vertices in this object's local space map directly onto it.
                quadChildContextTransform.anchorMax = Vector2.one;
                quadChildContextTransform.anchorMin = Vector2.zero;
                quadChildContextTransform.sizeDelta = Vector2.zero;
                quadChildContextTransform.pivot = rectTransform.pivot;
                quadChildContextTransform.localPosition = Vector3.zero;
                quadChildContextTransform.localRotation = Quaternion.identity;
                quadChildContextTransform.localScale = Vector3.one;

                if (quad.Renderer)
                    quad.Renderer.Clear();

                quad.Renderer = quadRenderersPool[matchIndex];
                quad.Renderer.Clear();
                // The renderer draws the sprite's texture with the quad material, stencilled when
                // under a mask.
                quad.Renderer.SetMaterial(QuadMaterial, quad.Texture);
            }

        }
        public override Material GetModifiedMaterial(Material baseMaterial)
        {
            // The text's own material comes from the base Text; under a mask without a local Mask,
            // the quad renderers also get a stencil material built from QuadMaterial, replacing
            // the one held before.
            var toUse = base.GetModifiedMaterial(baseMaterial);
            if (m_StencilValue > 0 && GetComponent<Mask>() == null)
            {
                var maskMaterial = StencilMaterial.Add(QuadMaterial, (1 << m_StencilValue) - 1, StencilOp.Keep, CompareFunction.Equal, ColorWriteMask.All, (1 << m_StencilValue) - 1, 0);
                StencilMaterial.Remove(m_QuadMaskMaterial);
                m_QuadMaskMaterial = maskMaterial;

                foreach (var quad in quads)
                {
                    quad.Renderer.SetMaterial(m_QuadMaskMaterial, quad.Texture);
                }
            }
            return toUse;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Releases the held stencil material and empties quad renderers so nothing is drawn
            // while disabled.
            StencilMaterial.Remove(m_QuadMaskMaterial);
            m_QuadMaskMaterial = null;
            quads.ForEach(q => q.Clear());
        }

        /// <summary>
        /// Scratch buffer for one glyph's four corners.
        /// </summary>
        private readonly UIVertex[] m_TempVerts = new UIVertex[4];

        /// <summary>
        /// Material currently applied to quad renderers; released through StencilMaterial.Remove
        /// whenever it is replaced.
        /// </summary>
        private Material m_QuadMaskMaterial;

        /// <summary>
        /// Method responsible for generating a quad tag using the given sprite and style
        /// </summary>
        public static string GenerateQuad(string SpriteName, string Style)
        {
            // Builds a tag without size; PreProcessTags adds the size during the next rebuild.
            return string.Format("<quad sprite={0} style={1}>", SpriteName, Style);
        }

        private class Quad
        {
            /// <summary>
            /// Per-tag state: sprite, style, the pooled renderer drawing it, and the vertex offset
            /// in the stripped text mesh where its four corners lie.
            /// </summary>
            public Quad(Sprite sprite, SpriteQuadStyle style, IndexRange indexRange)
            {
                Style = style;
                Sprite = sprite;
                Vertices = new System.Collections.Generic.List<UIVertex>();
            }

            public SpriteQuadStyle Style
            {
                get;
                private set;
            }

            public Sprite Sprite
            {
                get;
                private set;
            }

            public Texture2D Texture
            {
                get
                {
                    // Null when there is no sprite.
                    if (Sprite == null)
                        return null;
                    return Sprite.texture;
                }
            }

            public float UsedFontSize
            {
                get;
                set;
            }

            public float GetVerticalOffset()
            {
                // Offset in local units, e.g. VerticalOffset 0.1, UsedFontSize 20 and SizeScalar
                // 1.5 give 3.
                return Style.VerticalOffset * UsedFontSize * Style.SizeScalar;
            }

            public CanvasRenderer Renderer
            {
                get;
                set;
            }

            public RectTransform RectTransform
            {
                get
                {
                    if (Renderer == null)
                        return null;
                    return Renderer.transform as RectTransform;
                }
            }

            public System.Collections.Generic.List<UIVertex> Vertices
            {
                get;
                private set;
            }

            public int CharacterPosition
            {
                get;
                set;
            }

            public Rect UVRect
            {
                get
                {
                    // Sprite's outer UV bounds in its texture as a Rect, or the whole texture (0,
                    // 0, 1, 1) without a sprite. Example: outer UV (0.25, 0.5, 0.75, 1) becomes x
                    // 0.25, y 0.5, width 0.5, height 0.5.
                    if (Sprite == null)
                        return new Rect(0, 0, 1, 1);
                    var uv = DataUtility.GetOuterUV(Sprite);
                    return new Rect(uv.x, uv.y, uv.z - uv.x, uv.w - uv.y);
                }
            }

            public void Clear()
            {
                if (Renderer)
                    Renderer.Clear();
            }
        }

        public void ModifyMesh(Mesh mesh)
        {
            // Runs on the text mesh built by OnPopulateMesh and moves the quads out of it.
            if (!IsActive())
                return;


            var list = new System.Collections.Generic.List<UIVertex>();

            var vertexHelper = new RalroRo.Helpers.VertexHelper(mesh);

            UIVertex vertex;
            // Inverse canvas scale factor, applied to each quad's child renderer below; 1 without
            // a canvas.
            float scale = 1;
            if (canvas)
                scale = 1 / canvas.scaleFactor;

            Vector2[] uvs = new Vector2[4];
            for (int i = 0; i < quads.Count; i++)
            {
                // Corners in the order top-left, top-right, bottom-right, bottom-left, paired with
                // the four vertices taken in order from CharacterPosition.
                Rect uvRect = quads[i].UVRect;

                //first uvCoordinate 0
                uvs[0] = new Vector2(uvRect.min.x, uvRect.max.y);
                uvs[1] = new Vector2(uvRect.max.x, uvRect.max.y);
                uvs[2] = new Vector2(uvRect.max.x, uvRect.min.y);
                uvs[3] = new Vector2(uvRect.min.x, uvRect.min.y);

                quads[i].Vertices.Clear();
                quads[i].RectTransform.localScale = new Vector3(scale, scale, 1);
                // Quads whose offset lies past the end of the stripped vertex list get no
                // vertices.
                if (quads[i].CharacterPosition + 4 > uiVertices.Count)
                    continue;
                for (int j = 0; j < 4; j++)
                {
                    // Copies each corner, lifted by the style's vertical offset and given the
                    // sprite UV, then passes a default UIVertex to SetUIVertex at the same index
                    // of the text mesh.
                    vertex = uiVertices[quads[i].CharacterPosition + j];
                    vertex.position += Vector3.up * quads[i].GetVerticalOffset();
                    vertex.uv0 = uvs[j];
                    quads[i].Vertices.Add(vertex);
                    vertexHelper.SetUIVertex(new UIVertex(), quads[i].CharacterPosition + j);
                }
            }

            for (int i = 0; i < quads.Count; i++)
            {
                int startIndex = quads[i].CharacterPosition;
                // Same bounds check as the first loop, so Vertices holds four entries below;
                // out-of-range quads are emptied instead.
                if (startIndex + 4 > uiVertices.Count)
                {
                    quads[i].Clear();
                    continue;
                }
                int endIndex = quads[i].Vertices.Count;

                var color = quads[i].Vertices[0].color;
                // Keeps the text vertex color when the style respects colorization; otherwise
                // white, carrying the text's alpha if ColorizeAlpha is set.
                color = quads[i].Style.ShouldRespectColorization ? color : (quads[i].Style.ColorizeAlpha ? ((Color32)Color.white).SetAlpha32(color.a) : (Color32)Color.white);



                // Each quad gets its own two-triangle mesh on its child renderer; the temporary
                // Mesh is destroyed right after SetMesh.
                using (var vh = new VertexHelper())
                {
                    var verts = quads[i].Vertices;
                    vh.AddVert(verts[0].position, color, verts[0].uv0);
                    vh.AddVert(verts[1].position, color, verts[1].uv0);
                    vh.AddVert(verts[2].position, color, verts[2].uv0);
                    vh.AddVert(verts[3].position, color, verts[3].uv0);
                    vh.AddTriangle(0, 1, 2);
                    vh.AddTriangle(2, 3, 0);
                    var m = new Mesh();
                    vh.FillMesh(m);
                    quads[i].Renderer.SetMesh(m);
                    DestroyImmediate(m);
                }
            }

            // Writes the text mesh back with the SetUIVertex changes for the quad corners.
            vertexHelper.FillMesh(mesh);
            vertexHelper.Dispose();
            vertexHelper = null;
        }
    }
}
