using FMODUnity;
using UnityEngine;

public class EndlessTreeAmbientVolumeController : MonoBehaviour
{
    [SerializeField]
    private AMStudioEventEmitter emitter;

    #region Attributes & Constants
    /// <summary>
    /// This controller's own emitter event, set in Start.
    /// </summary>
    private FMOD.Studio.EventInstance musicEvent;

    private const float BOTTOM_LIMIT = 10f;
    private const float TOP_LIMIT = 160f;

    /// <summary>
    /// The counter runs from 0 to 15 before the update fires, so the parameter changes once every
    /// 16 frames.
    /// </summary>
    private const int UPDATE_INTERVAL = 15;
    private const int PARAMETER_INDEX = 0;


    private int counter;
    private float previousValue = -1;
    #endregion

    
    // Start is called before the first frame update
    void Start()
    {
        /* If the emitter isn't assigned trough inspector 
         * will try to get it through the GameObject Component
         */
        if (emitter == null)
        {
            emitter = GetComponent<AMStudioEventEmitter>();
        }

        if (emitter != null)
        {
            musicEvent = emitter.EventInstance;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(counter == UPDATE_INTERVAL)
        {
            if (musicEvent.isValid() && man.player != null)
            {
                float yPosition = man.player.transform.position.y;

                if (yPosition < BOTTOM_LIMIT)
                {
                    yPosition = BOTTOM_LIMIT;
                }

                if (yPosition > TOP_LIMIT)
                {
                    yPosition = TOP_LIMIT;
                }

                // Maps the clamped height from 10..160 onto 0..1. With a linear map, y = 85 gives
                // 0.5.
                float paramValue = EtherbornUtils.LinearInterpolation(yPosition, BOTTOM_LIMIT, TOP_LIMIT, 0, 1);

                if(paramValue < 0)
                {
                    paramValue = 0;
                }

                if(paramValue > 1)
                {
                    paramValue = 1;
                }

                // Unchanged values are not sent again. The starting value of -1 makes sure the
                // first reading is always sent.
                if (!paramValue.Equals(previousValue))
                {
                    musicEvent.setParameterValueByIndex(PARAMETER_INDEX, paramValue);
                    previousValue = paramValue;
                }
            }

            counter = 0;
        }
        else
        {
            counter++;
        }
    }
}
