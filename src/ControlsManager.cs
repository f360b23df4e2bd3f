/*
 * Drives the controls page of the options menu on top of Rewired. It holds one KeyBindingOption
 * row per keyboard action and per joystick action, shows the scheme object for the current
 * controller kind, and rewires UI navigation between the binding rows, the back button and
 * reset-to-defaults. Update watches the platform manager's active controller and, when its id or
 * type changes, raises the controller-changed event; on Android it also swaps the visible scheme
 * if the Control category is open. ApplyScheme either loads Rewired's default maps (mode 0) or
 * loads custom maps from XML strings kept in the options dictionary by hardware identifier, which
 * SaveControllerMaps fills. It then refreshes the row labels and enables the menu or gameplay map
 * set.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControlsManager : MonoBehaviour
{
    public KeyBindingOption upBtn;
    public KeyBindingOption leftBtn;
    public KeyBindingOption downBtn;
    public KeyBindingOption rightBtn;
    public KeyBindingOption runBtn;
    public KeyBindingOption jumpBtn;
    public KeyBindingOption actionBtn;
    public KeyBindingOption cameraBtn;

    public KeyBindingOption vertJoy;
    public KeyBindingOption horiJoy;
    public KeyBindingOption runJoy;
    public KeyBindingOption jumpJoy;
    public KeyBindingOption actionJoy;
    public KeyBindingOption cameraJoy;
    public KeyBindingOption cameraVertJoy;
    public KeyBindingOption cameraHoriJoy;

    public SchemeOption schemeOption;

    public GameObject[] schemesForControllerTypes;

    /// <summary>
    /// Static, so the list is shared by every instance; DisableTransformList deactivates each
    /// entry's GameObject.
    /// </summary>
    public static List<Transform> disableTransformList = new List<Transform>();

    public const int SCHEMEBUTTONS = 20;

    public GameObject canvas;

    public Selectable keyboardOnDown;
    public Selectable joystickOnDown;

    public Selectable flexibleNavigationGO;

    /// <summary>
    /// Navigation is a struct, so these fields are copies: changing them affects the UI only once
    /// they are assigned back to a Selectable.
    /// </summary>
    Navigation defNav;
    Navigation modNav;
    Navigation modGoBackNav;
    Navigation resetDefaultsNav;
    Navigation defGoBack;

    public Selectable GoBackButton;

    public Selectable keyboardOnUp;
    public Selectable joystickOnUp;

    /*
     * This decides the rewired input mapping in respect to the file PixelPlatformerRewiredInput
     * asset in the Rewired Configurator (Tools > Rewired > Configurator)
    */
    public int[] actionIdsKey = { 1, 0, 1, 0, 5, 4, 48, 45};
    /// <summary>
    /// GetActionId uses index 0 to 7 into these arrays; for example, index 2 gives 5 for a joystick
    /// and 1 for any other controller type.
    /// </summary>
    public int[] actionIdsBtn = { 1, 0, 5, 4, 48, 45, 2, 3};

    /// <summary>
    /// Has no storage of its own: reads and writes go straight to the platform manager's player.
    /// </summary>
    public Player myRewiredPlayer
    {
        get
        {
            return man.platformManager.myRewiredPlayer;
        }
        set
        {
            man.platformManager.myRewiredPlayer = value;
        }
    }
    
    /// <summary>
    /// Takes the default navigation values before anything changes them, since
    /// fixCurrentValueNavigation restores these copies, then shows the joystick scheme first.
    /// </summary>
    void Start()
    {
        modNav = defNav = flexibleNavigationGO.navigation;
        defGoBack = GoBackButton.navigation;
        resetDefaultsNav = man.menuManager.optionsComp.resetToDefaultGO.navigation;
        EnableOptionsSchemeForControllerType(ControllerType.Joystick);
    }

    /// <summary>
    /// Static and null at start, so the first controller seen counts as a change.
    /// </summary>
    public static Controller lastFrameController;

    // se il controller è cambiato
    void Update()
    {
        if (man.platformManager != null)
        {
            Controller controller = man.platformManager.GetController();
            if (controller != null)
            {
                // A change is detected when either the controller id or the controller type
                // differs from the one stored last.
                if (lastFrameController == null || controller.id.Equals(lastFrameController.id) == false || controller.type.Equals(lastFrameController.type) == false)
                {
                    // lastFrameController is updated only inside this branch, so a change seen
                    // during startup stays pending and fires once starting becomes false.
                    if (man.optionsManager.starting == false) // evito chiamate quando inizializzo il gioco
                    {
                        man.platformManager.CallOnControllerTypeChangedEvent();
                        

                        // se siamo su android e il controller è cambiato,
                        // se siamo nelle opzioni, se eravamo sulla categoria controlli
                        // cambiamo gli schemi della categoria controlli

                            if (((int)man.platformManager.buildPlatform).Equals((int)PlatformButtonsManager.PlatformType.ANDROID))
                            {
                                if (man.menuManager.IsInOptions)
                                {
                                    if (((int)man.menuManager.optionsComp.GetCurrentCategory().category).Equals((int)OptionsCategories.Control))
                                    {
                                        EnableOptionsSchemeForControllerType(controller.type);
                                    }
                                }
                            }

                        
                        lastFrameController = controller;
                    }
                }
            }
            
        }
    }

    // nel caso in cui due comandi coincidano nell'UI l'input di movimento indicherà sempre quello come con precedenza di rinderizzo
    public void CheckConflicts(int newElementID = -1)
    {
        if (man.platformManager.GetControllerType().Equals(ControllerType.Keyboard))
        {
            if (upBtn.gameObject.activeInHierarchy)
                upBtn.CheckConflict(newElementID);
            if(leftBtn.gameObject.activeInHierarchy)
                leftBtn.CheckConflict(newElementID);
            if(downBtn.gameObject.activeInHierarchy)
                downBtn.CheckConflict(newElementID);
            if(rightBtn.gameObject.activeInHierarchy)
                rightBtn.CheckConflict(newElementID);
            if(runBtn.gameObject.activeInHierarchy)
                runBtn.CheckConflict(newElementID);
            if(jumpBtn.gameObject.activeInHierarchy)
                jumpBtn.CheckConflict(newElementID);
            if(actionBtn.gameObject.activeInHierarchy)
                actionBtn.CheckConflict(newElementID);
            if(cameraBtn.gameObject.activeInHierarchy)
                cameraBtn.CheckConflict(newElementID);


            return;
        }

        if(vertJoy.gameObject.activeInHierarchy)
            vertJoy.CheckConflict(newElementID);
        if(horiJoy.gameObject.activeInHierarchy)
            horiJoy.CheckConflict(newElementID);
        if(runJoy.gameObject.activeInHierarchy)
            runJoy.CheckConflict(newElementID);
        if(jumpJoy.gameObject.activeInHierarchy)
            jumpJoy.CheckConflict(newElementID);
        if(actionJoy.gameObject.activeInHierarchy)
            actionJoy.CheckConflict(newElementID);
        if(cameraJoy.gameObject.activeInHierarchy)
            cameraJoy.CheckConflict(newElementID);
        if(cameraVertJoy.gameObject.activeInHierarchy)
            cameraVertJoy.CheckConflict(newElementID);
        if(cameraHoriJoy.gameObject.activeInHierarchy)
            cameraHoriJoy.CheckConflict(newElementID);
    }


    public ActionElementMap GetActionElementMapByAction(ControllerType ctype,int actionId)
    {
        return man.inputManager.rewiredInput.controllers.maps.GetFirstElementMapWithAction(ctype, actionId, false);

    }


    /// <summary>
    /// Reloads defaults only for the current controller type, whereas LoadDefaults reloads
    /// keyboard, joystick and custom maps.
    /// </summary>
    public void FindDefaults(int newElementID = -1)
    {
        man.inputManager.rewiredInput.controllers.maps.LoadDefaultMaps(man.platformManager.GetControllerType());
    }

    /// <summary>
    /// With selectButtons true, the flexible row's down target and the up targets of the back and
    /// reset buttons point at the keyboard objects when both the build platform and the controller
    /// are keyboard, and at the joystick objects otherwise. With false, the defaults captured in
    /// Start come back and reset's up target becomes the flexible row.
    /// </summary>
    public void fixCurrentValueNavigation(bool selectButtons)
    {
        if (man.platformManager != null)
        {
            ControllerType ctype = man.platformManager.GetControllerType();
            modGoBackNav = GoBackButton.navigation;
            if (selectButtons)
            {
                if (man.platformManager.buildPlatform.Equals(PlatformButtonsManager.PlatformType.KEYBOARD) && ctype.Equals(ControllerType.Keyboard))
                {

                    modNav.selectOnDown = keyboardOnDown;
                    modGoBackNav.selectOnUp = keyboardOnUp;
                    resetDefaultsNav.selectOnUp = keyboardOnUp;

                }
                else
                {
                    modNav.selectOnDown = joystickOnDown;
                    modGoBackNav.selectOnUp = joystickOnUp;
                    resetDefaultsNav.selectOnUp = joystickOnUp;
                }
                flexibleNavigationGO.navigation = modNav;
                GoBackButton.navigation = modGoBackNav;

            }
            else
            {
                GoBackButton.navigation = defGoBack;
                resetDefaultsNav.selectOnUp = flexibleNavigationGO;
                flexibleNavigationGO.navigation = defNav;

                modGoBackNav.selectOnUp = flexibleNavigationGO;
            }

            // The reset button's navigation is written back in both branches, because
            // resetDefaultsNav is only a copy.
            man.menuManager.optionsComp.resetToDefaultGO.navigation = resetDefaultsNav;

            modGoBackNav.mode = Navigation.Mode.Explicit;
        }
    }


    /// <summary>
    /// Index 0 is the keyboard scheme. Index 1 is used for a joystick or on PS4, XBOXONE and SWITCH
    /// builds, so the array needs at least two entries. Every scheme is hidden before the chosen
    /// one is shown. The canvas's earlier active state is restored afterwards.
    /// </summary>
    public void EnableOptionsSchemeForControllerType(ControllerType newType)
    {

        // primo schema è quello db
        // secondo schema è quello pad

        bool prevState = canvas.activeSelf;
        canvas.SetActive(true);

        int scheduleIndex = 0;
        if (man.platformManager != null)
        {
            if (newType.Equals(ControllerType.Joystick) || man.platformManager.buildPlatform.Equals(PlatformButtonsManager.PlatformType.PS4) || man.platformManager.buildPlatform.Equals(PlatformButtonsManager.PlatformType.XBOXONE) || man.platformManager.buildPlatform.Equals(PlatformButtonsManager.PlatformType.SWITCH))
            {
                scheduleIndex = 1;
            }
        }

        for (int i = 0; i < schemesForControllerTypes.Length; i++)
        {
            if (schemesForControllerTypes[i].activeSelf)
                schemesForControllerTypes[i].SetActive(false);
        }

        schemesForControllerTypes[scheduleIndex].SetActive(true);
        canvas.SetActive(prevState);

        SetActiveSingleJoyconObjects(SchemeOption.isSwitchSingleJoy);
            // Custom schemes get the navigation that leads into the binding rows; otherwise the
            // default navigation is restored.
            fixCurrentValueNavigation(schemeOption.IsCustomScheme());
    }

    /// <summary>
    /// Reloads and sets the scheme option before swapping the maps, so that the labels refreshed in
    /// ChangeModeForButtons match the new maps.
    /// </summary>
    public void ApplyScheme(int mode)
    {
        schemeOption.ReloadValues();
        schemeOption.ChangeValue(mode);

        ChangeModeForButtons(mode);
    }

    public void LoadDefaults()
    {
        Rewired.Player rew = man.inputManager.rewiredInput;
        if (rew != null)
        {
            rew.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
            rew.controllers.maps.LoadDefaultMaps(ControllerType.Joystick);
            rew.controllers.maps.LoadDefaultMaps(ControllerType.Custom);
        }
    }

    // cambia le icone dei pulsanti nelle opzioni controlli e tutti i pulsanti, quindi bisogna far sapere that in quel momento i controlli vengono cambiati dall'utente
    internal void ChangeModeForButtons(int mode)
    {
        if (mode == 0)
        {      
            if(man.optionsManager.starting == false)    // controllo se subito dopo aver avviato il programma
                LoadDefaults();
        }
        else
        {
            LoadCustom();
        }

        UpdateValuesForButtons();
        SetEnabledMaps();
    }

    /// <summary>
    /// Debug controls are always turned off. Menu-only maps are used in the main menu, in the
    /// credits or while paused; gameplay-only maps are used everywhere else.
    /// </summary>
    private void SetEnabledMaps()
    {
        man.inputManager.SetDebugControls(false);
        if (man.levelsManager.GetActiveSceneIndex().Equals((int)LevelsManager.SceneNames.MainMenu) || man.levelsManager.GetActiveSceneIndex().Equals((int)LevelsManager.SceneNames.LevelXCredits) || man.menuManager.IsInPause)
        {
            man.inputManager.SetMenuControlsOnly();
        }
        else
        {
            man.inputManager.SetGameplayControlsOnly();
        }
    }

    // mette aggiorna l'icona di ogni pulsante
    public void UpdateValuesForButtons()
    {
        upBtn.UpdateValueTextComp();
        leftBtn.UpdateValueTextComp();
        downBtn.UpdateValueTextComp();
        rightBtn.UpdateValueTextComp();
        runBtn.UpdateValueTextComp();
        jumpBtn.UpdateValueTextComp();
        actionBtn.UpdateValueTextComp();
        cameraBtn.UpdateValueTextComp();

        vertJoy.UpdateValueTextComp();
        horiJoy.UpdateValueTextComp();
        runJoy.UpdateValueTextComp();
        jumpJoy.UpdateValueTextComp();
        actionJoy.UpdateValueTextComp();
        cameraJoy.UpdateValueTextComp();
        cameraVertJoy.UpdateValueTextComp();
        cameraHoriJoy.UpdateValueTextComp();

    }

    void DisableTransformList()
    {
        for (int i = 0; i < disableTransformList.Count; i++)
        {
            disableTransformList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only Joystick uses actionIdsBtn; keyboard, mouse and custom types all read actionIdsKey. An
    /// index outside 0 to 7 throws IndexOutOfRangeException.
    /// </summary>
    public int GetActionId(int index, ControllerType controllerType)
    {
        int newElementID = -1;
        if (controllerType.Equals(ControllerType.Joystick))
        {
            newElementID = actionIdsBtn[index];
        }
        else
        {
            newElementID = actionIdsKey[index];
        }
        return newElementID;
    }

    /// <summary>
    /// In single Joy-Con mode the camera vertical row is hidden and the filler object is shown in
    /// its place.
    /// </summary>
    public void SetActiveSingleJoyconObjects(bool isSingleJoycon)
    {
        cameraVertJoy.gameObject.SetActive(!isSingleJoycon);
        man.controlsManager.schemeOption.spaceFiller.SetActive(isSingleJoycon);
    }

    /// <summary>
    /// The flags are static on SchemeOption. Re-applying the selected value makes the scheme reload
    /// under the new Joy-Con setting.
    /// </summary>
    public void SetSwitchSingleJoySchemes(bool leftJoy)
    {
        SchemeOption.isSwitchLeftJoy = leftJoy;
        SchemeOption.isSwitchSingleJoy = true;

        schemeOption.ChangeValue(schemeOption.GetSelectedValue());

        SetActiveSingleJoyconObjects(true);
    }

    public void SetDefaultSchemes()
    {
        SchemeOption.isSwitchLeftJoy = SchemeOption.isSwitchSingleJoy = false;

        schemeOption.ChangeValue(schemeOption.GetSelectedValue());

        SetActiveSingleJoyconObjects(false);
    }


    /////RewiredXML




    private void LoadCustom()
    {
        LoadRewiredXML();
    }


    /// <summary>
    /// Each connected joystick whose hardware identifier has a saved entry gets that map added.
    /// Joysticks without an entry keep their current maps. The keyboard is always added with id 0.
    /// </summary>
    public void LoadRewiredXML()
    {
        Rewired.Player rew = man.inputManager.rewiredInput;
        if (rew != null)
        {
            foreach (Joystick j in rew.controllers.Joysticks)
            {
                if (OptionsManager.optionsDictionary.serializableRewiredXML.ContainsKey(j.hardwareIdentifier))
                {
                    // Just assign it to the player. It will be active in Rewired next time input is polled
                    rew.controllers.maps.AddMapFromXml(ControllerType.Joystick, j.id, OptionsManager.optionsDictionary.serializableRewiredXML[j.hardwareIdentifier]);
                }
            }

            if (OptionsManager.optionsDictionary.serializableRewiredXML.ContainsKey(rew.controllers.Keyboard.hardwareIdentifier))
                rew.controllers.maps.AddMapFromXml(ControllerType.Keyboard, 0, OptionsManager.optionsDictionary.serializableRewiredXML[rew.controllers.Keyboard.hardwareIdentifier]);

        }
    }

    /// <summary>
    /// Skipping default maps means only changed maps are written, and each one overwrites the entry
    /// for its hardware identifier. If no player has this id, the method returns without saving.
    /// </summary>
    public void SaveControllerMaps(int playerId)
    {
        List<string> errors = new List<string>();

        var player = ReInput.players.GetPlayer(playerId);
        if (player == null) return;

        // Save Joystick maps
        foreach (var map in player.controllers.maps.GetAllMapSaveData(ControllerType.Joystick, true /* skip default maps */ ))
        {
            // Serialize the map to a string and store it in the options
            OptionsManager.optionsDictionary.serializableRewiredXML[map.controllerHardwareIdentifier] = map.map.ToXmlString();
        }

        // Save Keyboard maps
        foreach (var map in player.controllers.maps.GetAllMapSaveData(ControllerType.Keyboard, true /* skip default maps */ ))
        {
            // Serialize the map to a string and store it in the options
            OptionsManager.optionsDictionary.serializableRewiredXML[map.controllerHardwareIdentifier] = map.map.ToXmlString();
        }

        // Writes the options to storage, so the updated XML entries are kept for LoadRewiredXML in
        // a later session.
        man.optionsManager.SaveOptions();
    }
}
