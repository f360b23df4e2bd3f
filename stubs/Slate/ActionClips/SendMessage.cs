// Stand-in for Slate's Send Message action clip (Slate cutscene sequencer: small working replacement).
namespace Slate.ActionClips
{
    /// <summary>When the cutscene reaches the clip, calls the named method on the scripts of the clip's actor.</summary>
    public class SendMessage : ActionClip
    {
        public string message;

        protected override void OnEnter()
        {
            actor.SendMessage(message);
        }
    }
}
