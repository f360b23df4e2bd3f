/*
 * A glowing switch that turns on when an item part is placed on it, rather than when its charge
 * completes. While the player stands on it, the action button either places the first collected
 * part from the SwitchItemsManager or takes back the last placed one. CheckNumberOfItems then
 * activates the switch when itemsPlaced reaches numberOfItems and switches it off otherwise. The
 * CounterUp override only drives the charging glow and never activates the switch.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwitchGlowWithItems : SwitchGlow
{
    [Header("Items properties:")]
    public SwitchItemsManager switchItemsMan;
    Transform itemPlacement;
    public RumbleManager.RumbleTypes myRumbleType;

    /// <summary>
    /// The number of parts needed to turn the switch on; nothing here changes it from one.
    /// </summary>
    int numberOfItems = 1;
    public List<GameObject> itemsPlaced = new List<GameObject>();

    protected override void Start()
    {
        base.Start();
    }

    protected override void PlayerIsOnSwitch()
    {
        if (playerIsOnSwitch && isInteractable)
        {
            // Charging still runs, but only for the glow, and it is capped by the CounterUp
            // override.
            CounterUp();
            if (man.inputManager.GetActionButtonDown())
            {
                // A press places a part when the player holds one and there is room left, and
                // takes a part back when the switch is full.
                if (switchItemsMan.collectedItemPartsGO.Count > 0 && itemsPlaced.Count < numberOfItems)
                {
                    PlaceItemOnSwitch();
                }
                else if (itemsPlaced.Count == numberOfItems)
                {
                    TakeItemFromSwitch();
                }
            }
        }
    }

    protected override void PlayerIsNotOnSwitch()
    {
        // Once on, the switch is no longer in state 2, so taking the item back is handled here
        // instead.
        if (state == 1)
        {
            if (playerIsOnSwitch && isInteractable)
            {
                if (man.inputManager.GetActionButtonDown() && itemsPlaced.Count == numberOfItems)
                {
                    TakeItemFromSwitch();
                }
            }
        }
    }

    public void PlaceItemOnSwitch()
    {
        if (switchItemsMan.collectedItemPartsGO.Count > 0)
        {
            if (!man.playerManager.States.isInCutscene)
            {
                // The placed part moves to the child named Item Placement Position, which must
                // exist.
                itemPlacement = transform.Find("Item Placement Position");

                GameObject newPlacedItem = switchItemsMan.collectedItemPartsGO[0].gameObject;

                // The part is removed from the manager's collected list by its itemNumber before
                // it is placed.
                switchItemsMan.ItemPartUncollected(newPlacedItem.GetComponent<SwitchItemPart>().itemNumber);

                newPlacedItem.transform.position = itemPlacement.position;

                itemsPlaced.Add(newPlacedItem);

                man.rumbleManager.DoThisRumble(myRumbleType, false);
            }
        }
        // On/off is recomputed from the count whether or not a part was actually moved, for
        // example during a cutscene.
        CheckNumberOfItems();
    }

    public void TakeItemFromSwitch()
    {
        if (itemsPlaced.Count > 0)
        {
            if (!man.playerManager.States.isInCutscene)
            {
                // Parts come back in last-in, first-out order.
                GameObject lastPlacedItem = itemsPlaced[itemsPlaced.Count - 1].gameObject;

                switchItemsMan.ItemPartCollected(lastPlacedItem.GetComponent<SwitchItemPart>().itemNumber, false);

                itemsPlaced.RemoveAt(itemsPlaced.Count - 1);
            }
        }
        CheckNumberOfItems();
    }

    void CheckNumberOfItems()
    {
        bool isOn = (numberOfItems == itemsPlaced.Count);

        if (isOn)
        {
            if (state != 1)
            {
                Activate();
            }
        }
        else
        {
            if (state != 0)
            {
                // A zero timeout turns the switch off after a zero-second wait, and the switch
                // also removes itself from the manager.
                StartCoroutine(SwitchOff(false, 0));
            }
        }
    }

    protected override void CounterUp()
    {
        if (counter >= chargeDuration)
        {
            // Clamping instead of calling Activate means that standing on the switch alone never
            // turns it on.
            counter = chargeDuration;
        }
        else
        {
            counter += chargeSpeed * Time.deltaTime;
        }
    }
}
