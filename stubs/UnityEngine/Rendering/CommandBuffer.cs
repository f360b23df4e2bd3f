// Stand-in for UnityEngine.Rendering.CommandBuffer and RenderTargetIdentifier (Unity rendering: plain holders, nothing is drawn).
namespace UnityEngine.Rendering
{
    public class CommandBuffer
    {
    }

    public struct RenderTargetIdentifier
    {
    }
}
