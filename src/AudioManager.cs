using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using FMOD.Studio;

/// <summary>
/// Fades the master, music, SFX, gameplay SFX, voice and cave reverb buses from their current value
/// toward a target value.
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Value indicating if the volume returns to its previous level after having changed.
    /// </summary>
    public bool LerpingMaster => lerpingMaster;

    /// <summary>
    /// The current values are what the buses hold now; the matching values below are the targets
    /// the fades move toward.
    /// </summary>
    private float currentMasterVolume = 0;
    private float currentMusicVolume = 0;
    private float currentSFXVolume = 0;
    private float currentSFXGameplayVolume = 0;
    private float currentCaveReverbValue = 0;
    private float currentVoiceValue = 0;
    private float masterVolume = 1;
    private float musicVolume = 1;
    private float sfxVolume = 1;
    private float voiceVolume = 1f;
    private float sfxGameplayVolume = 1;
    private float caveReverbValue = 1f;
    private float lerpSpeed = 1;

    /// <summary>
    /// Value indicating if the volume returns to its previous level after having changed.
    /// </summary>
    private bool lerpingMaster = false;

    /// <summary>
    /// Value indicating if the music volume returns to its previous level after having changed.
    /// </summary>
    private bool lerpingMusic = false;

    /// <summary>
    /// Value indicating if the SFX volume returns to its previous level after having changed.
    /// </summary>
    private bool lerpingSFX = false;

    /// <summary>
    /// Value indicating if the SFX volume returns to its previous level after having changed.
    /// </summary>
    private bool lerpingSFXGameplay = false;

    private bool lerpingCaveReverb = false;

    private bool lerpingVoice = false;

    private FMOD.Studio.Bus masterBus;
    private FMOD.Studio.Bus musicBus;
    private FMOD.Studio.Bus sfxBus;
    private FMOD.Studio.Bus sfxCharacterBus;
    private FMOD.Studio.Bus sfxEnvironmentBus;
    private FMOD.Studio.Bus sfxGlobalBus;
    private FMOD.Studio.Bus sfxVoiceBus;
    private FMOD.Studio.Bus caveReverbBus;

    private Coroutine sfxCoroutine;
    private Coroutine sfxGameplayCoroutine;
    private Coroutine caveReverbCoroutine;

    private string masterBusString = "bus:/";
    private string musicBusString = "bus:/Music";
    private string sfxBusString = "bus:/SFX";
    private string sfxCharacterBusString = "bus:/SFX/Character";
    private string sfxEnvironmentBusString = "bus:/SFX/Environment";
    private string sfxGlobalBusString = "bus:/SFX/Global";
    private string sfxVoiceBusString = "bus:/Voice";
    private string caveReverbBusString = "bus:/SFX/Cave Reverb";

    private void Awake()
    {
        // Banks are loaded before the buses are looked up below.
        man.fmodEventsManager.LoadFMODBanksAndSamples(-1, -1);

        // lerpingVoice is not reset here and keeps its field default of false.
        lerpingCaveReverb = lerpingSFXGameplay = lerpingSFX = lerpingMusic = lerpingMaster = false;

        masterBus = FMODUnity.RuntimeManager.GetBus(masterBusString);
        musicBus = FMODUnity.RuntimeManager.GetBus(musicBusString);
        sfxBus = FMODUnity.RuntimeManager.GetBus(sfxBusString);
        sfxCharacterBus = FMODUnity.RuntimeManager.GetBus(sfxCharacterBusString);
        sfxEnvironmentBus = FMODUnity.RuntimeManager.GetBus(sfxEnvironmentBusString);
        sfxGlobalBus = FMODUnity.RuntimeManager.GetBus(sfxGlobalBusString);
        sfxVoiceBus = FMODUnity.RuntimeManager.GetBus(sfxVoiceBusString);
        caveReverbBus = FMODUnity.RuntimeManager.GetBus(caveReverbBusString);
    }

    private void Start()
    {        
        if (!lerpingMaster)
        {
            currentMasterVolume = masterVolume;
            SetMasterVolume(currentMasterVolume);
        }

        if (!lerpingMusic)
        {
            currentMusicVolume = musicVolume;
            SetMusicVolume(currentMusicVolume);
        }

        if (!lerpingSFX)
        {
            currentSFXVolume = sfxVolume;
            SetSFXVolume(currentSFXVolume);
        }

        if (!lerpingVoice)
        {
            currentVoiceVolume = voiceVolume;
            SetVoiceVolume(currentVoiceVolume);
        }

        // The gameplay value starts from the SFX target; it is only sent to its buses when a
        // gameplay fade or a gameplay set runs.
        currentSFXGameplayVolume = sfxGameplayVolume = sfxVolume;

        if (!lerpingCaveReverb)
        {
            currentCaveReverbValue = caveReverbValue;
            SetCaveReverbValue(currentCaveReverbValue);
        }
    }
    /// <summary>
    /// The master fade keeps its time and start level in static fields, so all instances share one
    /// master fade.
    /// </summary>
    private static float t = 0; //Variable containing the current time of the lerping.
    private static byte masterLerpStep = 0;
    private float masterLerpSpeed;
    private float musicLerpSpeed, musicInitialValue;
    private float t_music;
    private float t_voice;
    private float voiceLerpSpeed, voiceInitialValue, currentVoiceVolume;

    private float SFXLerpSpeed, SFXLerpInitialValue;
    private float t_lerpSFX;
    private static float initialVolume = 0;

    private void Update()
    {
        if (lerpingMaster)
        {
            // Step 0 captures the start level and resets time, then step 1 advances the fade every
            // frame until it reaches the target.
            if (masterLerpStep == 0)
                FirstLerpMasterStep();

            else if (masterLerpStep == 1)
                SecondLerpMasterStep();
        }

        if (lerpingMusic)
        {
            // At speed 1 and 60 frames a second, t passes 1 after about 60 frames, and the final
            // branch then snaps to the exact target.
            if (t_music <= 1f)
            {
                currentMusicVolume = Mathf.Lerp(musicInitialValue,
                    musicVolume,
                    t_music);
                ApplyMusicVolume();
                // Frame time is capped at Time.maximumDeltaTime so a long stall cannot jump the
                // fade; unscaled time keeps fades running while the game is paused.
                t_music += musicLerpSpeed * (Time.unscaledDeltaTime > Time.maximumDeltaTime ? Time.maximumDeltaTime : Time.unscaledDeltaTime);
            }
            else
            {
                currentMusicVolume = musicVolume;
                ApplyMusicVolume();
                lerpingMusic = false;
            }
        }

        if (lerpingSFX)
        {
            if (t_lerpSFX <= 1f)
            {
                currentSFXVolume = Mathf.Lerp(SFXLerpInitialValue,
                    sfxVolume,
                    t_lerpSFX);
                ApplySFXVolume();
                t_lerpSFX += SFXLerpSpeed * (Time.unscaledDeltaTime > Time.maximumDeltaTime ? Time.maximumDeltaTime : Time.unscaledDeltaTime);
            }
            else
            {
                currentSFXVolume = sfxVolume;
                ApplySFXVolume();
                lerpingSFX = false;
            }
        }

        if (lerpingVoice)
        {
            if (t_voice <= 1f)
            {
                currentVoiceVolume = Mathf.Lerp(voiceInitialValue,
                    voiceVolume,
                    t_voice);
                ApplyVoiceVolume();
                t_voice += voiceLerpSpeed * (Time.unscaledDeltaTime > Time.maximumDeltaTime ? Time.maximumDeltaTime : Time.unscaledDeltaTime);
            }
            else
            {
                currentVoiceVolume = voiceVolume;
                ApplyVoiceVolume();
                lerpingVoice = false;
            }
        }
    }

    //masterLerpStep 0
    private void FirstLerpMasterStep()
    {
        // A speed of zero or less falls back to lerpSpeed.
        if (masterLerpSpeed <= 0)
            masterLerpSpeed = lerpSpeed;

        initialVolume = currentMasterVolume;
        t = 0;
        masterLerpStep++;
    }

    //masterLerpStep 1
    private void SecondLerpMasterStep()
    {
        if (t <= 1)
        {
            currentMasterVolume = Mathf.Lerp(initialVolume,
                masterVolume,
                t);
            ApplyMasterVolume();
            t += masterLerpSpeed * (Time.unscaledDeltaTime > Time.maximumDeltaTime ? Time.maximumDeltaTime : Time.unscaledDeltaTime);
        }
        else
        {
            currentMasterVolume = masterVolume;
            ApplyMasterVolume();
            lerpingMaster = false;
            masterLerpStep = 0;
        }
    }

    /// <summary>
    /// Changes the master volume slowly until the new level is reached.
    /// </summary>
    /// <param name="newVolume"> New master volume. </param>
    /// <param name="speed"> Speed at which the lerping should be done. </param>
    public void ChangeMasterVolume(float newVolume, float speed = 1)
    {
        masterVolume = newVolume;
        masterLerpSpeed = speed;
        lerpingMaster = true;
    }

    /// <summary>
    /// Changes the music volume slowly until the new level is reached.
    /// </summary>
    /// <param name="newVolume"> New music volume. </param>
    /// <param name="speed"> Speed at which the lerping should be done. </param>
    public void ChangeMusicVolume(float newVolume, float speed = 1)
    {
        musicVolume = newVolume;
        lerpingMusic = true;
        // Every call restarts the fade from the current level, so a new target mid-fade continues
        // from where the volume is now.
        LerpMusicVolume(speed);
    }

    /// <summary>
    /// Changes the SFX volume slowly until the new level is reached.
    /// </summary>
    /// <param name="newVolume"> New SFX volume. </param>
    /// <param name="speed"> Speed at which the lerping should be done. </param>
    public void ChangeSFXVolume(float newVolume, float speed = 1)
    {
        sfxVolume = newVolume;

        // A running SFX coroutine is stopped before the frame-driven fade takes over.
        if (sfxCoroutine != null)
        {
            StopCoroutine(sfxCoroutine);
            sfxCoroutine = null;
            lerpingSFX = false;
        }

        LerpSFXVolume(speed);
    }

    private void LerpVoiceVolume(float speed = 1)
    {
        lerpingVoice = true;

        voiceLerpSpeed = speed;
        if (voiceLerpSpeed <= 0)
            voiceLerpSpeed = lerpSpeed;

        voiceInitialValue = currentVoiceVolume;
        t_voice = 0;
    }

    private void LerpMusicVolume(float speed = 1)
    {
        lerpingMusic = true;

        musicLerpSpeed = speed;
        if (musicLerpSpeed <= 0)
            musicLerpSpeed = lerpSpeed;

        musicInitialValue = currentMusicVolume;
        t_music = 0;
    }

    private void LerpSFXVolume(float speed = 1)
    {
        // A speed of zero or less falls back to lerpSpeed.
        if (speed <= 0)
            speed = lerpSpeed;

        SFXLerpSpeed = speed;
        SFXLerpInitialValue = currentSFXVolume;
        t_lerpSFX = 0;
        lerpingSFX = true;
    }

    /// <summary>
    /// Changes the voice volume slowly until the new level is reached.
    /// </summary>
    /// <param name="newVolume"> New voice volume. </param>
    /// <param name="speed"> Speed at which the lerping should be done. </param>
    public void ChangeVoiceVolume(float newVolume, float speed = 1)
    {
        voiceVolume = newVolume;
        if (!lerpingVoice)
        {
            lerpingVoice = true;
        }

        LerpVoiceVolume(speed);
    }

    /// <summary>
    /// Changes the player SFX volume slowly until the new level is reached.
    /// </summary>
    /// <param name="newVolume"> New player SFX volume. </param>
    /// <param name="speed"> Speed at which the lerping should be done. </param>
    public void ChangeGameplayVolume(float newVolume, float speed = 1, bool changeMusic = true)
    {
        float newTrueVolume;

        if (changeMusic)
        {
            // The requested level is scaled by the saved setting; e.g. 0.2 with a saved music
            // volume of 0.5 gives a target of 0.1.
            newTrueVolume = newVolume * man.optionsManager.GetSavedMusicVolume();

            // Music is only re-faded when the scaled target really changes, so repeated calls with
            // the same value do not restart the fade.
            if (!musicVolume.Equals(newTrueVolume))
            {
                musicVolume = newTrueVolume;
                lerpingMusic = true;
                LerpMusicVolume(speed);
            }
        }

        newTrueVolume = newVolume * man.optionsManager.GetSavedSFXVolume();

        if (!sfxGameplayVolume.Equals(newTrueVolume))
        {
            sfxGameplayVolume = newTrueVolume;
            // Only one gameplay fade runs at a time; a new target stops the old coroutine and
            // starts from the current level.
            if (sfxGameplayCoroutine != null)
            {
                StopCoroutine(sfxGameplayCoroutine);
                sfxGameplayCoroutine = null;
                lerpingSFXGameplay = false;
            }
            sfxGameplayCoroutine = StartCoroutine(LerpSFXGameplayVolume(speed));
        }
    }

    /// <summary>
    /// Changes the SFX based on different background ambiance and physical environment.
    /// </summary>
    /// <param name="newValue"> new reverb value. </param>
    public void ChangeCaveReverbValue(float newValue)
    {
        caveReverbValue = newValue;

        if (caveReverbCoroutine != null)
        {
            StopCoroutine(caveReverbCoroutine);
            caveReverbCoroutine = null;
            lerpingCaveReverb = false;
        }

        caveReverbCoroutine = StartCoroutine(LerpCaveReverbBusValue());
    }

    /// <summary>
    /// Changes the master volume and sets it to the new one.
    /// </summary>
    /// <param name="newVolume"> New SFX master volume. </param>
    public void SetMasterVolume(float newVolume)
    {
        // During a fade only the current level changes, so the fade keeps its target and carries
        // on from the new level.
        if (lerpingMaster)
            currentMasterVolume = newVolume;
        else
            masterVolume = currentMasterVolume = newVolume;

        ApplyMasterVolume();
    }

    /// <summary>
    /// Changes the music volume and sets it to the new one.
    /// </summary>
    /// <param name="newVolume"> New music volume. </param>
    public void SetMusicVolume(float newVolume)
    {
        if (lerpingMusic)
            currentMusicVolume = newVolume;
        else
            musicVolume = currentMusicVolume = newVolume;

        ApplyMusicVolume();
    }

    public void SetVoiceVolume(float newVolume)
    {
        if (lerpingVoice)
        {
            currentVoiceVolume = newVolume;
        }
        else
        {
            voiceVolume = currentVoiceVolume = newVolume;
        }

        ApplyVoiceVolume();
    }

    /// <summary>
    /// Changes the SFX volume and sets it to the new one.
    /// </summary>
    /// <param name="newVolume"> New SFX volume. </param>
    public void SetSFXVolume(float newVolume, bool setSFXGameplayVolume = false)
    {
        // With the flag set, the gameplay buses are set as well as the SFX bus.
        if (setSFXGameplayVolume)
        {
            if (lerpingSFXGameplay)
                currentSFXGameplayVolume = newVolume;
            else
                sfxGameplayVolume = currentSFXGameplayVolume = newVolume;

            ApplySFXGameplayVolume();
        }

        if (lerpingSFX)
            currentSFXVolume = newVolume;
        else
            sfxVolume = currentSFXVolume = newVolume;

        ApplySFXVolume();
    }

    private void SetCaveReverbValue(float newValue)
    {
        if (lerpingCaveReverb)
            currentCaveReverbValue = newValue;
        else
            caveReverbValue = currentCaveReverbValue = newValue;

        ApplyCaveReverbVolume();
    }

    /// <summary>
    /// Changes the volume to the current menu volume.
    /// </summary>
    /// <param name="enterMenu"> Indicates if the player is entering the menu or not. </param>
    public void SetVolumeToMenuVolume(bool enterMenu)
    {
        // Entering the menu fades gameplay sound to 20% of the saved levels at speed 4; leaving
        // restores full saved levels at speed 2.
        if (enterMenu)
            ChangeGameplayVolume(0.2f, 4f);
        else
            ChangeGameplayVolume(1, 2f);
    }


    #region Coroutines

    private IEnumerator LerpSFXGameplayVolume(float speed = 1)
    {
        lerpingSFXGameplay = true;
        if (speed <= 0)
            speed = lerpSpeed;

        float initialVolume = currentSFXGameplayVolume;
        float t = 0;

        // The loop ends once t passes 1 and then snaps to the exact target.
        while (t <= 1)
        {
            currentSFXGameplayVolume = Mathf.Lerp(initialVolume,
                sfxGameplayVolume,
                t);
            ApplySFXGameplayVolume();
            t += speed * (Time.unscaledDeltaTime > Time.maximumDeltaTime ? Time.maximumDeltaTime : Time.unscaledDeltaTime);
            yield return null;
        }

        currentSFXGameplayVolume = sfxGameplayVolume;
        ApplySFXGameplayVolume();
        lerpingSFXGameplay = false;
    }

    private IEnumerator LerpCaveReverbBusValue(float speed = 1)
    {
        lerpingCaveReverb = true;
        if (speed <= 0)
            speed = lerpSpeed;

        float initialVolume = currentCaveReverbValue;
        float t = 0;

        while (t <= 1)
        {
            currentCaveReverbValue = Mathf.Lerp(initialVolume,
                caveReverbValue,
                t);
            ApplyCaveReverbVolume();
            t += speed * (Time.unscaledDeltaTime > Time.maximumDeltaTime ? Time.maximumDeltaTime : Time.unscaledDeltaTime);
            yield return null;
        }

        currentCaveReverbValue = caveReverbValue;
        ApplyCaveReverbVolume();
        lerpingCaveReverb = false;
    }

    #endregion


    #region Apply Volumes

    /// <summary>
    /// Applies the current master volume.
    /// </summary>
    public void ApplyMasterVolume()
    {
        masterBus.setVolume(currentMasterVolume);
    }

    /// <summary>
    /// Applies the current Voice volume
    /// </summary>
    public void ApplyVoiceVolume()
    {
        sfxVoiceBus.setVolume(currentVoiceVolume);
    }

    /// <summary>
    /// Applies the current music volume.
    /// </summary>
    public void ApplyMusicVolume()
    {
        musicBus.setVolume(currentMusicVolume);
    }



    /// <summary>
    /// Applies the current SFX volume.
    /// </summary>
    public void ApplySFXVolume()
    {
        sfxBus.setVolume(currentSFXVolume);
    }

    /// <summary>
    /// Applies the current player SFX volume.
    /// </summary>
    public void ApplySFXGameplayVolume()
    {
        // One gameplay level drives the character, environment and global SFX buses together.
        sfxCharacterBus.setVolume(currentSFXGameplayVolume);
        sfxEnvironmentBus.setVolume(currentSFXGameplayVolume);
        sfxGlobalBus.setVolume(currentSFXGameplayVolume);
    }

    private void ApplyCaveReverbVolume()
    {
        caveReverbBus.setVolume(currentCaveReverbValue);
    }

    #endregion

    public void PauseVoiceAudio(bool p)
    {
        sfxVoiceBus.setPaused(p);
    }

    public void MuteVoiceAudio(bool p)
    {
        sfxVoiceBus.setMute(p);
    }


    /// <summary>
    /// Checks if the AudioManager is modifying any volume.
    /// </summary>
    public bool ManagerIsLerping()
    {
        // Voice, gameplay SFX and cave reverb fades are not reported here.
        return lerpingSFX || lerpingMusic || lerpingMaster;
    }

    private float LinearToDecibel(float linear)
    {
        float dB;

        // Zero maps to -144 dB instead of the negative infinity Log10 would give.
        if (linear != 0)
            dB = 20.0f * Mathf.Log10(linear);
        else
            dB = -144.0f;

        return dB;
    }

    private float DecibelToLinear(float dB)
    {
        // Inverse of the conversion above; e.g. -6 dB gives about 0.5 and 0 dB gives 1.
        float linear = Mathf.Pow(10.0f, dB / 20.0f);

        return linear;
    }
}
