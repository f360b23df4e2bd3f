// Stand-in for UnityEngine.Audio.AudioMixerGroup (Unity audio mixer: plain, nothing is heard); the game only names the namespace.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
