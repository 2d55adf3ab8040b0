// Engine stand-in: the UnityEngine.Rendering enumerations the scripts name (stencil settings and the
// kind of graphics device), with the engine's values.
namespace UnityEngine.Rendering
{
    public enum CompareFunction
    {
        Equal = 3
    }

    public enum StencilOp
    {
        Keep = 0
    }

    public enum ColorWriteMask
    {
        All = 15
    }

    public enum GraphicsDeviceType
    {
        /// <summary>No graphics device: what the engine reports when it runs without graphics.</summary>
        Null = 4
    }
}
