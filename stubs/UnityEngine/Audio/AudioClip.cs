// Stand-in for UnityEngine.AudioClip (Unity audio: plain holder of a clip's length, nothing is heard).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private int sampleCount;
        private int sampleRate;

        private AudioClip() { }

        /// <summary>Length in seconds: samples over frequency.</summary>
        public float length => sampleRate > 0 ? (float)sampleCount / sampleRate : 0f;

        /// <summary>The engine's way to make a clip from code (no asset files here); the stand-in keeps only its length.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, sampleCount = lengthSamples, sampleRate = frequency };
    }
}
