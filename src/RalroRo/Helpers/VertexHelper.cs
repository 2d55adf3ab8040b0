/*
 * Copies a mesh's positions, colours, first UV set and triangle indices into lists, lets single
 * vertices be overwritten, and writes the lists back into a mesh; Dispose only empties the lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RalroRo.Helpers
{
    /// <summary>
    /// Edits a mesh that is already built: takes its vertices and triangles, lets single vertices
    /// be replaced, and puts them back into a mesh.
    /// </summary>
    public class VertexHelper : IDisposable
    {
        private List<Vector3> positions;
        private List<Color32> colors;
        private List<Vector2> uv0s;
        private List<int> indices;

        public VertexHelper(Mesh m)
        {
            positions = new List<Vector3>(m.vertices);
            Color[] meshColors = m.colors;
            Vector2[] meshUVs = m.uv;
            colors = new List<Color32>(positions.Count);
            uv0s = new List<Vector2>(positions.Count);
            for (int i = 0; i < positions.Count; i++)
            {
                // A mesh with fewer colours or UVs than vertices, or none at all, gets white and
                // (0, 0) for the missing entries, so all three lists hold one entry per vertex.
                colors.Add(i < meshColors.Length ? (Color32)meshColors[i] : (Color32)Color.white);
                uv0s.Add(i < meshUVs.Length ? meshUVs[i] : Vector2.zero);
            }
            indices = new List<int>(m.triangles);
        }

        /// <summary>
        /// i must be an existing vertex index, or the List indexer throws; the vertex's normal,
        /// tangent and other UV channels are not kept.
        /// </summary>
        public void SetUIVertex(UIVertex vertex, int i)
        {
            positions[i] = vertex.position;
            colors[i] = vertex.color;
            uv0s[i] = vertex.uv0;
        }

        public void FillMesh(Mesh mesh)
        {
            // Clearing first drops the old triangles and any other channels, so the mesh holds
            // only what these lists give.
            mesh.Clear();
            mesh.vertices = positions.ToArray();
            mesh.colors = colors.ConvertAll(c => (Color)c).ToArray();
            mesh.uv = uv0s.ToArray();
            mesh.triangles = indices.ToArray();
            mesh.RecalculateBounds();
        }

        public void Dispose()
        {
            positions.Clear();
            colors.Clear();
            uv0s.Clear();
            indices.Clear();
        }
    }
}
