/*
 * Fires an FMOD event once, at the clip's position, when the timeline enters this clip during play
 * mode. Nothing is stopped or tracked on exit, so the sound runs to its own end.
 */
using UnityEngine;

namespace Slate.ActionClips
{
    [Category("FMOD Event")]
    [Name("[WIP] FMOD One Shot Event Clip")]
    [Description("Play a One Shot FMOD Event.")]
    [Attachable(typeof(ActorActionTrack), typeof(DirectorActionTrack))]
    public class FMODPlayOneShotEvent : DirectorActionClip
    {
        [Required][FMODUnity.EventRef] public string audioEvent;

        private FMOD.Studio.EventInstance audioEventInstance;

        public override bool isValid
        {
            get { return !string.IsNullOrEmpty(audioEvent); }
        }

        public override string info
        {
            // Shows the event path, or a prompt when none is set.
            get { return isValid ? audioEvent : "No valid FMOD Event selected."; }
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
                // PlayOneShot creates, starts and releases its own instance, so no handle is kept
                // here.
                FMODUnity.RuntimeManager.PlayOneShot(audioEvent, transform.position);
            }
        }

        private void Undo()
        {
        }
    }
}
