/*
 * Animates a collected item toward the player and keeps it there. On pickup the item registers
 * with the ItemCollectAnimationManager on its parent, which gives it a slot index, and then
 * spirals in for one second. Afterwards Update eases it each frame toward the player's centre or
 * toward its slot, depending on the manager's animationType.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemCollectAnimation : MonoBehaviour
{    
    private ItemCollectAnimationManager animationMan;
    private bool collected = false;
    private int collectedPosition;
    /// <summary>
    /// Start replaces this with a random value from 6 to 12, so collected items trail at slightly
    /// different rates.
    /// </summary>
    private float positionLerpSpeed = 10f;

    private void OnTriggerEnter(Collider c)
    {
        if(c.gameObject.name == "Player")
        {
            StartCoroutine(CollectAnimation());
            // Turning off the collider stops a second entry from restarting the animation and
            // registering the item twice.
            GetComponent<SphereCollider>().enabled = false;
        }
    }

    IEnumerator CollectAnimation()
    {
        animationMan.AddCollectedItemToList (transform);
        // Read right after adding, count minus one is this item's own place in the list, which is
        // the slot it follows in Follow mode.
        collectedPosition = animationMan.GetItemPositionIndex();

        bool animating = true;
        float t = 0f;

        Vector3 initialScale = transform.localScale;
        Vector3 finalScale = new Vector3(0.2f, 0.2f, 0.2f);

        Vector3 centerPosition = Vector3.zero;

        int direction;
        if(Random.value < 0.5f)
            direction = 1;
        else
            direction = -1;

        while(animating)
        {
            switch(animationMan.animationType)
            {
                case ItemCollectAnimationManager.AnimationType.Center:
                    centerPosition = man.playerManager.GetCenter();
                    break;
                case ItemCollectAnimationManager.AnimationType.Follow:
                    centerPosition = animationMan.GetItemTransformPositionByIndex(collectedPosition).position;
                    break;
                default:
                    centerPosition = man.playerManager.GetCenter();
                    break;
            }

            // The offset starts 5 units along world forward and shrinks to zero while turning t
            // times 360 degrees around the player's up, clockwise or counter-clockwise at random.
            // At t 0.5 it is 2.5 units out and half a turn round, and the sine term lifts it the
            // full 2 units.
            transform.position = centerPosition + (Quaternion.AngleAxis(t * 360f, direction * man.playerManager.transform.up) * Vector3.Lerp(Vector3.forward * 5f, Vector3.zero, t));
            transform.position += Mathf.Sin(t * 180f * Mathf.Deg2Rad) * 2f * man.playerManager.transform.up;
            transform.localScale = Vector3.Lerp(initialScale, finalScale, t);

            // t grows by frame time, so the spiral lasts about one second.
            t += 1f * Time.deltaTime;
            if(t >= 1)
            {
                t = 1f;
                animating = false;
            }

            yield return null;
        }

        transform.position = centerPosition;
        transform.localScale = finalScale;

        collected = true;

        for(int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    void Start()
    {
        animationMan = transform.parent.GetComponent<ItemCollectAnimationManager>();
        positionLerpSpeed = Random.Range(6f, 12f);
    }

    void Update()
    {
        if(collected)
        {
            Vector3 targetPosition;
            switch(animationMan.animationType)
            {
                case ItemCollectAnimationManager.AnimationType.Center:
                    targetPosition = man.playerManager.GetCenter();
                    break;
                case ItemCollectAnimationManager.AnimationType.Follow:
                    targetPosition = animationMan.GetItemTransformPositionByIndex(collectedPosition).position;
                    break;
                default:
                    targetPosition = man.playerManager.GetCenter();
                    break;
            }
            // Each frame covers positionLerpSpeed times frame time of the remaining gap, so the
            // motion slows as the item nears its target.
            transform.position = Vector3.Lerp(transform.position, targetPosition, positionLerpSpeed * Time.deltaTime);
        }
    }
}
