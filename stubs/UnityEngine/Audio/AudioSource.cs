// Stand-in for UnityEngine.AudioSource (Unity audio: plain holder, nothing is heard).
using System;

namespace UnityEngine
{
    /// <summary>Playing lasts the clip's length in real time, as if the clip were heard; with no clip nothing plays, as in the engine.</summary>
    public sealed class AudioSource : Behaviour
    {
        private float playingUntil;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;

        public bool isPlaying => Time.unscaledTime < playingUntil;

        public void Play() => Begin(clip);

        public void PlayOneShot(AudioClip clip) => Begin(clip);

        public void PlayOneShot(AudioClip clip, float volumeScale) => Begin(clip);

        private void Begin(AudioClip played)
        {
            if (played == null || !isActiveAndEnabled) return;
            playingUntil = Math.Max(playingUntil, Time.unscaledTime + played.length);
        }

        private void OnDisable() => playingUntil = 0f;
    }
}
