/*
 * Plays the given source's own clip once as a one-shot on it.
 */
using UnityEngine;

public class ButtonSoundManager : MonoBehaviour
{
    public void soundPlay(AudioSource buttonSound)
    {
        buttonSound.PlayOneShot(buttonSound.clip);

    }
}
