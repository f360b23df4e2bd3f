/*
 * Holds demo timings set in the inspector (minutes of play, seconds of wait) with matching default
 * constants, plus references to a canvas, a fade image, text fields and a filename.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemoManager : MonoBehaviour
{
    public demoInfo demoData;
    public bool exportDemoSettings; //debug option to export demo settings

    [System.Serializable]
    public class demoInfo
    {
        public float demoTimeMinutes = 30;
        public float waitTimeSeconds = 5;
    }

    private const float DEFAULT_DEMO_TIME = 30;
    private const float DEFAULT_WAIT_TIME = 5;

    [Header("REQUISITES")]
    public GameObject demoCanvas;
    public RawImage fadeBG;
    public Text myTextComp;
    public Text debugInfo;
    public string filename;
}
