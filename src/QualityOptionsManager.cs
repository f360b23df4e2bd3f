/*
 * Exposes Unity's frame-rate cap, vsync count and antialiasing as methods, in three styles:
 * stepping through fixed cycles, picking by index from small tables, or passing raw values. Every
 * value is written straight to Application.targetFrameRate or QualitySettings, so it lasts until
 * something else changes it. On enable it also subscribes a handler to scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class QualityOptionsManager : MonoBehaviour {
    /// <summary>
    /// Index tables for the setters below; -1 is Unity's value for the platform's default rate. An
    /// index outside these arrays throws IndexOutOfRangeException.
    /// </summary>
    public readonly short[] maxFrameCap = { -1, 30, 60 };
    public readonly byte[] VSync = { 0, 1 };

    private void OnEnable()
    {
        SceneManager.sceneLoaded += SetSceneQualityOptions;
    }
    void SetSceneQualityOptions(Scene newScene, LoadSceneMode mode)
    {

    }
    public void ChangeTargetFrameRate()
    {
        // Cycles -1 → 30 → 60 → -1; any other current rate is left unchanged.
        if (Application.targetFrameRate == -1)
        {
            Application.targetFrameRate = 30;
        }
        else if (Application.targetFrameRate == 30)
        {
            Application.targetFrameRate = 60;
        }
        else if (Application.targetFrameRate == 60)
        {
            Application.targetFrameRate = -1;
        }
    }

    public void ChangeVSyncCount()
    {
        // Cycles 0 → 1 → 2 → 0, one step further than the VSync index table reaches; any other
        // count is left unchanged.
        if (QualitySettings.vSyncCount == 0)
        {
            QualitySettings.vSyncCount = 1;
        }
        else if (QualitySettings.vSyncCount == 1)
        {
            QualitySettings.vSyncCount = 2;
        }
        else if (QualitySettings.vSyncCount == 2)
        {
            QualitySettings.vSyncCount = 0;
        }
    }
    public void SetTargetFramerateByIndex(int framerateIndex)
    {
        Application.targetFrameRate = maxFrameCap[framerateIndex];
    }
    public void SetTargetFramerate(int newFramerate)
    {
        Application.targetFrameRate = newFramerate;
    }
    public void SetVSyncIndex(int vSyncIndex)
    {
        QualitySettings.vSyncCount = VSync[vSyncIndex];
    }
    public void SetAntialiasing(bool isOn)
    {
    }
    public void SetAntialiasing(int newAntialiasing)
    {
        QualitySettings.antiAliasing = newAntialiasing;
    }
/// <summary>
/// Writes the count unchecked and logs only when vsync is being turned off.
/// </summary>
public void SetVSyncRaw(int newVSync){
	if (newVSync==0){
		Debug.Log("!!!!!!!!!!!!Disabling VSYNC");
	}
	QualitySettings.vSyncCount =newVSync;
}
public int GetVSync(){
	return QualitySettings.vSyncCount;
}

}
