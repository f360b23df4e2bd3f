using System.Collections;
using UnityEngine;

namespace Slate
{
    /// <summary>
    /// Plays a cutscene each time this object is enabled, optionally after a delay, and records it
    /// as seen once it finishes.
    /// </summary>
    public class PlayCutsceneOnEnable : MonoBehaviour
    {
        public Cutscene cutscene;
        public UnityEngine.Events.UnityEvent onFinish;
        public bool startWithDelay;
        public float delayTime = 1.0f;
        public bool stopPlayerOnEnable = false;

        void OnEnable()
        {
            GlobalManagers.CheckPlayerVariables(true);

            // Freezing the player happens before the null check, so it applies even when no
            // cutscene is assigned.
            if (stopPlayerOnEnable && man.playerManager)
            {
                man.playerManager.SetIsInCutscene(true, true);
            }

            if (cutscene == null)
            {
                return;
            }

            if (startWithDelay)
            {
                StartCoroutine(PlayWithDelay(delayTime));
            }
            else
            {
                cutscene.Play(() =>
                {
                    FinishedCutscene();
                    onFinish.Invoke();
                });
            }
        }

        /// <summary>
        /// Adds a PlayCutsceneOnStart component, not this class.
        /// </summary>
        public static GameObject Create()
        {
            var go = new GameObject("Cutscene Starter");
            go.AddComponent<PlayCutsceneOnStart>();
            return go;
        }

        IEnumerator PlayWithDelay(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            cutscene.Play(() =>
            {
                // If the object was deactivated during playback, the cutscene is not marked as
                // seen and onFinish is not raised.
                if (this.gameObject.activeInHierarchy)
                {
                    FinishedCutscene();
                    onFinish.Invoke();
                }
            });
        }

        /// <summary>
        /// The seen flag is indexed by this object's sibling position, so reordering siblings in
        /// the hierarchy points saved flags at different cutscenes.
        /// </summary>
        void FinishedCutscene()
        {
            //if you let a cutscene finish, it shouldn't play this cutscene again when loading or changing a scene
            man.gameDataManager.gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].seenCutscenes[transform.GetSiblingIndex()] = true;
            man.gameDataManager.Save(true);
        }
    }
}
