using UnityEngine;

namespace Slate
{
    /// <summary>
    /// Plays a story cutscene met along a level when the player walks into this object's trigger.
    /// When it stops, GameDataManager records it as seen and turns this object off, so it plays
    /// once.
    /// </summary>
    public class PlayCutsceneOnTrigger : MonoBehaviour
    {
        public Cutscene cutscene;

        void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                man.cutsceneManager.PlayCutscene(cutscene);
            }
        }
    }
}
