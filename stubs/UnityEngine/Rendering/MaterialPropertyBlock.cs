// Engine stand-in: UnityEngine.MaterialPropertyBlock, named shader values that one renderer uses on
// top of its materials.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public void AddVector(string name, Vector4 value) { m_Values[name] = value; }
        public void AddFloat(string name, float value) { m_Values[name] = value; }

        /// <summary>Replaces this block's values with the other's (none when it is null).</summary>
        internal void CopyFrom(MaterialPropertyBlock other)
        {
            m_Values.Clear();
            if (other == null) return;
            foreach (KeyValuePair<string, object> value in other.m_Values) m_Values[value.Key] = value.Value;
        }
    }
}
