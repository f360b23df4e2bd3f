/*
 * Plays an FMOD event as a timeline clip on an audio track during play mode. The event is picked
 * through an enum, and the events manager turns that enum into an event string on validation.
 * Entering the clip asks the events manager to start the event and hand back its instance. Each
 * update sets that instance's volume from the track volume, the eased clip weight and the clip
 * volume, and shows subtitles that fade with the clip. Exiting the clip, or destroying the root,
 * asks the manager to stop and remove the instance.
 */
using UnityEngine;

namespace Slate.ActionClips
{
    [Name("AM FMOD Audio Clip")]
    [Description("[WIP] Play audio from FMOD.")]
    [Category("VELDETRA FMOD Audio")]
    [Attachable(typeof(ActorAudioTrack), typeof(DirectorAudioTrack))]
    public class AMFMODPlayAudio : ActionClip, ISubClipContainable
    {
        [Required] public FMODEventsManager.SFXEvent sfxEvent;
        [FMODUnity.AMEventRef] public string audioEvent;

        private FMOD.Studio.EventInstance audioEventInstance;
        private bool clipIsPlaying;

        /// <summary>
        /// Exposed to the sub-clip interface as its offset; the sub-clip length it reports is
        /// always zero.
        /// </summary>
        public float clipOffset = 0;

        [Multiline(5)]
        public string subtitlesText;

        [SerializeField, HideInInspector]
        private float _length = 1f;

        [SerializeField, HideInInspector]
        private float _blendIn = 0.25f;

        [SerializeField, HideInInspector]
        private float _blendOut = 0.25f;

        [AnimatableParameter(0, 1)]
        public float volume = 1;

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
            // Valid needs an enum value above zero and a non-empty event string, which
            // OnAfterValidate fills in from the enum.
            get { return !sfxEvent.Equals(null) && (int)sfxEvent > 0 && !string.IsNullOrEmpty(audioEvent); }
        }

        public override string info
        {
            // Timeline label: the subtitle in italic quotes when there is one, else the event
            // string, and the base label when the clip is invalid.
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

        protected override void OnAfterValidate()
        {
            // Without an events manager, the event string stored earlier is left as it is.
            if (man.fmodEventsManager != null)
            {
                //Point this clip to the event string
                audioEvent = man.fmodEventsManager.GetFMODEventStringFromEnum(sfxEvent);
            }
        }

        private void Do()
        {
            if (isValid && Application.isPlaying)
            {
                clipIsPlaying = true;

                // The manager writes the started instance into audioEventInstance through ref, so
                // later volume updates and the stop act on this handle.
                man.fmodEventsManager.PlayOneShotEventAndReturnInstance(audioEvent, transform.position, ref audioEventInstance, true, false);
            }
        }

        protected override void OnUpdate(float time, float previousTime)
        {
            if (isValid)
            {
                // The clip weight is eased on a quadratic in-out curve. The final volume is track
                // volume times eased weight times clip volume, e.g. 0.8 × 0.5 × 1 gives 0.4.
                var weight = Easing.Ease(EaseType.QuadraticInOut, 0f, 1f, GetClipWeight(time));
                var settings = track.sampleSettings;
                var _volume = (settings.volume * weight * volume);
                audioEventInstance.setVolume(_volume); //Update weight

                if (!string.IsNullOrEmpty(subtitlesText))
                {
                    Color _subtitlesColor = subtitlesColor;
                    // Subtitle alpha follows the same eased weight so the text fades with the
                    // blend. On an actor track, the actor's name and a colon come before the text.
                    _subtitlesColor.a = weight;
                    DirectorGUI.UpdateSubtitles(string.Format("{0}{1}", parent is ActorAudioTrack ? actor.name + ": " : string.Empty, subtitlesText), _subtitlesColor);
                }
            }

        }

        private void Undo()
        {
            if (Application.isPlaying)
            {
                clipIsPlaying = false;

                man.fmodEventsManager.StopAndRemoveSFXInstance(audioEventInstance);
            }
        }

        protected override void OnRootDestroyed()
        {
            base.OnRootDestroyed();

            if (Application.isPlaying)
            {
                // Also stops and removes the instance when the root is destroyed during play,
                // which covers a clip that is still active at that point.
                man.fmodEventsManager.StopAndRemoveSFXInstance(audioEventInstance);
            }
        }
    }
}
