/*
 * Chooses the prompt sprites and label texts for the run, jump and interact actions. Start picks
 * platformUI and subscribes UpdateSprites to the ChangedInterfaceSpritesOption event reached
 * through man.optionsManager. The cached sprites stay null until UpdateSprites runs. UpdateSprites
 * asks GetSpriteForButton for each action id. That method turns the id into a joystick element id
 * through the controls manager's map and hands it to GetSpriteForActionElem.
 * GetSpriteForActionElem looks the element up in a per-platform sprite table. UpdateText caches
 * element names from the current controller's map, and GetTextForAction returns those cached
 * strings.
 */
using UnityEngine;
using Rewired;

public class PlatformButtonsManager : MonoBehaviour {
    /// <summary>
    /// Drives both the action-to-element lookup and the choice of sprite table. ANDROID has no
    /// table, so it yields null sprites.
    /// </summary>
    public enum PlatformType
    {
        None=0,
        KEYBOARD,
        PS4,
        XBOXONE,
        SWITCH,
        ANDROID
    }
    public PlatformType platformUI = PlatformType.KEYBOARD;
    /// <summary>
    /// These values are passed as action ids to the controls lookups and also select the cached
    /// text in GetTextForAction. Run, Jump and Interact have the same numbers here as in
    /// GamePadButtonType.
    /// </summary>
    public enum KeyboardButtonType
    {
        None = -1,
        MoveUp = 0,
        MoveLeft = 1,
        MoveDown = 2,
        MoveRight = 3,
        Jump = 4,
        Run = 5,
        Interact = 48,
        CameraZoomOut = 7

    }
    public enum GamePadButtonType {
        None = -1,
        Move = 0,//Used on Xbox One, Playstation 4, and Switch buttons.
        CameraMove = 6,
        Run = 5,
        Jump = 4,
        Interact = 48,
        CameraZoomOut = 45
    }

    /// <summary>
    /// Sprites below are chosen by element id in GetSpriteForActionElem; the _menu variants are
    /// used only for elements 10 and 11 when isMenuArrow is true.
    /// </summary>
    [Header("PS4")] // ================================ PLaystation buttons ====================================

        public Sprite xButton_ps;
        public Sprite circleButton_ps;
        public Sprite squareButton_ps;
        public Sprite triangleButton_ps;

        public Sprite l1Button_ps;
        public Sprite l1Button_ps_menu;
        public Sprite l2Button_ps;
        public Sprite l3Button_ps;

        public Sprite r1Button_ps;
        public Sprite r1Button_ps_menu;
        public Sprite r2Button_ps;
        public Sprite r3Button_ps;

        public Sprite dpadLeft_ps;
        public Sprite dpadUp_ps;
        public Sprite dpadRight_ps;
        public Sprite dpadDown_ps;

        public Sprite leftJoystick_ps;
        public Sprite rightJoystick_ps;

    [Header("XBOX ONE")]

        public Sprite aButton_xb;
        public Sprite bButton_xb;
        public Sprite xButton_xb;
        public Sprite yButton_xb;

        public Sprite LBButton_xb;
        public Sprite LBButton_xb_menu;
        public Sprite LTButton_xb;
        public Sprite LSButton_xb;

        public Sprite RBButton_xb;
        public Sprite RBButton_xb_menu;
        public Sprite RTButton_xb;
        public Sprite RSButton_xb;

        public Sprite dpadLeft_xb;
        public Sprite dpadUp_xb;
        public Sprite dpadRight_xb;
        public Sprite dpadDown_xb;

        public Sprite leftJoystick_xb;
        public Sprite rightJoystick_xb;

    [Header("SWITCH")]

        public bool isProController;

    [Header("Pro")]

        public Sprite aButton_sw_pro;
        public Sprite bButton_sw_pro;
        public Sprite xButton_sw_pro;
        public Sprite yButton_sw_pro;

        public Sprite LButton_sw_pro_menu;
        public Sprite ZLButton_sw_pro;

        public Sprite RButton_sw_pro;
        public Sprite RButton_sw_pro_menu;
        public Sprite ZRButton_sw_pro;

        public Sprite dpadLeft_sw_pro;
        public Sprite dpadUp_sw_pro;
        public Sprite dpadRight_sw_pro;
        public Sprite dpadDown_sw_pro;

        public Sprite leftJoystickPressButton_sw_pro;
        public Sprite rightJoystickPressButton_sw_pro;

