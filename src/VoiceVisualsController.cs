/*
 * Drives a light and emissive materials from the loudness of a linked FMOD voice event.
 * LinkVoiceEventInstance enables metering on the first DSP of the event's channel group; each
 * frame Update sums the two peak levels, smooths them into ratio, and scales the light intensity
 * and emission colour from the values saved in Start.
 */
using UnityEngine;

public class VoiceVisualsController : MonoBehaviour
{
    FMOD.Studio.EventInstance audioEventInstance;
    FMOD.DSP dsp;
    FMOD.DSP_METERING_INFO dspInfo;

    [Range(0.1f,100)]
    public float changeSpeed = 10; 


    [SerializeField]
    Color maxEmissionColor;

    //Light Setup
    [SerializeField]
    Light voiceLight;
    float originalVoiceLightIntensity;

    [Range(0f, 10f)]
    [SerializeField]
    float lightIntensity = 1;

    //Emission Setup
    [SerializeField]
    Renderer[] voiceRenderers;
    Color originalVoiceEmissionColor;

    [Range(0f, 10f)]
    [SerializeField]
    float emisisonIntensity = 1;

    float ratio; 

    void Start()
    {
        originalVoiceLightIntensity = voiceLight.intensity;
        originalVoiceEmissionColor = voiceRenderers[0].material.GetColor("_EmissionColor");
    }

    // Update is called once per frame
    void Update()
    {
        float level = 0f; 
        if (audioEventInstance.isValid())
        {
            dsp.getMeteringInfo(System.IntPtr.Zero, out dspInfo);
            // Left plus right peak, so full level on both channels gives 2, which is why the
            // colour blend below is capped at 1.
            level = dspInfo.peaklevel[0] + dspInfo.peaklevel[1];

            ratio = Mathf.Lerp(ratio, level, changeSpeed * Time.deltaTime);
        }

        ratio = Mathf.Lerp(ratio, level, changeSpeed * Time.deltaTime);

        voiceLight.intensity = originalVoiceLightIntensity * (1 + ratio*lightIntensity);

        for (int i = 0; i < voiceRenderers.Length; i++)
        {
            voiceRenderers[i].material.SetColor("_EmissionColor", Color.Lerp(originalVoiceEmissionColor, maxEmissionColor, Mathf.Min(ratio,1f))
                *(1+ratio*emisisonIntensity));
        }
    }


    public void LinkVoiceEventInstance(ref FMOD.Studio.EventInstance ei)
    {
        audioEventInstance = ei;
        // Flushing and updating the Studio system first lets the event's channel group exist
        // before it is queried.
        FMODUnity.RuntimeManager.StudioSystem.flushCommands();
        FMODUnity.RuntimeManager.StudioSystem.update();

        FMOD.ChannelGroup channelGroup; 
        audioEventInstance.getChannelGroup(out channelGroup);
        channelGroup.getDSP(0, out dsp);
        dsp.setMeteringEnabled(true, true); 
    }
}
