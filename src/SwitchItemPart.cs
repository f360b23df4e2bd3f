/*
 * A collectible item part. On player contact it plays effects, reparents under the item manager's
 * parts parent, reports itself collected and starts two coroutines. CollectAnimation spirals the
 * part to its slot and then sets collected, so Update keeps it lerping after the player.
 * CheckIfPlayerDiesAfterCollectingItem saves the pickup only after ten safe frames, and if the
 * player dies first it restores the part to its starting place. Start captures startingPosition
 * and originalParent, which ResetPosition needs later, and collectedPosition is the manager slot
 * index, with -1 meaning no slot.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SwitchItemPart : MonoBehaviour
{
    SwitchItemsManager itemMan;
    public ItemType itemType;
    public int itemNumber;

    /// <summary>
    /// Slot index into the manager's item positions and rotations; -1 means no slot has been
    /// assigned.
    /// </summary>
    [SerializeField] int collectedPosition = -1;
    public bool hasWireframe;

    [Header("Death check:")]
    public bool uncollectItem;
    public float checkDuration = 10;
    /// <summary>
    /// Becomes true after CollectAnimation finishes or after SetCollected(true); while it is set,
    /// Update follows the slot.
    /// </summary>
    bool collected;
    bool placedInSwitch;
    /// <summary>
    /// When ReparentInSwitch sets this, Start leaves the parent alone even for collected or placed
    /// parts.
    /// </summary>
    bool reparentedInSwitch;
    /// <summary>
    /// Start overwrites this with a random value from 6 to 12, so different parts trail at
    /// different rates.
    /// </summary>
    float positionLerpSpeed = 10;

    Vector3 startingPosition;
    Transform originalParent;
    Coroutine animationCoroutine;
    Coroutine itemCoroutine;

    public enum ItemType { Main, Extra }

    private void OnTriggerEnter(Collider c)
    {
        if (c.CompareTag("Player"))
        {
            // Contacts are ignored while the player manager's hasJustDiedForItemControl flag is
            // set.
            if (!man.playerManager.hasJustDiedForItemControl)
            {
                man.fmodEventsManager.PlayOneShotEvent(man.fmodEventsManager.itemsAndSwitches.itemCollect, transform.position);
                GameObject effect = Instantiate(itemMan.itemParticles.gameObject, transform.position, transform.rotation);
                effect.SetActive(true);
                effect.GetComponent<ParticleSystem>().Play();

                if (man.gameDataManager.playingGamePlus)
                {
                    // The part is reparented to the parts parent for the current game mode, and
                    // only if it is not already under it.
                    if (!transform.parent.Equals(itemMan.itemPartsPlusParent))
                    {
                        transform.SetParent(itemMan.itemPartsPlusParent);
                    }
                }
                else
                {
                    if (!transform.parent.Equals(itemMan.itemPartsParent))
                    {
                        transform.SetParent(itemMan.itemPartsParent);
                    }
                }

                itemMan.ItemPartCollected(itemNumber, false);

                // A new pickup stops any earlier animation and restarts from the current
                // transform.
                StopCollectAnimationCoroutine();

                animationCoroutine = StartCoroutine(CollectAnimation());

                // Disabling the collider blocks a second pickup until the failure path of the
                // death check re-enables it.
                GetComponent<SphereCollider>().enabled = false;

                // Only one death check runs per part; a new pickup replaces the previous one.
                if (itemCoroutine != null)
                {
                    StopCoroutine(itemCoroutine);
                }

                itemCoroutine = StartCoroutine(CheckIfPlayerDiesAfterCollectingItem());
                man.rumbleManager.DoThisRumble(RumbleManager.RumbleTypes.ItemCollect, false);
            }
        }
    }

    private void Start()
    {
        startingPosition = transform.position;
        originalParent = transform.parent;

        if (itemMan == null)
        {
            itemMan = man.currentSceneSetup.levelItemsManager;
        }

        // Parts already collected or placed when Start runs go under the parts parent for the
        // current mode, unless a switch has reparented them.
        if (collected || placedInSwitch)
        {
            if (!reparentedInSwitch)
            {
                if (man.gameDataManager.playingGamePlus)
                {
                    transform.SetParent(itemMan.itemPartsPlusParent);
                }
                else
                {
                    transform.SetParent(itemMan.itemPartsParent);
                }
            }
        }

        positionLerpSpeed = Random.Range(6f, 12f);
    }

    private void Update()
    {
        if (collected)
        {
            // The lerp factor depends on frame time: each frame closes positionLerpSpeed times
            // deltaTime of the remaining gap, so speed 10 at 60 fps closes about a sixth per
            // frame.
            Vector3 realTargetNextPosition = Vector3.Lerp(transform.position, itemMan.GetItemPosition(collectedPosition), positionLerpSpeed * Time.deltaTime);
            Quaternion realTargetNextRotation = Quaternion.Lerp(transform.rotation, man.player.transform.rotation, positionLerpSpeed * Time.deltaTime);
            transform.SetPositionAndRotation(realTargetNextPosition, realTargetNextRotation);
        }
    }

    IEnumerator CheckIfPlayerDiesAfterCollectingItem()
    {
        bool success = false;
        int confirms = 0;

        // The loop needs ten frames where ShouldConfirmItem holds, not necessarily in a row;
        // frames that neither confirm nor show a death just wait, and a death flag seen first ends
        // it as a failure.
        while (confirms < 10)
        {
            if (ShouldConfirmItem())
            {
                confirms++;
                success = true;
            }
            else if (man.playerManager.hasJustDiedForItemControl)
            {
                success = false;
                break;
            }
            yield return null;
        }

        if (success)
        {
            TriggerItemPartCollected();
        }
        else
        {
            // On failure the restore waits for hasJustDied, so the part reappears at its start
            // only once the death has registered.
            while (!man.playerManager.hasJustDied)
            {
                yield return null;
            }

            StopCollectAnimationCoroutine();

            man.fmodEventsManager.PlayOneShotEvent(man.fmodEventsManager.itemsAndSwitches.switchSystemOff, transform.position);

            // Turns the renderer, collider and children back on, returns the part to its start and
            // parent at unit scale, removes it from the collected list and resumes the spin.
            GetComponent<MeshRenderer>().enabled = true;
            GetComponent<SphereCollider>().enabled = true;

            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }

            ResetPosition();

            transform.localScale = new Vector3(1, 1, 1);

            itemMan.ItemPartUncollected(itemNumber);

            GetComponent<ItemFloatSpin>().enabled = true;
        }

        // Cleared so that a later pickup finds no death check running.
        itemCoroutine = null;
    }

    bool ShouldConfirmItem()
    {
        PlayerManager.PlayerStates states = man.playerManager.States;
        // Confirmation needs the player grounded, not in danger and with none of the four death
        // flags set.
        bool value = states.isGrounded && !states.isInDanger && !(man.playerManager.hasJustDiedForItemControl || man.playerManager.hasJustDied || states.isDead || states.isDeadByFall);
        return value;
    }

    void TriggerItemPartCollected()
    {
        // Main parts that have no slot yet are reported collected again, and the save records
        // index itemNumber - 1, so itemNumber 3 saves at index 2.
        if (itemType == ItemType.Main && collectedPosition < 0)
        {
            itemMan.ItemPartCollected(itemNumber, false);
        }

        man.gameDataManager.SetItemCaught(itemNumber - 1, this.itemType.Equals(ItemType.Extra), true, !man.gameDataManager.doNotSave);
    }

    IEnumerator CollectAnimation()
    {
        GetComponent<ItemFloatSpin>().enabled = false;

        bool animating = true;
        float t = 0;

        Vector3 initialScale = transform.localScale;
        // Follow mode replaces followScale with a fixed scale of 0.2.
        Vector3 finalScale = Vector3.one * itemMan.followScale;
        if (itemMan.animationType.Equals(SwitchItemsManager.AnimationType.Follow))
        {
            finalScale = new Vector3(0.2f, 0.2f, 0.2f);
        }
        Vector3 centerPosition = Vector3.zero;

        Vector3 initialDirectionVector = man.playerManager.transform.forward;
        Quaternion initialRotation = transform.rotation;
        int direction = 1;

        while (animating)
        {
            // The centre is read again each frame, so the spiral tracks a moving player or slot.
            switch (itemMan.animationType)
            {
                case SwitchItemsManager.AnimationType.Center:
                    centerPosition = man.playerManager.GetCenter();
                    break;
                case SwitchItemsManager.AnimationType.Follow:
                    centerPosition = itemMan.GetItemPosition(collectedPosition);
                    break;
                default:
                    centerPosition = man.playerManager.GetCenter();
                    break;
            }

            // The start offset, two units along the player's initial forward, shrinks to zero
            // while turning once about the player's up axis, and a sine arc adds lift; at t 0.5
            // the offset is one unit, turned 180 degrees, plus two units up.
            Vector3 newPos = centerPosition + Quaternion.AngleAxis(t * 360, direction * man.playerManager.transform.up) * Vector3.Lerp(initialDirectionVector * 2, Vector3.zero, t);
            newPos += Mathf.Sin(t * 180 * Mathf.Deg2Rad) * 2 * man.playerManager.transform.up;

            Quaternion newRot = Quaternion.Lerp(initialRotation, itemMan.GetItemRotation(collectedPosition), t);

            transform.SetPositionAndRotation(newPos, newRot);

            transform.localScale = Vector3.Lerp(initialScale, finalScale, itemMan.collectItemScaleCurve.Evaluate(t));

            // t advances by one per second, so the animation lasts about one second.
            t += 1 * Time.deltaTime;

            if (t >= 1)
            {
                t = 1;
                animating = false;
            }
            yield return null;
        }

        // The part snaps to the last computed centre and the slot rotation, then setting collected
        // hands control to Update.
        transform.SetPositionAndRotation(centerPosition, itemMan.GetItemRotation(collectedPosition));

        transform.localScale = finalScale;

        collected = true;

        // The children are hidden once the part reaches its slot.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void SetCollected(bool state)
    {
        collected = state;

        if (state)
        {
            GetComponent<ItemFloatSpin>().enabled = false;

            if (itemMan == null)
            {
                itemMan = man.currentSceneSetup.levelItemsManager;
            }

            // The slot is the index that the manager's GetItemPositionIndex returns.
            ResetCollectedPosition(itemMan.GetItemPositionIndex());
        }
        else
        {
            collectedPosition = -1;
        }
    }

    public bool GetCollected()
    {
        return collected;
    }

    public void ResetPosition()
    {
        transform.position = startingPosition;

        // The part returns to originalParent only when that is not the parts parent for the
        // current mode; otherwise it keeps its current parent.
        if (man.gameDataManager.playingGamePlus)
        {
            if (!originalParent.Equals(itemMan.itemPartsPlusParent))
            {
                gameObject.transform.SetParent(originalParent);
            }
        }
        else
        {
            if (!originalParent.Equals(itemMan.itemPartsParent))
            {
                gameObject.transform.SetParent(originalParent);
            }
        }
    }

    public void ResetCollectedPosition(int newIndex)
    {
        collectedPosition = newIndex;
    }

    public void SetPlacedInSwitch(bool placed)
    {
        placedInSwitch = placed;
    }

    public void ReparentInSwitch(Transform parent, bool reparentInSwitch = false)
    {
        // reparentInSwitch defaults to false, which lets a later Start reparent the part again.
        transform.SetParent(parent);

        this.reparentedInSwitch = reparentInSwitch;
    }

    public void StopCollectAnimationCoroutine()
    {
        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
        }
    }
}
