using System;

namespace RalroRo.Extensions {
    /// <summary>
    /// Type checks for the clone helpers.
    /// </summary>
    public static class ReflectionExtension {
        /// <summary>
        /// True for value types and for string: both are copied whole by copying the value, so a
        /// clone needs no IClone&lt;T&gt; for them.
        /// </summary>
        public static bool IsValueType(Type type) {
            return type.IsValueType || type == typeof(string);
        }
    }
}
