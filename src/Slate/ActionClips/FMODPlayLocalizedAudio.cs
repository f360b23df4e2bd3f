/*
 * Plays an FMOD event by path and swaps it for a localized event from the localization manager. If
 * the sound is playing, it restarts in the new language without losing its relative progress.
 * Validation rewrites the event path through the localization manager and subscribes to its
 * voice-update event, and enabling the root triggers the same refresh. Playback calls the FMOD
 * runtime directly: entering the clip creates and starts a released instance, and updates set
 * volume and subtitles from the eased weight. Exiting the clip, or destroying the root, stops it
 * with a fade-out.
 */
using UnityEngine;

namespace Slate.ActionClips
{
    [Name("FMOD Localized Audio Clip")]
    [Description("[WIP] Play localized audio from FMOD.")]
    [Category("FMOD Audio")]
    [Attachable(typeof(ActorAudioTrack), typeof(DirectorAudioTrack))]
    public class FMODPlayLocalizedAudio : ActionClip, ISubClipContainable
    {
        [Required][FMODUnity.EventRef] public string audioEvent;

        private FMOD.Studio.EventInstance audioEventInstance;
        /// <summary>
        /// Set on enter and cleared on exit; a language change restarts audio only while this is
        /// true.
        /// </summary>
        private bool clipIsPlaying;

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

        protected override void OnAfterValidate()
        {
            // Unsubscribing first keeps a single handler no matter how often validation runs.
            LocalizationManager.UpdateLocalizedVoices -= OnLanguageChanged;
            LocalizationManager.UpdateLocalizedVoices += OnLanguageChanged;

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

                audioEventInstance = FMODUnity.RuntimeManager.CreateInstance(audioEvent);
                audioEventInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(transform.position));
                audioEventInstance.setPitch(pitch);
                audioEventInstance.start();
                // Released at once so FMOD frees the instance after it stops; the handle stays
                // usable until then.
                audioEventInstance.release();
            }
        }

        protected override void OnUpdate(float time, float previousTime)
        {
            if (isValid)
            {
                var weight = Easing.Ease(EaseType.QuadraticInOut, 0f, 1f, GetClipWeight(time));
                var settings = track.sampleSettings;
                // Volume is track volume times eased weight times clip volume, e.g. 1 × 0.5 × 0.5
                // = 0.25.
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

                // Fades out rather than cutting off when the clip ends.
                audioEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
        }

        protected override void OnRootEnabled()
        {
            // Enabling the root re-runs the language refresh, which also restarts the audio if the
            // clip is playing.
            OnLanguageChanged();
        }

        protected override void OnRootDestroyed()
        {
            base.OnRootDestroyed();

            if (Application.isPlaying)
            {
                audioEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

                // Both the stop and the unsubscribe happen only in play mode.
                LocalizationManager.UpdateLocalizedVoices -= OnLanguageChanged;
            }
        }

        private void UpdateLocalizedVoiceEvent()
        {
            // Replaces the stored event path with whatever the localization manager returns for
            // it.
            audioEvent = man.localizationManager.GetLocalizedAudioFMOD(audioEvent);
        }

        private void OnLanguageChanged()
        {
            UpdateLocalizedVoiceEvent();

            if (isValid)
            {
                if (clipIsPlaying && audioEventInstance.isValid())
                {
                    //Works when transitioning WITHIN FMOD too
                    int pos;
                    audioEventInstance.getTimelinePosition(out pos);

                    FMOD.Studio.EventDescription oneshotDescription;
                    audioEventInstance.getDescription(out oneshotDescription);
                    int oneshotLength;
                    oneshotDescription.getLength(out oneshotLength);

                    // Progress is kept as a fraction rather than in milliseconds because the
                    // localized event may be longer or shorter; a zero-length event maps to the
                    // start.
                    float oneshotPositionProportion = oneshotLength == 0 ? 0 : (float)pos / (float)oneshotLength;

                    // IMMEDIATE stops the old language version at once so the two versions do not
                    // overlap.
                    audioEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

                    audioEventInstance = FMODUnity.RuntimeManager.CreateInstance(audioEvent);
                    audioEventInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(transform.position));
                    audioEventInstance.setPitch(pitch);

                    audioEventInstance.getDescription(out oneshotDescription);
                    oneshotDescription.getLength(out oneshotLength);

                    // The fraction is scaled to the new length. For example, 1500 ms of 6000 is
                    // 0.25, so a new 8000 ms event resumes at 2000 ms.
                    pos = (int)(oneshotPositionProportion * oneshotLength);
                    // Seeking happens before start so that playback begins at the carried-over
                    // point.
                    audioEventInstance.setTimelinePosition(pos);

                    audioEventInstance.start();
                    audioEventInstance.release();
                }
            }
        }
    }
}
