/*
 * When a collider tagged Player enters this box trigger, every direct child of this object is
 * switched on; with onlyTriggerOnce set, only the first such entry does it.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ActivateChildrenOnTriggerEnter : MonoBehaviour
{

    public bool onlyTriggerOnce;
    bool hasTriggered;


    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player"))
        {
            if ((onlyTriggerOnce && !hasTriggered) || !onlyTriggerOnce)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    transform.GetChild(i).gameObject.SetActive(true);
                }
                hasTriggered = true;
            }
        }
    }
}
