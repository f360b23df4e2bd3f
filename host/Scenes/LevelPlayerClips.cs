using UnityEngine;

namespace Host
{
    /// <summary>
    /// The parts of the player's animator controller that the game's code rests on; the Animator stand-in runs no clips, so
    /// this plays them: the death clips (entered while the animator's IsDead or IsDeadByFall is set), whose animation event
    /// PlayerDeathRespawn fires as the clip ends; and the walk and run clips' FootstepLeft and FootstepRight curves, which
    /// cross zero as a foot touches the ground (the left one upward, the right one downward), one step a foot each cycle,
    /// while IsMoving is set and faster with Speed and RunSprintParameter.
    /// </summary>
    internal sealed class LevelPlayerClips : MonoBehaviour
    {
        /// <summary>The death clip's length in seconds.</summary>
        public float length = 1.5f;
        /// <summary>Walk cycles a second at full input.</summary>
        public float cyclesPerSecond = 1.5f;

        private Animator animator;
        private float time;
        private float phase;

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private void Update()
        {
            phase = animator.GetBool("IsMoving")
                ? phase + Time.deltaTime * cyclesPerSecond * (animator.GetFloat("Speed") + animator.GetFloat("RunSprintParameter"))
                : 0f;
            float curve = Mathf.Sin(phase * 2f * Mathf.PI);
            animator.SetFloat("FootstepLeft", curve);
            animator.SetFloat("FootstepRight", curve);

            if (!animator.GetBool("IsDead") && !animator.GetBool("IsDeadByFall"))
            {
                time = 0f;
                return;
            }
            time += Time.deltaTime;
            if (time >= length)
            {
                time = 0f;
                SendMessage("PlayerDeathRespawn");
            }
        }
    }
}
