/*
 * Stands between game code and the platform services for saving, options, achievements and
 * controllers. Public request methods only set flags. Update handles at most one flag per pass,
 * and only when the data engine is ready and a minimum interval has passed since the last handled
 * request. Components are found lazily, and EnablePlatformComponents always picks the PC set with
 * Steam.
 */
using System;
using UnityEngine;
using Rewired;

public class PlatformManager : MonoBehaviour
{
    public IPlatformControl myPlatformControl;
    public IGameDataEngine platformGameDataEngine;
    public GameObject pcComponents;
    public SteamManager steamManagerComponent;
    public SteamStatsAndAchievements steamStatsAndAchievementsComponent;
    public GameObject ps4Components;
    public GameObject switchComponents;
    public GameObject xboxoneComponents;

    Controller myController = null;
    public Player myRewiredPlayer = null;
    public bool listening = false;

    public PlatformButtonsManager.PlatformType buildPlatform;
    
    /// <summary>
    /// Request flags, set by the public methods below. Each is cleared either here or inside the
    /// engine method that handles it.
    /// </summary>
    public bool save, saveOptions, load, loadOptions, delete, deleteOptions;
    float readWriteControlTimer = 0f;
    [SerializeField]
    float ReadWriteIntervalForTimer;

    public enum EtherbornAchievement
    {
        ACH_LEVEL_01,
        ACH_LEVEL_02,
        ACH_LEVEL_03,
        ACH_LEVEL_04,
        ACH_LEVEL_05,
        ACH_END_GAME,
        ACH_LEVEL_01_PLUS,
        ACH_LEVEL_02_PLUS,
        ACH_LEVEL_03_PLUS,
        ACH_LEVEL_04_PLUS,
        ACH_LEVEL_05_PLUS,
        ACH_END_GAME_PLUS,
        ACH_GAME_COMPLETE
    }
    
    /// <summary>
    /// -2 means reset, -1 means already unlocked, and 0 or more means an achievement waits for the
    /// next handled save.
    /// </summary>
    int achievementIndex = -2;
    
    public string writeBuffer;

    public event Action OnControllerTypeChanged;

    internal Controller GetLastController()
    {
        return man.inputManager.lastController;
    }

    private void Awake()
    {
        buildPlatform = man.platformButtonsManager.GetBuildPlatform();
        EnablePlatformComponents();
        // The engine comes before the control, and the Rewired player is taken last, from
        // inputManager.
        AssignPlatformEngine();
        if (myPlatformControl == null)
        {
            AssignPlatformControl();
        }
        myRewiredPlayer = man.inputManager.rewiredInput;
    }

    private void Update()
    {
        ProcessRequestsInUpdate();
    }

    private void ProcessRequestsInUpdate()
    {
        if(platformGameDataEngine == null)
        {
            AssignPlatformEngine();
        }
        IncreaseControlTimer();
        // Priority: loadOptions, then save, saveOptions, load, doPostLoadOptions, delete,
        // deleteOptions. For example, if save and load are both set, save runs now and load runs
        // on a later pass after the interval has passed again.
        if (platformGameDataEngine.IsReady() && readWriteControlTimer >= ReadWriteIntervalForTimer)
        {
            if (save || saveOptions || load || loadOptions || delete || deleteOptions || doPostLoadOptions)
            {
                if (loadOptions)
                {
                    platformGameDataEngine.LoadOptions();
                    loadOptions = false;
                }
                else
                {
                    if (save)
                    {
                        save = false;
                        platformGameDataEngine.Save();
                        // Runs right after Save returns, while the engine is still writing the
                        // file over later frames.
                        ManageAchievement();
                    }
                    else if (saveOptions)
                    {
                        platformGameDataEngine.SaveOptions();
                        saveOptions = false;
                    }
                    else if (load)
                    {
                        platformGameDataEngine.Load(true);
                        load = false;
                    }
                    else if (doPostLoadOptions)
                    {
                        doPostLoadOptions = false;
                        // postLoad is true only while the options are checked and applied.
                        man.optionsManager.postLoad = true;
                        if (man.optionsManager.FileWasLoaded)
                        {
                            man.optionsManager.CheckOptionsVersion();
                            man.optionsManager.ApplyOptionsDictionary();
                        }
                        man.optionsManager.postLoad = false;
                    }
                    else if (delete)
                    {
                        platformGameDataEngine.Delete();
                        delete = false;
                    }
                    else if (deleteOptions)
                    {
                        platformGameDataEngine.DeleteOptionsFile();
                        deleteOptions = false;
                    }
                }
                ResetControlTimer();
            }
        }
    }

