// Engine stand-in: UnityEngine.Canvas, CanvasGroup and CanvasRenderer, the engine-side parts of the
// UI. A canvas holds its render settings and scale; a group holds its alpha and flags and tells the
// UI below it when they change; a canvas renderer holds the colour, alpha and material it would draw with.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode;
        [SerializeField] Camera m_Camera;
        [SerializeField] float m_PlaneDistance = 100f;
        [SerializeField] int m_SortingOrder;
        [SerializeField] float m_ScaleFactor = 1f;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set
            {
                m_RenderMode = value;
                FitScreen();
            }
        }

        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set
            {
                m_ScaleFactor = value;
                FitScreen();
            }
        }

        /// <summary>As the engine does, a screen-space root canvas covers the screen, measured in its own scaled units.</summary>
        void FitScreen()
        {
            if (m_RenderMode == RenderMode.WorldSpace || m_ScaleFactor <= 0f) return;
            RectTransform rt = transform as RectTransform;
            if (rt == null || (rt.parent != null && rt.parent.GetComponentInParent<Canvas>() != null)) return;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height) / m_ScaleFactor;
            rt.localScale = new Vector3(m_ScaleFactor, m_ScaleFactor, m_ScaleFactor);
            rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        }

        /// <summary>The engine runs the pending layout and mesh rebuilds here: each graphic marked dirty rebuilds.</summary>
        public static void ForceUpdateCanvases()
        {
            foreach (UI.Graphic graphic in Object.FindObjectsOfType<UI.Graphic>())
                graphic.Rebuild(UI.CanvasUpdate.PreRender);
        }
    }

    public sealed class CanvasGroup : Component
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { Set(ref m_Alpha, Mathf.Clamp01(value)); } }
        public bool interactable { get { return m_Interactable; } set { Set(ref m_Interactable, value); } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { Set(ref m_IgnoreParentGroups, value); } }

        void Set<T>(ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            NotifyChanged();
        }

        /// <summary>As the engine does, the UI components on this object and below hear that a group changed.</summary>
        void NotifyChanged()
        {
            if (gameObject == null) return;
            foreach (UIBehaviour behaviour in gameObject.GetComponentsInChildren<UIBehaviour>())
                if (behaviour.isActiveAndEnabled) behaviour.CanvasGroupChanged();
        }
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        Material m_Material;
        Texture m_Texture;
        Mesh m_Mesh;

        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }

        public void SetAlpha(float alpha) { m_Color.a = alpha; }

        /// <summary>Keeps a copy of the mesh to draw.</summary>
        public void SetMesh(Mesh mesh) { m_Mesh = mesh == null ? null : (Mesh)mesh.CloneAsset(); }
        public float GetAlpha() { return m_Color.a; }

        public void SetMaterial(Material material, Texture texture)
        {
            m_Material = material;
            m_Texture = texture;
        }

        /// <summary>Drops what the renderer would draw.</summary>
        public void Clear()
        {
            m_Material = null;
            m_Texture = null;
            m_Mesh = null;
        }
    }
}
