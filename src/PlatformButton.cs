/*
 * Shows on an Image the gamepad sprite that man.platformButtonsManager holds for this component's
 * action. It refreshes when KeyBindingOption raises ControllerChanged and when the component is
 * edited in the inspector. The handler is added in Awake and removed in OnDestroy, so it stays
 * subscribed for the object's whole life, enabled or not.
 */
using UnityEngine;
using UnityEngine.UI;

//Device buttons icons.
public class PlatformButton : MonoBehaviour
{
    //The type of button this is
    public PlatformButtonsManager.GamePadButtonType buttonAction = PlatformButtonsManager.GamePadButtonType.None;

    private UnityEngine.UI.Image buttonImage;

    private void Awake()
    {
        // Removing before adding leaves at most one copy of this handler on the static event.
        KeyBindingOption.ControllerChanged -= OnControllerChanged;
        KeyBindingOption.ControllerChanged += OnControllerChanged;
    }

    private void OnValidate()
    { 
        //Sets the correct sprite when changing through the inspector.
        UpdateSprite();
    }

    private void OnControllerChanged()
    {
        UpdateSprite();
        enabled = !enabled;
    }

    /**
	 * 
	 * Update the icon depending the action and device.
	 */
    public void UpdateSprite()
    {
        // The Image is fetched on first use, since OnValidate can call this before Awake has run.
        if (buttonImage == null)
        {
            buttonImage = GetComponent<Image>();
        }
            
        if (man.platformButtonsManager != null)
        {
            man.platformButtonsManager.UpdateSprites();

            Sprite newSprite = null;

            // None and any unlisted action leave newSprite null, and the current sprite is then
            // kept because only a non-null sprite is assigned.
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

            if (newSprite != null)
            {
                buttonImage.sprite = newSprite;
            }
        }
    }

    private void OnDestroy()
    {
        KeyBindingOption.ControllerChanged -= OnControllerChanged;
    }
}
