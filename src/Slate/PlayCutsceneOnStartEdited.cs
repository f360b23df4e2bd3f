using System.Collections;
using UnityEngine;

namespace Slate
{
    /// <summary>
    /// Freezes the player on enable, then plays the cutscene once in Start, optionally after a
    /// delay.
    /// </summary>
    public class PlayCutsceneOnStartEdited : MonoBehaviour
    {
        public Cutscene cutscene;
        public UnityEngine.Events.UnityEvent onFinish;
        public bool startWithDelay;
        public float delayTime = 1.0f;

        void OnEnable()
        {
            // Runs on every enable, but the cutscene only plays from Start, so re-enabling freezes
            // the player without replaying anything.
            if (man.playerManager)
            {
                man.playerManager.SetIsInCutscene(true, true);
            }
        }

        void Start()
        {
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

        public static GameObject Create()
        {
            var go = new GameObject("Cutscene Starter");
            go.AddComponent<PlayCutsceneOnStart>();
            return go;
        }

        IEnumerator PlayWithDelay(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            // A component disabled during the wait skips playback entirely, so it is never marked
            // as seen.
            if (this.enabled)
            {
                cutscene.Play(() =>
                {
                    FinishedCutscene();
                    onFinish.Invoke();
                });
            }
        }

        /// <summary>
        /// The seen flag is keyed by sibling index, so the hierarchy order must stay stable between
        /// saves.
        /// </summary>
        void FinishedCutscene()
        {
            //if you let a cutscene finish, it shouldn't play this cutscene again when loading or changing a scene
            man.gameDataManager.gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].seenCutscenes[transform.GetSiblingIndex()] = true;
            man.gameDataManager.Save(true);
        }
    }
}
