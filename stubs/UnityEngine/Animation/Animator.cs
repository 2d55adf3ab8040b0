// Engine stand-in: UnityEngine.Animator, the state-machine animation component. The scripts only
// require it on an object; it plays nothing.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
    }
}
