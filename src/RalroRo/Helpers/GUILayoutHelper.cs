using UnityEngine;

namespace RalroRo.Helpers
{
    public static class GUILayoutHelper
    {
        /// <summary>
        /// A labelled text field for an int; text that is not a number leaves the value as it was.
        /// </summary>
        public static int IntField(int value, string label)
        {
            GUILayout.Label(label);
            int result;
            return int.TryParse(GUILayout.TextField(value.ToString()), out result) ? result : value;
        }
    }
}
