// Stand-in for Slate's PlayCutsceneOnStart (Slate cutscene sequencer: small working replacement).
using UnityEngine;

namespace Slate
{
    /// <summary>Plays the cutscene in Start.</summary>
    public class PlayCutsceneOnStart : MonoBehaviour
    {
        public Cutscene cutscene;

        void Start()
        {
            if (cutscene != null)
            {
                cutscene.Play();
            }
        }
    }
}
