/*
 * Holds the slots that collected items follow, and shows them on demand. Start stores each child
 * of itemPositionsGO with its local position and folds it onto the parent. The item button or
 * triggerItemVisualization spreads the slots out, holds them for two seconds and folds them back.
 * ItemCollectAnimation registers items here and reads slots by index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemCollectAnimationManager : MonoBehaviour
{
    public enum AnimationType {Center, Follow}
    public AnimationType animationType;

    public Transform itemPositionsGO;

    Transform[] itemsPositions;
    Vector3[] itemsOriginalPositions;

    List<Transform> collectedItems = new List<Transform>();

    public bool triggerItemVisualization;

    void Start()
    {
        itemsOriginalPositions = new Vector3[itemPositionsGO.childCount];
        itemsPositions = new Transform[itemPositionsGO.childCount];

        for(int i = 0; i < itemPositionsGO.childCount; i++)
        {
            itemsPositions[i] = itemPositionsGO.GetChild(i);
            itemsOriginalPositions[i] = itemsPositions[i].localPosition;
            itemsPositions[i].localPosition = Vector3.zero;
        }
    }

    void Update()
    {
        if(triggerItemVisualization || man.inputManager.GetItemButtonDown())
        {
            triggerItemVisualization = false;
            
            // A new request cancels a running display and starts again from the folded position.
            StopAllCoroutines();
            StartCoroutine(TriggerVisualization());
        }
    }

    IEnumerator TriggerVisualization()
    {
        float t = 0f;

        while(t <= 1f)
        {
            for(int i = 0; i < itemsPositions.Length; i++)
            {
                itemsPositions[i].localPosition = Vector3.Lerp(Vector3.zero, itemsOriginalPositions[i], t);
            }

            // t grows by three per second, so each spread or fold takes about a third of a second.
            // The loop after each one snaps the slots to their exact end positions.
            t += 3f * Time.deltaTime;

            yield return null;
        }

        for(int i = 0; i < itemsPositions.Length; i++)
        {            
            itemsPositions[i].localPosition = itemsOriginalPositions[i];
        }

        yield return new WaitForSeconds(2f);

        t = 0f;

        while(t <= 1f)
        {
            for(int i = 0; i < itemsPositions.Length; i++)
            {
                itemsPositions[i].localPosition = Vector3.Lerp(itemsOriginalPositions[i], Vector3.zero, t);
            }

            t += 3f * Time.deltaTime;

            yield return null;
        }

        for(int i = 0; i < itemsPositions.Length; i++)
        {
            itemsPositions[i].localPosition = Vector3.zero;
        }
    }

    public int GetItemPositionIndex()
    {
        // This is the index of the item added last, or -1 when the list is empty. It only matches
        // the caller's own item right after AddCollectedItemToList.
        return collectedItems.Count - 1;
    }

    public Transform GetItemTransformPositionByIndex(int i)
    {
        return itemsPositions[i];
    }

    public void AddCollectedItemToList(Transform item)
    {
        collectedItems.Add(item);
    }
}
