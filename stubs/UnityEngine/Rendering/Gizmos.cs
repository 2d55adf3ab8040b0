// Engine stand-in: UnityEngine.Gizmos, the editor's scene-view drawing. There is no scene view here:
// the colour is held and the shapes are drawn nowhere.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
