// Stand-in for UnityStandardAssets.ImageEffects.SunShafts (Unity Standard Assets image effect: plain, switched on and off, draws nothing).
namespace UnityStandardAssets.ImageEffects
{
    public class SunShafts : UnityEngine.MonoBehaviour
    {
    }
}
