/*
 * On trigger entry, an object named DoorTop ends the scene toward nextLevel through
 * man.levelsManager; any other door moves the entering object to target's position and rotation
 * and sets its PlayerManager normal to target's up.
 */
using UnityEngine;

public class Door : MonoBehaviour
{

    private void Awake()
    {

    }

    public int nextLevel;
    public LevelsManager.FadeType fadeType;
    public Transform target;
    
    private void OnTriggerEnter(Collider other)
    {
        if(this.name == "DoorTop")
        {
            man.levelsManager.EndSceneTrigger(nextLevel, fadeType, false, man.levelsManager.GetActiveSceneIndex(), 1f);
        }
        else
        {
            other.gameObject.transform.position = target.position;
            other.gameObject.transform.rotation = target.rotation;
            other.gameObject.GetComponent<PlayerManager>().SetNormal(target.transform.up);
        }
    }
}
