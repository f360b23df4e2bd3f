/*
 * Shows either a keyboard key label or a gamepad button sprite for one action, depending on the
 * active device. OnControllerChanged decides using the current controller from
 * man.platformManager, then the last one, then the build platform from man.platformButtonsManager.
 * A keyboard shows keyText, filled by UpdateText, while a joystick or a non-keyboard platform
 * shows buttonImage, filled by UpdateSprite. The three change events are subscribed on enable,
 * each removed first so re-enabling adds no duplicates, and are unsubscribed only in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using PlatformType = PlatformButtonsManager.PlatformType;

//Device buttons icons with keyboard text.
public class PlatformButtonDual : MonoBehaviour
{
    public UnityEngine.UI.Image buttonImage;
    public Text keyText;

    //The type of button this is.
    public PlatformButtonsManager.GamePadButtonType buttonAction = PlatformButtonsManager.GamePadButtonType.None;

    public PlatformButtonsManager.KeyboardButtonType keyAction = PlatformButtonsManager.KeyboardButtonType.None;

    /// <summary>
    /// Holds the last sprite picked by UpdateSprite; it is reset to null at the start of each call.
    /// </summary>
    public Sprite newSprite;    //Just for Debug

    void Start()
    {   
        //In this point sprites are loaded.
        OnControllerChanged();       
    }

    void OnEnable()
    {
        KeyBindingOption.ControllerChanged -= OnControllerChanged;
        KeyBindingOption.ControllerChanged += OnControllerChanged;
        man.optionsManager.ChangedInterfaceSpritesOption -= OnControllerChanged;
        man.optionsManager.ChangedInterfaceSpritesOption += OnControllerChanged;
        man.platformManager.OnControllerTypeChanged -= OnControllerChanged;
        man.platformManager.OnControllerTypeChanged += OnControllerChanged;

        // OnControllerChanged already refreshes whichever element it shows. The extra UpdateSprite
        // call also refreshes the sprite while the text is the one visible.
        OnControllerChanged();
        UpdateSprite();
    }

    void OnControllerChanged()
    {
        if (man.platformManager != null)
        {
            //Get active controller.
            Rewired.Controller controller = man.platformManager.GetController();
            // When no controller is active, the last one is tried. A controller type other than
            // Keyboard or Joystick matches no case and leaves both elements as they were.
            if (controller == null)
            {
                controller = man.platformManager.GetLastController();
                Debug.Log("Using last controller." + "OnControllerChanged searching last controller");
            } 

            if (controller != null)
            {
                switch (controller.type)
                {
                    //Keyboard type.
                    case Rewired.ControllerType.Keyboard:
                        keyText.gameObject.SetActive(true);
                        buttonImage.gameObject.SetActive(false);
                        UpdateText();
                        break;

                    //Joystick type.
                    case Rewired.ControllerType.Joystick:
                        keyText.gameObject.SetActive(false);
                        buttonImage.gameObject.SetActive(true);
                        UpdateSprite();
                        break;
                }
            }
            else
            {
              
                // The build platform decides only when no controller is known at all: None and
                // KEYBOARD show the text, and every other platform shows the sprite.
                switch (man.platformButtonsManager.GetBuildPlatform())
                {
                    case PlatformType.None:
                    case PlatformType.KEYBOARD:                        
                        keyText.gameObject.SetActive(true);
                        buttonImage.gameObject.SetActive(false);
                        UpdateText();
                        break;

                    default:
                        keyText.gameObject.SetActive(false);
                        buttonImage.gameObject.SetActive(true);
                        UpdateSprite();
                        break;
                }        
            }
        }
    }


    void UpdateSprite()
    {
        // Falls back to the first Image on this object or its children when none was assigned.
        if (buttonImage == null)
            buttonImage = GetComponentInChildren<Image>();

        if (man.platformButtonsManager != null)
        {
            man.platformButtonsManager.UpdateSprites();

            newSprite = null;

            switch (buttonAction)
            {
                case PlatformButtonsManager.GamePadButtonType.None:
                    break;
                case PlatformButtonsManager.GamePadButtonType.Run:
                    newSprite = man.platformButtonsManager.RunSprite;
                    break;
                case PlatformButtonsManager.GamePadButtonType.Jump:
                    newSprite = man.platformButtonsManager.JumpSprite;
                    break;
                case PlatformButtonsManager.GamePadButtonType.Interact:
                    newSprite = man.platformButtonsManager.InteractSprite;
                    break;
                default:
                    break;
            }

            // Unlike PlatformButton, an action with no sprite hides the image instead of keeping
            // the old sprite.
            if (newSprite != null)
            {
                buttonImage.enabled = true;
                buttonImage.sprite = newSprite;
            }
            else
            {
                buttonImage.enabled = false;
            }
        }
    }

    void UpdateText()
    {
        if (man.platformButtonsManager != null)
        {
            man.platformButtonsManager.UpdateText();
            // The label is taken from the manager for keyAction, after the manager's own
            // UpdateText call.
            keyText.text = man.platformButtonsManager.GetTextForAction(keyAction);
        }
    }

    void OnDestroy()
    {
        KeyBindingOption.ControllerChanged -= OnControllerChanged;
        man.optionsManager.ChangedInterfaceSpritesOption -= OnControllerChanged;
        man.platformManager.OnControllerTypeChanged -= OnControllerChanged;
    }
}
