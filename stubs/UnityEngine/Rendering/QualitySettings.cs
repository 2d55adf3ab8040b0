// Engine stand-in: UnityEngine.QualitySettings, the rendering quality options (held; nothing renders).
namespace UnityEngine
{
    public static class QualitySettings
    {
        /// <summary>Vertical blanks to wait per frame; 0 leaves the frame rate to Application.targetFrameRate.</summary>
        public static int vSyncCount { get; set; } = 1;
    }
}
