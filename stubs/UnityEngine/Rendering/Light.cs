// Stand-in for UnityEngine.Light (Unity rendering: plain holder of its state, nothing is lit).
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }
}
