// Stand-in for Slate's action clip that turns its actor on or off (Slate cutscene sequencer: small working replacement).
namespace Slate.ActionClips
{
    /// <summary>When the cutscene reaches the clip, activates or deactivates the clip's actor.</summary>
    public class SetActive : ActionClip
    {
        public bool active;

        protected override void OnEnter()
        {
            actor.SetActive(active);
        }
    }
}
