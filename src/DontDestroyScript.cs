/*
 * Calls DontDestroyOnLoad on start so this object survives scene loads.
 */
using UnityEngine;

public class DontDestroyScript : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this);
    }
}
