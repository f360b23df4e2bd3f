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

        /// <summary>Plays the clip as the scene loads. Off unless a scene sets it (the engine's default is on, but the
        /// game's sound sources are played by its own code).</summary>
        public bool playOnAwake { get; set; }

        public bool isPlaying => Time.unscaledTime < playingUntil;

        public void Play() => Begin(clip);

        public void PlayOneShot(AudioClip clip) => Begin(clip);

        public void PlayOneShot(AudioClip clip, float volumeScale) => Begin(clip);

        private void Begin(AudioClip played)
        {
            if (played == null || !isActiveAndEnabled) return;
            playingUntil = Math.Max(playingUntil, Time.unscaledTime + played.length);
        }

        private void Awake()
        {
            if (playOnAwake) Play();
        }

        private void OnDisable() => playingUntil = 0f;
    }
}
