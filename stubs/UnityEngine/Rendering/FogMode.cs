// Stand-in for UnityEngine.FogMode (Unity engine's fog modes; here only the fog effect uses it).
namespace UnityEngine
{
    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3
    }
}
