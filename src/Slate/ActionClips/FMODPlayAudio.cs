/*
 * Plays an FMOD event chosen directly by its event path as an audio-track timeline clip, calling
 * the FMOD runtime without the project's events manager. Entering the clip creates an instance,
 * positions it, sets its pitch, starts it and releases it. Updates set its volume from the eased
 * clip weight and show fading subtitles. Exiting the clip, or destroying the root, stops it with a
 * fade-out.
 */
using UnityEngine;

namespace Slate.ActionClips
{
    [Name("FMOD Audio Clip")]
    [Description("[WIP] Play Audio from FMOD.")]
    [Category("FMOD Audio")]
    [Attachable(typeof(ActorAudioTrack), typeof(DirectorAudioTrack))]
    public class FMODPlayAudio : ActionClip, ISubClipContainable
    {
        /// <summary>
        /// This is the only requirement for validity; an empty path makes the clip show the base
        /// info and skip playback.
        /// </summary>
        [Required][FMODUnity.EventRef] public string audioEvent;

        private FMOD.Studio.EventInstance audioEventInstance;

        public float clipOffset = 0;

        [Multiline(5)]
        public string subtitlesText;

        [SerializeField, HideInInspector]
        private float _length = 1f;

        /// <summary>
        /// The 0.25 default blends give the volume and subtitle fades room at both ends of the
        /// clip.
        /// </summary>
        [SerializeField, HideInInspector]
        private float _blendIn = 0.25f;

        [SerializeField, HideInInspector]
        private float _blendOut = 0.25f;

        [AnimatableParameter(0, 1)]
        public float volume = 1;

        /// <summary>
        /// Applied once when the instance is created in Do, not on each update.
        /// </summary>
        [AnimatableParameter(0, 2)]
        public float pitch = 1;

        public Color subtitlesColor = Color.white;

        public float audioEventLength { get; set; }

        float ISubClipContainable.subClipOffset
        {
            get { return clipOffset; }
            set { clipOffset = value; }
        }

        float ISubClipContainable.subClipLength
        {
            get { return 0; }
        }

        public override float length
        {
            get { return _length; }
            set { _length = value; }
        }
        public override float blendIn
        {
            get { return _blendIn; }
            set { _blendIn = value; }
        }
        public override float blendOut
        {
            get { return _blendOut; }
            set { _blendOut = value; }
        }

        public override bool isValid
        {
            get { return !string.IsNullOrEmpty(audioEvent); }
        }

        public override string info
        {
            get { return isValid ? (string.IsNullOrEmpty(subtitlesText) ? audioEvent : string.Format("<i>'{0}'</i>", subtitlesText)) : base.info; }
        }

        private AudioTrack track
        {
            get { return (AudioTrack)parent; }
        }
        private AudioSource source
        {
            get { return track.source; }
        }

        protected override void OnEnter()
        {
            Do();
        }

        protected override void OnExit()
        {
            Undo();
        }

        private void Do()
        {
            if (isValid && Application.isPlaying)
            {
                audioEventInstance = FMODUnity.RuntimeManager.CreateInstance(audioEvent);
                // The sound is placed at the clip's transform position only when it starts and is
                // not moved afterwards.
                audioEventInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(transform.position));
                audioEventInstance.setPitch(pitch);
                audioEventInstance.start();
                // Releasing right after start lets FMOD free the instance once it stops, while the
                // handle stays usable for volume and stop calls until then.
                audioEventInstance.release();
            }
        }

        protected override void OnUpdate(float time, float previousTime)
        {
            if (isValid)
            {
                // Volume is eased weight times track volume times clip volume; e.g. weight 1 in
                // the clip body, track 0.5 and clip 0.6 give 0.3.
                var weight = Easing.Ease(EaseType.QuadraticInOut, 0f, 1f, GetClipWeight(time));
                var settings = track.sampleSettings;
                var _volume = (settings.volume * weight * volume);
                audioEventInstance.setVolume(_volume); //Update weight

                if (!string.IsNullOrEmpty(subtitlesText))
                {
                    Color _subtitlesColor = subtitlesColor;
                    _subtitlesColor.a = weight;
                    DirectorGUI.UpdateSubtitles(string.Format("{0}{1}", parent is ActorAudioTrack ? actor.name + ": " : string.Empty, subtitlesText), _subtitlesColor);
                }
            }

        }

        private void Undo()
        {
            if (Application.isPlaying)
            {
                // ALLOWFADEOUT lets the event's own fade or release play out instead of cutting
                // the sound off.
                audioEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
        }

        protected override void OnRootDestroyed()
        {
            base.OnRootDestroyed();

            if (Application.isPlaying)
            {
                // The same stop runs when the root is destroyed in play mode, which covers a clip
                // that is still active at that point.
                audioEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
        }
    }
}
