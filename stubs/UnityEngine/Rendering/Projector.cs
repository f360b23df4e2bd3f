// Stand-in for UnityEngine.Projector (Unity rendering: plain holder, nothing is projected; the game only switches it on and off).
namespace UnityEngine
{
    public sealed class Projector : Behaviour
    {
    }
}
