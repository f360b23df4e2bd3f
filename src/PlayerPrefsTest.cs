/*
 * Records the fixed time at start. When initialization is signalled, it logs how long that took
 * and whether a float is stored under "test", then writes 5 if it is missing or logs the stored
 * value.
 */
using UnityEngine;

public class PlayerPrefsTest : MonoBehaviour
{
    private float startTime;

    private bool ArePlayerPrefsInitialized = false;

    // Start is called before the first frame update
    void Start()
    {
        startTime = Time.fixedTime;
    }

    private void OnInitialized()
    {
        Debug.Log("Time to init Player Prefs: " + (Time.fixedTime - startTime));
        ArePlayerPrefsInitialized = true;

        Debug.Log("Has value :" + PlayerPrefs.HasKey("test"));

        if (!PlayerPrefs.HasKey("test"))
        {
            PlayerPrefs.SetFloat("test", 5);
        }
        else
        {
            Debug.Log(PlayerPrefs.GetFloat("test"));
        }
    }

}
