// Engine stand-in: UnityEngine.Cursor, the mouse pointer's visibility (there is no pointer here).
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
