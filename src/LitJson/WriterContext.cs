/*
 * Holds per-level JSON writer state: item count, expected value, array or object context, and
 * padding.
 */
namespace LitJson
{
    internal class WriterContext
    {
        public int Count;
        public bool ExpectingValue;
        public bool InArray;
        public bool InObject;
        public int Padding;
    }
}