    public void ManageAchievement()
    {
        if (achievementIndex >= 0)
        {
            man.platformManager.steamStatsAndAchievementsComponent.SetAchievement((SteamStatsAndAchievements.Achievement)achievementIndex);
            achievementIndex = -1;
        }
    }

    void IncreaseControlTimer()
    {
        readWriteControlTimer += Time.unscaledDeltaTime;
    }

    void ResetControlTimer()
    {
        readWriteControlTimer = 0f;
    }

    void EnablePlatformComponents()
    {
        // Acts only when buildPlatform is not the enum default. It then forces KEYBOARD and turns
        // on only the PC objects and the Steam components.
        if (this != null && buildPlatform != default(PlatformButtonsManager.PlatformType))
        {
            buildPlatform = PlatformButtonsManager.PlatformType.KEYBOARD;
            pcComponents.SetActive(true);
            switchComponents.SetActive(false);
            ps4Components.SetActive(false);
            xboxoneComponents.SetActive(false);

            if (steamManagerComponent == null)
            {
                steamManagerComponent = pcComponents.GetComponent<SteamManager>();
            }
            steamManagerComponent.enabled = true;

            if (steamStatsAndAchievementsComponent == null)
            {
                steamStatsAndAchievementsComponent = pcComponents.GetComponent<SteamStatsAndAchievements>();
            }
            steamStatsAndAchievementsComponent.enabled = true;
        }
    }
    
    public void AssignPlatformControl()
    {
        EnablePlatformComponents();
        // Calls EnablePlatformComponents again every time it runs.
        myPlatformControl = pcComponents.GetComponent<PCPlatformControl>();
    }    

    public Controller GetController()
    {
        Controller ctrl = null;
        if (myPlatformControl == null)
        {
            AssignPlatformControl();
        }
        if (myPlatformControl != null)
        {
            Controller controllerA = myPlatformControl.GetController();
            // Mouse controllers are ignored. Keyboard builds then try the last active keyboard,
            // and every build then tries the last active joystick if one is attached.
            if (controllerA != null && !controllerA.type.Equals(ControllerType.Mouse))
            {
                if (controllerA != null)
                {
                    ctrl = controllerA;
                }
                
            }
        }
        
        if (ctrl == null)
        {
            if (buildPlatform.Equals(PlatformButtonsManager.PlatformType.KEYBOARD))
            {
                ctrl = man.inputManager.rewiredInput.controllers.GetLastActiveController<Keyboard>();
            }
            if (ctrl == null && man.inputManager.rewiredInput.controllers.joystickCount > 0)
            {
                ctrl = man.inputManager.rewiredInput.controllers.GetLastActiveController<Joystick>();
            }
            
            
        }
        return ctrl;
    }

    public ControllerType GetControllerType()
    {
        Controller ctrl = GetController();
        // Defaults to Keyboard when nothing is found. A mouse as the last controller is also
        // reported as Keyboard.
        ControllerType controllerType = ControllerType.Keyboard;
        if (ctrl != null)
        {
            controllerType = ctrl.type;
        }
        else
        {
            Controller lastController = man.inputManager.lastController;
            if (lastController != null)
            {
                controllerType = lastController.type;
                if (controllerType.Equals(ControllerType.Mouse))
                {
                    controllerType = ControllerType.Keyboard;
                }
            }
        }
        return controllerType;
    }