        public Sprite leftJoystick_sw_pro;
        public Sprite rightJoystick_sw_pro;

    [Header("Handheld")]
        //No pairs use same
        public Sprite aButton_sw;
        public Sprite bButton_sw;
        public Sprite xButton_sw;
        public Sprite yButton_sw;

        public Sprite LButton_sw;
        public Sprite LButton_sw_menu;
        public Sprite ZLButton_sw;

        public Sprite RButton_sw;
        public Sprite RButton_sw_menu;
        public Sprite ZRButton_sw;

        public Sprite arrowUpButton_sw;
        public Sprite arrowDownButton_sw;
        public Sprite arrowLeftButton_sw;
        public Sprite arrowRightButton_sw;

        public Sprite leftJoystickPressButton_sw;
        public Sprite rightJoystickPressButton_sw;

        public Sprite leftJoystick_sw;
        public Sprite rightJoystick_sw;

    [Header("Left Joy")]

        public Sprite arrowUpButton_sw_l;
        public Sprite arrowDownButton_sw_l;
        public Sprite arrowLeftButton_sw_l;
        public Sprite arrowRightButton_sw_l;

        public Sprite LButton_sw_l;

        public Sprite ZLButton_sw_l;

        public Sprite SLButton_sw_l;
        public Sprite SLButton_sw_l_menu;

        public Sprite SRButton_sw_l;
        public Sprite SRButton_sw_l_menu;

        public Sprite leftJoystickPressButton_sw_l;

        public Sprite leftJoystick_sw_l;

    [Header("Right Joy")]

        public Sprite aButton_sw_r;
        public Sprite bButton_sw_r;
        public Sprite xButton_sw_r;
        public Sprite yButton_sw_r;

        public Sprite RButton_sw_r;
        public Sprite ZRButton_sw_r;

        public Sprite SLButton_sw_r;
        public Sprite SLButton_sw_r_menu;

        public Sprite SRButton_sw_r;
        public Sprite SRButton_sw_r_menu;

        public Sprite rightJoystickPressButton_sw_r;

        public Sprite rightJoystick_sw_r;

    [Header("Joy-con horizontal")]

        public Sprite directionalUpButton_sw_hori;
        public Sprite directionalDownButton_sw_hori;
        public Sprite directionalLeftButton_sw_hori;
        public Sprite directionalRightButton_sw_hori;

        public Sprite SLButton_sw_hori;
        public Sprite SLButton_sw_hori_menu;

        public Sprite SRButton_sw_hori;
        public Sprite SRButton_sw_hori_menu;

        public Sprite joysticPressButton_sw_hori;

        public Sprite joystick_sw_hori;

    /// <summary>
    /// When true, Start keeps the platformUI set in the inspector instead of the value from
    /// GetBuildPlatform.
    /// </summary>
    public bool preferManualPlatformUISetting;

    /// <summary>
    /// Cache filled by UpdateSprites and read through the properties below; null until the first
    /// refresh.
    /// </summary>
    Sprite runSprite;
    Sprite jumpSprite;
    Sprite interactSprite;

    /// <summary>
    /// Cache filled by UpdateText and returned by GetTextForAction; null until UpdateText runs.
    /// </summary>
    string runText;
    string jumpText;
    string actionText;

