/*
 * Holds per-scene settings for other code to read: save and fade flags, the camera, item and
 * switch managers, the scene's cutscenes, and audio and screen fade options.
 */
using UnityEngine;
using Slate;

public class SceneMiniSetup : MonoBehaviour
{
    [Header("General")] 
    public bool progressAlwaysSaved;
    public bool holdInitialFadeToScene;

    [Header("Relevant Objects")] 
    public GameObject cam;
    public SwitchItemsManager levelItemsManager;
    public SwitchManager[] levelSwitchManagers;

    [Header("Cutscenes")] 
    public Cutscene[] storyCutscenes;
    public Cutscene[] switchCutscenes;
    public Cutscene initialCutscene;
    public PlayCutsceneOnTrigger[] middleStoryCutscenes;
    public bool playInitialCutscene = true;

    public bool[] forcedUnskippableStoryCutscenes;

    [Header("Audio")] 
    public bool fadeInVolume = true;
    public bool fadeOutVolume = true;

    [Header("Screen")] 
    public Color fadeColor = Color.white;
    
    private void Awake()
    {
        // Only when no array is assigned, collects every Cutscene under a scene object named Story
        // Cutscenes, nested ones included.
        if (storyCutscenes == null)
        {
            storyCutscenes = GameObject.Find("Story Cutscenes").GetComponentsInChildren<Cutscene>();
        }
    }
}
