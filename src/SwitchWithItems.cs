/*
 * Extends SwitchBasic into a switch that turns on only while the required number of collected item
 * parts sit on it, which is one here. Pressing the action button while the player is on the switch
 * moves the first collected part from the item manager onto the switch's placement point. When the
 * switch is already full, the same press returns the most recently placed part. After each place
 * or take attempt, CheckNumberOfItems activates the switch when it is full and starts SwitchOff
 * otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwitchWithItems : SwitchBasic
{
	[Header("Items properties:")]
	public SwitchItemsManager switchItemsMan;
	Transform itemPlacement;
	public List<GameObject> itemsPlaced = new List<GameObject>();
    /// <summary>
    /// Parts required for activation; fixed at 1, so a single placed part fills the switch.
    /// </summary>
    int numberOfItems = 1;

	//-----------------------
	// INIT
	//-----------------------
	protected override void Start()
	{
		base.Start();
	}
    //-----------------------
    // PLAYER IS ON SWITCH
    //-----------------------
    protected override void PlayerIsOnSwitch() 
    {
        if(playerIsOnSwitch && isInteractable && man.inputManager.GetActionButtonDown())
        {
            // Placing needs at least one collected part and a free slot; otherwise a full switch
            // hands its part back.
            if(switchItemsMan.collectedItemPartsGO.Count > 0 && itemsPlaced.Count < numberOfItems)
            {
                PlaceItemOnSwitch();
            }
            else if(itemsPlaced.Count == numberOfItems)
            {
                TakeItemFromSwitch();
            }   
        }
	}
    //-----------------------
    // PLAYER IS NOT ON THE SWITCH
    //-----------------------
	protected override void PlayerIsNotOnSwitch() 
    {
        // In state 1 the button can still take the part back when the switch is full and the
        // player flag is set.
        if (state == 1)
        {
            if(playerIsOnSwitch && isInteractable && man.inputManager.GetActionButtonDown() && itemsPlaced.Count == numberOfItems)
            {
                TakeItemFromSwitch();
            }
        }
        else
        {
            // Do nothing
        }
	}
    //------------------------
    // PLACE ITEM ON THE SWITCH
    //------------------------
    public void PlaceItemOnSwitch()
    {
		if(switchItemsMan.collectedItemPartsGO.Count > 0)
        { 
            if(!man.playerManager.States.isInCutscene)
            {               
                // Set position of the item part
                itemPlacement = transform.Find("Item Placement Position");
                // Always uses the first collected part; the placement point is the child named
                // Item Placement Position, looked up on each call.
                GameObject itemPart = switchItemsMan.collectedItemPartsGO[0].gameObject;
             
                // Remove item from inventory
                switchItemsMan.ItemPartUncollected(itemPart.GetComponent<SwitchItemPart>().itemNumber);

                // Move item to the switch
                itemPart.transform.position = itemPlacement.position;
                
                // Add item to content list
                itemsPlaced.Add(itemPart);
            }
        }

        // Runs even when nothing was placed, for example during a cutscene, so the current count
        // is re-checked either way.
        CheckNumberOfItems();
    }

    //-----------------------
    // TAKE ITEM FROM THE SWITCH
    //-----------------------
    public void TakeItemFromSwitch()
    {
        if(itemsPlaced.Count > 0)
        {
            if(!man.playerManager.States.isInCutscene)
            {
                // Takes the last placed part, so parts come back in reverse order of placement.
                GameObject itemPart = itemsPlaced[itemsPlaced.Count - 1].gameObject;

                switchItemsMan.ItemPartCollected(itemPart.GetComponent<SwitchItemPart>().itemNumber, false);
                itemsPlaced.RemoveAt(itemsPlaced.Count - 1);
            }
        }
        
        CheckNumberOfItems();
    }
    //--------------------------
    // CHECK NUMBER OF ITEM PARTS THAT ARE PLACED ON THE SWITCH
    //--------------------------
    void CheckNumberOfItems()
    {
        bool condition = numberOfItems == itemsPlaced.Count;

        if (condition)
        {
            // Activate is skipped when already in state 1 and SwitchOff when in state 0, so
            // repeated checks don't retrigger them.
            if(state != 1)
            {
                Activate();
            }
        }
        else
        {
            if(state != 0)
			{
				StartCoroutine(SwitchOff(false, 0));
			}
        }
    }
}
