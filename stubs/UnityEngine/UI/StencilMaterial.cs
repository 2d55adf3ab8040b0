// Engine stand-in: UnityEngine.UI.StencilMaterial, the shared, reference-counted copies of a material
// with stencil settings that masked graphics draw with.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.UI
{
    public static class StencilMaterial
    {
        class MatEntry
        {
            public Material baseMat;
            public Material customMat;
            public int count;
            public int stencilId;
            public StencilOp operation;
            public CompareFunction compareFunction;
            public int readMask;
            public int writeMask;
            public ColorWriteMask colorMask;
        }

        static readonly List<MatEntry> m_List = new List<MatEntry>();

        /// <summary>The base material with these stencil settings: a shared copy, counted; the base itself when no stencil is needed.</summary>
        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction, ColorWriteMask colorWriteMask, int readMask, int writeMask)
        {
            if ((stencilID <= 0 && colorWriteMask == ColorWriteMask.All) || baseMat == null) return baseMat;
            foreach (MatEntry existing in m_List)
            {
                if (existing.baseMat == baseMat && existing.stencilId == stencilID && existing.operation == operation && existing.compareFunction == compareFunction
                    && existing.readMask == readMask && existing.writeMask == writeMask && existing.colorMask == colorWriteMask)
                {
                    existing.count++;
                    return existing.customMat;
                }
            }
            var entry = new MatEntry
            {
                count = 1,
                baseMat = baseMat,
                customMat = new Material(baseMat),
                stencilId = stencilID,
                operation = operation,
                compareFunction = compareFunction,
                readMask = readMask,
                writeMask = writeMask,
                colorMask = colorWriteMask
            };
            entry.customMat.name = string.Format("Stencil Id:{0}, Op:{1}, Comp:{2}, WriteMask:{3}, ReadMask:{4}, ColorMask:{5} ({6})", stencilID, operation, compareFunction, writeMask, readMask, colorWriteMask, baseMat.name);
            entry.customMat.SetFloat("_Stencil", stencilID);
            entry.customMat.SetFloat("_StencilOp", (int)operation);
            entry.customMat.SetFloat("_StencilComp", (int)compareFunction);
            entry.customMat.SetFloat("_StencilReadMask", readMask);
            entry.customMat.SetFloat("_StencilWriteMask", writeMask);
            entry.customMat.SetFloat("_ColorMask", (int)colorWriteMask);
            m_List.Add(entry);
            return entry.customMat;
        }

        /// <summary>Releases one use of a copy made by Add; the last release destroys it.</summary>
        public static void Remove(Material customMat)
        {
            if (customMat == null) return;
            for (int i = 0; i < m_List.Count; i++)
            {
                MatEntry entry = m_List[i];
                if (entry.customMat != customMat) continue;
                if (--entry.count == 0)
                {
                    Object.DestroyImmediate(entry.customMat);
                    entry.baseMat = null;
                    m_List.RemoveAt(i);
                }
                return;
            }
        }
    }
}
