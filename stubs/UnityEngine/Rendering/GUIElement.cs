// Engine stand-in: UnityEngine.GUIElement, GUIText and GUITexture, the legacy screen-space text and
// image components. The scripts only require and look them up; nothing is drawn.
namespace UnityEngine
{
    public class GUIElement : Behaviour
    {
    }

    public sealed class GUIText : GUIElement
    {
    }

    public sealed class GUITexture : GUIElement
    {
    }
}
