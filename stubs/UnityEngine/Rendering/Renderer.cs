// Engine stand-in: UnityEngine.Renderer and the sprite and mesh renderers. A renderer holds what it
// would draw (materials, sprite, colour, sorting, property block) and draws nothing. Reading
// `material(s)` gives this renderer its own copies of the shared materials, as the engine does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] int m_SortingOrder;
        [NonSerialized] MaterialPropertyBlock m_PropertyBlock;
        /// <summary>The copies that this renderer made of its shared materials.</summary>
        [NonSerialized] List<Material> m_Instances = new List<Material>();
        /// <summary>Whether the main camera saw it at the last frame's end (see SendVisibility).</summary>
        [NonSerialized] bool m_Visible;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>
        /// The engine's visibility messages, once a frame: a renderer that comes into the camera's view
        /// sends OnBecameVisible to the scripts of its object, one that leaves it (or is disabled or
        /// deactivated) OnBecameInvisible.
        /// </summary>
        internal static void SendVisibility(GameObject[] objects, Camera camera)
        {
            foreach (GameObject go in objects)
            {
                if (go.m_Destroyed) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    var renderer = c as Renderer;
                    if (renderer == null || renderer.m_Destroyed) continue;
                    bool visible = camera != null && renderer.m_Enabled && go.activeInHierarchy && renderer.InView(camera);
                    if (visible == renderer.m_Visible) continue;
                    renderer.m_Visible = visible;
                    foreach (Component receiver in go.m_Components.ToArray())
                        if (receiver is MonoBehaviour && !receiver.m_Destroyed) Messages.Send(receiver, visible ? "OnBecameVisible" : "OnBecameInvisible", null, false);
                }
            }
        }

        bool InView(Camera camera)
        {
            Bounds box = bounds;
            Vector3 min = camera.WorldToViewportPoint(box.min), max = camera.WorldToViewportPoint(box.max);
            return max.z > 0f && max.x >= 0f && min.x <= 1f && max.y >= 0f && min.y <= 1f;
        }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>The first material, copied for this renderer on first use.</summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) return null;
                m_Materials[0] = Own(m_Materials[0]);
                return m_Materials[0];
            }
            set { sharedMaterial = value; }
        }

        /// <summary>All materials, copied for this renderer on first use.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) m_Materials[i] = Own(m_Materials[i]);
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        Material Own(Material shared)
        {
            if (shared == null || m_Instances.Contains(shared)) return shared;
            var copy = new Material(shared) { name = shared.name + " (Instance)" };
            m_Instances.Add(copy);
            return copy;
        }

        /// <summary>Fills the block with this renderer's per-renderer values (empty when it has none).</summary>
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.CopyFrom(m_PropertyBlock);
        }

        /// <summary>Keeps a copy of the block's values for this renderer; null clears them.</summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null)
            {
                m_PropertyBlock = null;
                return;
            }
            m_PropertyBlock = new MaterialPropertyBlock();
            m_PropertyBlock.CopyFrom(properties);
        }

        /// <summary>The world-space box around what the renderer draws.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local;
                Transform t = transform;
                if (!LocalBounds(out local)) return new Bounds(t.position, Vector3.zero);
                Vector3 min = local.min, max = local.max;
                var box = new Bounds(t.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    box.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                return box;
            }
        }

        /// <summary>The box around what is drawn, in the object's own space; false when nothing is.</summary>
        internal virtual bool LocalBounds(out Bounds local)
        {
            local = new Bounds();
            return false;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        /// <summary>Pixels of a sprite's texture to one world unit (the engine's default import setting).</summary>
        const float PixelsPerUnit = 100f;

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        /// <summary>The sprite's rectangle in world units, placed by its (normalized) pivot.</summary>
        internal override bool LocalBounds(out Bounds local)
        {
            local = new Bounds();
            if (m_Sprite == null) return false;
            Vector2 size = m_Sprite.rect.size / PixelsPerUnit;
            Vector2 pivot = m_Sprite.pivot;
            local = new Bounds(new Vector3(size.x * (0.5f - pivot.x), size.y * (0.5f - pivot.y), 0f), size);
            return true;
        }
    }

    public sealed class MeshRenderer : Renderer
    {
        /// <summary>The bounds of the mesh in the object's MeshFilter.</summary>
        internal override bool LocalBounds(out Bounds local)
        {
            local = new Bounds();
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null) return false;
            local = filter.sharedMesh.bounds;
            return true;
        }
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        internal override bool LocalBounds(out Bounds local)
        {
            local = new Bounds();
            if (m_Mesh == null) return false;
            local = m_Mesh.bounds;
            return true;
        }
    }
}