    public void AssignPlatformEngine()
    {
        if (platformGameDataEngine == null)
        {
            EnablePlatformComponents();
            // The search includes inactive children, so the engine is found even before its object
            // is enabled.
            platformGameDataEngine = this.gameObject.GetComponentInChildren<PCGameDataEngine>(true);
        }
    }

    public void Save()
    {
        if (platformGameDataEngine == null)
        {
            AssignPlatformEngine();
        }
        // Nothing is queued while doNotSave is set or the game data manager is missing.
        if (man.gameDataManager != null && !man.gameDataManager.doNotSave)
        {
            save = true;
        }
    }

    public void Load()
    {
        if (platformGameDataEngine == null)
        {
            AssignPlatformEngine();
        }
        if (man.gameDataManager != null && !man.gameDataManager.doNotSave)
        {
            load = true;
        }
    }
    
    public void SaveOptions()
    {
        // Requests made while options are still starting up are dropped, not delayed.
        if (!man.optionsManager.starting)
        {
            if (platformGameDataEngine == null)
            {
                AssignPlatformEngine();
            }
            if (!saveOptions)
            {
                saveOptions = true;
            }
        }
    }

    public void LoadOptions()
    {
        if (platformGameDataEngine == null)
        {
            AssignPlatformEngine();
        }
        loadOptions = true;
    }
    
    public void Delete()
    {
        if (platformGameDataEngine == null)
        {
            AssignPlatformEngine();
        }
        delete = true;
    }
    
    public void DeleteOptions()
    {
        if (platformGameDataEngine == null)
        {
            AssignPlatformEngine();
        }
        deleteOptions = true;
    }

    public bool IsReady()
    {
        if (platformGameDataEngine == null)
        {
            AssignPlatformEngine();
        }
        return platformGameDataEngine.IsReady();
    }

    public bool IsSingleJoycon()
    {
        AssignPlatformControl();
        return myPlatformControl != null && myPlatformControl.IsSingleJoyCon();
    }

    public bool IsLeftJoyCon()
    {
        AssignPlatformControl();
        return myPlatformControl != null && myPlatformControl.IsLeftJoyCon();
    }

    public bool IsConsole()
    {
        return buildPlatform.Equals(PlatformButtonsManager.PlatformType.SWITCH)
            || buildPlatform.Equals(PlatformButtonsManager.PlatformType.PS4)
            || buildPlatform.Equals(PlatformButtonsManager.PlatformType.XBOXONE);
    }

    public Controller SearchFirstJoystick(int playerId = -1)
    {
        Controller result = null;
        foreach (Player user in ReInput.players.Players)
        {
            // A negative playerId searches every player. The first joystick found is returned, or
            // null if there is none.
            if (playerId < 0 || playerId >= 0 && user.id == playerId)
            {
                foreach (Controller controller in user.controllers.Controllers)
                {
                    if (controller.type.Equals(ControllerType.Joystick))
                    {
                        return controller;
                    }
                }
            }
        }
        return result;
    }

    public void PrepareAchievement(int ach)
    {
        // Stored only. ManageAchievement unlocks it after the next handled save.
        this.achievementIndex = ach;
    }

    public int GetAchievementIndex()
    {
        return this.achievementIndex;
    }

    bool doPostLoadOptions = false;

    public void DoPostLoadOptions()
    {
        // Also sets FileWasLoaded, so the next handled pass checks and applies the options
        // dictionary.
        doPostLoadOptions = true;
        man.optionsManager.FileWasLoaded = true;
    }

    public void ResetAchievements()
    {
        this.achievementIndex = -2;
    }

    public void CallOnControllerTypeChangedEvent()
    {
        if (OnControllerTypeChanged != null)
        {
            OnControllerTypeChanged.Invoke();
        }
    }
}
