/*
 * Handles a collectable part whose pickup only counts if the player survives. Touching it plays a
 * sound, spawns a copy of the ItemManager's particles and hides the mesh and children.
 * CheckIfPlayerDiesAfterCollectingItem then either restores the part or commits it through
 * TriggerItemPartCollected. That method records the part in the game data and tells the
 * ItemManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemPart : MonoBehaviour
{
    ItemManager itemMan;

    public enum ItemType { Main, Extra }
    public ItemType itemType = ItemType.Main;
    public int itemNumber;
    public AudioSource itemSound;
    public AudioSource itemSoundBad;
    public bool hasWireframe;

    [Header("Death check:")]
    public bool uncollectItem = false;
    public Coroutine coroutine;
    public float checkDuration = 10f;

    private void OnTriggerEnter(Collider c)
    {
        if (c.gameObject.name == "Player")
        {
            itemSound.PlayOneShot(itemSound.clip);           

            GameObject o = Instantiate(itemMan.itemParticles.gameObject, transform.position, transform.rotation);
            o.SetActive(true);
            o.GetComponent<ParticleSystem>().Play();

            GetComponent<MeshRenderer>().enabled = false;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }

            // Another touch does not restart a pending check. The field is cleared at the end, so
            // a restored part can be picked up again.
            if(coroutine == null)
                coroutine = StartCoroutine(CheckIfPlayerDiesAfterCollectingItem());
        }
    }

    IEnumerator CheckIfPlayerDiesAfterCollectingItem()
    {
        // A part picked up on the ground is committed at once. In the air, each frame checks for
        // death, which restores the part, or landing, which commits it. If a positive
        // checkDuration runs out first, the last check left uncollectItem false, so the part
        // commits.
        if(!man.playerManager.States.isGrounded)
        {
            float elapsed = 0f;

            bool continueWaiting = true;
            while(elapsed < checkDuration && continueWaiting)
            {
                elapsed += Time.deltaTime;

                if(man.playerManager.hasJustDied)
                {
                    uncollectItem = true;
                    continueWaiting = false;
                }
                else if(man.playerManager.States.isGrounded)
                {
                    uncollectItem = false;
                    continueWaiting = false;
                }
                else
                {
                    uncollectItem = false;
                    continueWaiting = true;
                }

                yield return null;
            }
        }
        else
        {
            uncollectItem = false;
        }

        if(uncollectItem)
        {
            itemSoundBad.PlayOneShot(itemSoundBad.clip);
            GetComponent<MeshRenderer>().enabled = true;
            for(int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }
        else
        {
            TriggerItemPartCollected();
            if(hasWireframe)
            {
                GameObject.Find(gameObject.name + " Wireframe Vectrosity Line").SetActive(false);
            }
            gameObject.SetActive(false);
        }

        coroutine = null;
    }

    public void TriggerItemPartCollected()
    {
        // itemNumber counts from 1, so item 1 is stored at index 0. The second argument says
        // whether it is an extra item.
        man.gameDataManager.SetItemCaught(itemNumber - 1, itemType.Equals(ItemType.Extra), true);

        if(itemType == ItemType.Main)
            itemMan.ItemPartCollected(itemNumber);
        else
            itemMan.ExtraItemCollected(itemNumber);
    }

    void Start()
    {
        if(!itemMan)
        {
            // The manager is looked up by object name only when none was assigned.
            itemMan = GameObject.Find("Item Manager").GetComponent<ItemManager>();
        }
    }
}
