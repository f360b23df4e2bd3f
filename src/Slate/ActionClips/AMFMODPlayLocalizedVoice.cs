/*
 * Plays a localized voice line from FMOD as a timeline clip and keeps it in step with language
 * changes. The events manager maps the chosen voice enum to an event string, and the localization
 * manager then swaps that string for the current language's event. Validation and root enabling
 * both refresh this, and the clip subscribes to the localization manager's voice-update event.
 * While the clip is playing, a language change restarts the line in the new language at the same
 * timeline position and paused state, then relinks the optional voice visuals controller. Volume
 * and subtitles are driven on each update from the eased clip weight.
 */
using UnityEngine;

namespace Slate.ActionClips
{
    [Name("AM FMOD Localized Voice Clip")]
    [Description("[WIP] Play localized voice from FMOD.")]
    [Category("VELDETRA FMOD Audio")]
    [Attachable(typeof(ActorAudioTrack), typeof(DirectorAudioTrack))]
    public class AMFMODPlayLocalizedVoice : ActionClip, ISubClipContainable
    {
        /// <summary>
        /// Blends default to zero, so the voice starts and ends at full weight unless they are
        /// changed in the editor.
        /// </summary>
        [SerializeField, HideInInspector]
        private float _blendIn = 0f;
        [SerializeField, HideInInspector]
        private float _blendOut = 0f;

        [Required] public FMODEventsManager.VoiceEvent voiceEvent;
        [FMODUnity.AMEventRef] public string audioEvent;

        private FMOD.Studio.EventInstance audioEventInstance;
        private bool clipIsPlaying;

        public float clipOffset = 0;

        [Multiline(5)]
        public string subtitlesText;
        /// <summary>
        /// When this is set and a controller is assigned, the controller is linked to each instance
        /// this clip starts, including the restarted one after a language change.
        /// </summary>
        public bool applyVoiceVisuals = false;
        public VoiceVisualsController voiceVisualsController;

        [SerializeField, HideInInspector]
        private float _length = 1f;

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
            // Valid needs an enum value above zero and a non-empty resolved event string.
            get { return !voiceEvent.Equals(null) && (int)voiceEvent > 0 && !string.IsNullOrEmpty(audioEvent); }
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

        protected override void OnAfterValidate()
        {
            // Removing the handler before adding it keeps a single subscription however many times
            // validation runs.
            LocalizationManager.UpdateLocalizedVoices -= OnUpdateLocalizedVoices;
            LocalizationManager.UpdateLocalizedVoices += OnUpdateLocalizedVoices;

            UpdateLocalizedVoiceEvent();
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
                clipIsPlaying = true;

                // The manager writes the new instance into audioEventInstance through ref, and the
                // visuals controller below is linked to that same handle.
                man.fmodEventsManager.PlayOneShotEventAndReturnInstance(audioEvent, transform.position, ref audioEventInstance, true, false);

                if (applyVoiceVisuals && voiceVisualsController != null)
                {
                    voiceVisualsController.LinkVoiceEventInstance(ref audioEventInstance);
                }
            }
        }

        protected override void OnUpdate(float time, float previousTime)
        {
            if (isValid)
            {
                // The clip weight is eased on a quadratic in-out curve, then scales track and clip
                // volume, e.g. 1.0 × 0.25 × 0.8 = 0.2.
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
                clipIsPlaying = false;

                // Stops the voice through the manager. The false argument matches the destroy
                // path, while a language switch passes true.
                man.fmodEventsManager.StopAndRemoveSFXInstance(audioEventInstance, false);
            }
        }

        protected override void OnRootEnabled()
        {
            // Refreshes the localized event whenever the root is enabled, which restarts the voice
            // if it is already playing.
            OnUpdateLocalizedVoices();
        }

        protected override void OnRootDestroyed()
        {
            base.OnRootDestroyed();

            if (Application.isPlaying)
            {
                man.fmodEventsManager.StopAndRemoveSFXInstance(audioEventInstance, false);

                // Both the stop and the unsubscribe happen only during play mode.
                LocalizationManager.UpdateLocalizedVoices -= OnUpdateLocalizedVoices;
            }
        }

        private void UpdateLocalizedVoiceEvent()
        {
            // These are Unity object checks: if either manager is missing or destroyed, audioEvent
            // keeps its previous value.
            if (man.fmodEventsManager && man.localizationManager)
            {
                string temp_audioEvent = man.fmodEventsManager.GetFMODEventStringFromEnum(voiceEvent);
                audioEvent = man.localizationManager.GetLocalizedAudioFMOD(temp_audioEvent);
            }
        }

        private void OnUpdateLocalizedVoices()
        {
            UpdateLocalizedVoiceEvent();

            if (isValid)
            {
                if (clipIsPlaying && audioEventInstance.isValid())
                {
                    //Works when transitioning WITHIN FMOD too
                    int pos;
                    // The position, in milliseconds, and the paused state are read before the old
                    // instance is stopped, so the replacement can resume where the line left off.
                    audioEventInstance.getTimelinePosition(out pos);
                    bool isPaused = false;
                    audioEventInstance.getPaused(out isPaused);

                    man.fmodEventsManager.StopAndRemoveSFXInstance(audioEventInstance, true);

                    // The restart passes the captured paused flag, so a line that was paused stays
                    // paused in the new language.
                    man.fmodEventsManager.PlayOneShotEventAndReturnInstance(audioEvent, transform.position, ref audioEventInstance, true, isPaused);

                    FMOD.Studio.EventDescription oneshotDescription;
                    audioEventInstance.getDescription(out oneshotDescription);
                    int oneshotLength;
                    oneshotDescription.getLength(out oneshotLength);

                    if (pos < 0) { pos = 0; }
                    if (pos >= oneshotLength) { pos = oneshotLength; }
                    audioEventInstance.setTimelinePosition(pos);

                    if (applyVoiceVisuals && voiceVisualsController != null)
                    {
                        // The handle has changed, so the visuals controller is relinked to the new
                        // instance.
                        voiceVisualsController.LinkVoiceEventInstance(ref audioEventInstance);
                    }
                }
            }
        }
    }
}