    public Sprite RunSprite {
        get {
            return runSprite;
        }

        private set {
        runSprite = value;
        }
    }
    public Sprite JumpSprite {
        get {
            return jumpSprite;
        }

        private set {
        jumpSprite = value;
        }
    }
    public Sprite InteractSprite {
        get {
            return interactSprite;
        }

        private set {
        interactSprite = value;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        if (!preferManualPlatformUISetting)
        {
            platformUI = GetBuildPlatform();
        }
        // Start only subscribes, it does not refresh, so the sprites are first set when this event
        // fires or UpdateSprites is called directly.
        man.optionsManager.ChangedInterfaceSpritesOption += UpdateSprites;
    }

    /// <summary>
    /// Returns KEYBOARD whatever the running platform is.
    /// </summary>
    public PlatformType GetBuildPlatform()
    {
        return PlatformType.KEYBOARD;
    }

    public void UpdateSprites()
    {
        // None leaves the cached sprites unchanged; ANDROID falls into the default branch and ends
        // with null sprites, because GetSpriteForButton gives it element -1.
        switch (platformUI)
        {
            case PlatformType.None:
                break;
            case PlatformType.KEYBOARD:
                runSprite = GetSpriteForButton((int)KeyboardButtonType.Run); // RUN BUTTON
                jumpSprite = GetSpriteForButton((int)KeyboardButtonType.Jump); // JUMP BUTTON
                interactSprite = GetSpriteForButton((int)KeyboardButtonType.Interact); // ACTION BUTTON
                break;
            case PlatformType.PS4:
            case PlatformType.XBOXONE:
            case PlatformType.SWITCH:
            default:
                runSprite = GetSpriteForButton((int)GamePadButtonType.Run); // RUN BUTTON
                jumpSprite = GetSpriteForButton((int)GamePadButtonType.Jump); // JUMP BUTTON
                interactSprite = GetSpriteForButton((int)GamePadButtonType.Interact); // ACTION BUTTON
                break;
        }
    }
    public void UpdateText() {
        ControllerType controllerType = man.platformManager.GetController().type;
        switch (controllerType) {
            case ControllerType.Keyboard:
                break;
            default:
                break;

        }
        // The ids come from GamePadButtonType for every controller type; GetTextForKey resolves
        // them in the current controller's map.
        runText = GetTextForKey((int)GamePadButtonType.Run);
        jumpText = GetTextForKey((int)GamePadButtonType.Jump);
        actionText = GetTextForKey((int)GamePadButtonType.Interact);
    }
    /// <summary>
    /// Returns null when man.controlsManager is null or the platform is None or ANDROID, because
    /// elem stays -1 and no table entry matches -1.
    /// </summary>
    Sprite GetSpriteForButton(int buttonIndex) {
        int elem=-1;
        Sprite s = null;
        if (man.controlsManager != null)
        {
            switch (platformUI)
            {
                // Prompt sprites are pad icons, so the keyboard interface looks up the pad's elements too.
                case PlatformType.KEYBOARD:
                case PlatformType.PS4:
                case PlatformType.XBOXONE:
                case PlatformType.SWITCH:
                    // The joystick map is used even for KEYBOARD, matching the pad icons used for
                    // that platform.
                    ActionElementMap tempAem = man.controlsManager.GetActionElementMapByAction(ControllerType.Joystick, buttonIndex);
                    // Without a binding the action id itself is used as the element id. For
                    // example, an unbound Run (5) shows element 5, which is RTButton_xb in the
                    // Xbox table.
                    if (tempAem == null)
                    {
                        elem = buttonIndex;
                    }
                    if (tempAem != null)
                    {
                        elem = tempAem.elementIdentifierId;
                    }
                    break;
                case PlatformType.None:
                default:
                    break;
            }

        }

        s = GetSpriteForActionElem(elem);
        return s;
    }
    /// <summary>
    /// Element ids 0–11 and 14–19 have entries; any other id, including -1, 12 and 13, returns
    /// null. For element 6 it gives xButton_ps, aButton_xb or bButton_sw, depending on the
    /// platform.
    /// </summary>
    public Sprite GetSpriteForActionElem(int elem, bool isMenuArrow = false) {
        Sprite s = null;
        // The keyboard interface has no icons of its own: its prompts use the Xbox ones.
        PlatformType platform = platformUI;
        if (platform.Equals(PlatformType.KEYBOARD)) {
            platform = PlatformType.XBOXONE;
        }
        switch (platform) {
            case PlatformType.None:
                break;
            case PlatformType.KEYBOARD:
                break;
            case PlatformType.PS4:
                // Ids 0 and 1 both show the left stick, and 2 and 3 both show the right stick.
                if (elem == 0) { s = leftJoystick_ps; }
                else if (elem == 1) { s = leftJoystick_ps; }
                else if (elem == 2) { s = rightJoystick_ps; }
                else if (elem == 3) { s = rightJoystick_ps; }
                else if (elem == 4) { s = l2Button_ps; }
                else if (elem == 5) { s = r2Button_ps; }
                else if (elem == 6) { s = xButton_ps; }
                else if (elem == 7) { s = circleButton_ps; }
                else if (elem == 8) { s = squareButton_ps; }
                else if (elem == 9) { s = triangleButton_ps; }
                else if (elem == 10) { if (isMenuArrow) { s = l1Button_ps_menu; } else { s = l1Button_ps; } }
                else if (elem == 11) { if (isMenuArrow) { s = r1Button_ps_menu; } else { s = r1Button_ps; } }
                else if (elem == 14) { s = l3Button_ps; }
                else if (elem == 15) { s = r3Button_ps; }
                else if (elem == 16) { s = dpadUp_ps; }
                else if (elem == 17) { s = dpadRight_ps; }
                else if (elem == 18) { s = dpadDown_ps; }
                else if (elem == 19) { s = dpadLeft_ps; }
                break;
            case PlatformType.XBOXONE:
                if (elem == 0) { s = leftJoystick_xb; }
                else if (elem == 1) { s = leftJoystick_xb; }
                else if (elem == 2) { s = rightJoystick_xb; }
                else if (elem == 3) { s = rightJoystick_xb; }
                else if (elem == 4) { s = LTButton_xb; }
                else if (elem == 5) { s = RTButton_xb; }
                else if (elem == 6) { s = aButton_xb; }
                else if (elem == 7) { s = bButton_xb; }
                else if (elem == 8) { s = xButton_xb; }
                else if (elem == 9) { s = yButton_xb; }
                else if (elem == 10) { if (isMenuArrow) { s = LBButton_xb_menu; } else { s = LBButton_xb; } }
                else if (elem == 11) { if (isMenuArrow) { s = RBButton_xb_menu; } else { s = RBButton_xb; } }
                else if (elem == 14) { s = LSButton_xb; }
                else if (elem == 15) { s = RSButton_xb; }
                else if (elem == 16) { s = dpadUp_xb; }
                else if (elem == 17) { s = dpadRight_xb; }
                else if (elem == 18) { s = dpadDown_xb; }
                else if (elem == 19) { s = dpadLeft_xb; }
                break;
            // This table reads the handheld sprites, plus the _sw_pro sprites for the d-pad.
            // Elements 6–9 give b, a, y, x, whereas the Xbox table gives a, b, x, y for the same
            // ids.
            case PlatformType.SWITCH:
                if (elem == 0) { s = leftJoystick_sw; }
                else if (elem == 1) { s = leftJoystick_sw; }
                else if (elem == 2) { s = rightJoystick_sw; }
                else if (elem == 3) { s = rightJoystick_sw; }
                else if (elem == 4) { s = ZLButton_sw; }
                else if (elem == 5) { s = ZRButton_sw; }
                else if (elem == 6) { s = bButton_sw; }
                else if (elem == 7) {
                    s = aButton_sw;
                }
                else if (elem == 8) { s = yButton_sw; }
                else if (elem == 9) { s = xButton_sw; }
                else if (elem == 10) { if (isMenuArrow) { s = LButton_sw_menu; } else { s = LButton_sw; } }
                else if (elem == 11) {
                    if (isMenuArrow) { s = RButton_sw_menu; } else { s = RButton_sw; }
                }
                else if (elem == 14) { s = leftJoystickPressButton_sw; }
                else if (elem == 15) { s = rightJoystickPressButton_sw; }
                else if (elem == 16) { s = dpadUp_sw_pro; }
                else if (elem == 17) { s = dpadRight_sw_pro; }
                else if (elem == 18) { s = dpadDown_sw_pro; }
                else if (elem == 19) { s = dpadLeft_sw_pro; }
                break;
            default:
                break;
        }
        return s;
    }
    /// <summary>
    /// Expects a map for this action on the current controller and man.controlsManager to be set;
    /// the name is read from the map without a null check.
    /// </summary>
    string GetTextForKey(int actionId) {
        string text = string.Empty;
        ActionElementMap AEM = man.controlsManager.GetActionElementMapByAction(man.platformManager.GetController().type, actionId);
        text = AEM.elementIdentifierName;
        return text;
    }
    /// <summary>
    /// Run, Jump and Interact return the strings cached by UpdateText; every other value returns an
    /// empty string.
    /// </summary>
    public string GetTextForAction(KeyboardButtonType action) {
        string text = string.Empty;

        switch (action) {
            case KeyboardButtonType.None:
                break;
            case KeyboardButtonType.MoveUp:
                break;
            case KeyboardButtonType.MoveLeft:
                break;
            case KeyboardButtonType.MoveDown:
                break;
            case KeyboardButtonType.MoveRight:
                break;
            case KeyboardButtonType.Run:
                text = runText;
                break;
            case KeyboardButtonType.Jump:
                text = jumpText;
                break;
            case KeyboardButtonType.Interact:
                text = actionText;
                break;
            case KeyboardButtonType.CameraZoomOut:
                break;
            default:
                break;
        }

        return text;
    }
}
