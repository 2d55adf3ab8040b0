// Engine stand-in: UnityEngine.UI.Graphic and MaskableGraphic, the drawable UI components. They hold
// their colour and material on a RectTransform. Nothing is drawn: a change marks the graphic dirty,
// and a rebuild (Canvas.ForceUpdateCanvases) redoes the geometry and hands the material to the renderer.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [System.NonSerialized] CanvasRenderer m_CanvasRender;
        [System.NonSerialized] bool m_VertsDirty;
        [System.NonSerialized] bool m_MaterialDirty;
        [System.NonSerialized] Coroutine m_AlphaTween;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
                return s_DefaultUI;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>The nearest canvas up the hierarchy.</summary>
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRender == null) m_CanvasRender = GetComponent<CanvasRenderer>();
                return m_CanvasRender;
            }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set
            {
                if (m_Material == value) return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual Texture mainTexture { get { return null; } }

        public virtual void SetAllDirty()
        {
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetVerticesDirty() { m_VertsDirty = true; }
        public virtual void SetMaterialDirty() { m_MaterialDirty = true; }

        /// <summary>Before rendering, a graphic marked dirty rebuilds its geometry and hands its material to its renderer.</summary>
        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender) return;
            if (m_VertsDirty)
            {
                UpdateGeometry();
                m_VertsDirty = false;
            }
            if (m_MaterialDirty)
            {
                UpdateMaterial();
                m_MaterialDirty = false;
            }
        }

        [System.NonSerialized] static Mesh s_WorkerMesh;

        protected static Mesh workerMesh
        {
            get { return s_WorkerMesh ?? (s_WorkerMesh = new Mesh { name = "Shared UI Mesh" }); }
        }

        /// <summary>Builds the mesh, lets the mesh modifiers on the object change it and hands it to the renderer.</summary>
        protected virtual void UpdateGeometry()
        {
            Mesh mesh = workerMesh;
            OnPopulateMesh(mesh);
            foreach (IMeshModifier modifier in GetComponents<IMeshModifier>()) modifier.ModifyMesh(mesh);
            if (canvasRenderer != null) canvasRenderer.SetMesh(mesh);
        }

        /// <summary>Fills the mesh with the graphic's rectangle in its colour.</summary>
        protected virtual void OnPopulateMesh(Mesh m)
        {
            Rect r = GetPixelAdjustedRect();
            Color32 c = color;
            using (var vh = new VertexHelper())
            {
                vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
                vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
                vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
                vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
                vh.AddTriangle(0, 1, 2);
                vh.AddTriangle(2, 3, 0);
                vh.FillMesh(m);
            }
        }

        void UpdateMaterial()
        {
            Material m = material;
            MaskableGraphic maskable = this as MaskableGraphic;
            if (maskable != null) m = maskable.GetModifiedMaterial(m);
            if (canvasRenderer != null) canvasRenderer.SetMaterial(m, mainTexture);
        }

        /// <summary>The rectangle snapped to pixels; with no pixel-perfect canvas here it is the rectangle itself.</summary>
        public Rect GetPixelAdjustedRect() { return rectTransform.rect; }

        public Vector2 PixelAdjustPoint(Vector2 point) { return point; }

        /// <summary>Fades the renderer's alpha to the target over the duration; at once when the object is inactive.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CanvasRenderer renderer = canvasRenderer;
            if (renderer == null) return;
            if (m_AlphaTween != null) StopCoroutine(m_AlphaTween);
            m_AlphaTween = null;
            float start = renderer.GetAlpha();
            if (start == alpha) return;
            if (!gameObject.activeInHierarchy || duration <= 0f)
            {
                renderer.SetAlpha(alpha);
                return;
            }
            m_AlphaTween = StartCoroutine(FadeAlpha(renderer, start, alpha, duration, ignoreTimeScale));
        }

        IEnumerator FadeAlpha(CanvasRenderer renderer, float start, float target, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                renderer.SetAlpha(Mathf.Lerp(start, target, Mathf.Clamp01(elapsed / duration)));
                yield return null;
            }
            renderer.SetAlpha(target);
            m_AlphaTween = null;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [System.NonSerialized] protected int m_StencilValue;

        /// <summary>The material drawn with; with no mask above, the base material itself.</summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }
    }
}
