using UnityEngine;

namespace Host
{
    /// <summary>
    /// The part of the player's animator controller that the game's code rests on: the death clips (entered while the
    /// animator's IsDead or IsDeadByFall is set), whose animation event PlayerDeathRespawn fires as the clip ends. The
    /// Animator stand-in runs no clips, so this plays that clip's time and sends its event.
    /// </summary>
    internal sealed class LevelDeathClip : MonoBehaviour
    {
        /// <summary>The death clip's length in seconds.</summary>
        public float length = 1.5f;

        private Animator animator;
        private float time;

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private void Update()
        {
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
