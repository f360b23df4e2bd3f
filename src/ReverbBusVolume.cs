/*
 * Turns a cave reverb snapshot on while the player is inside this box trigger. On enter it plays
 * the reverb-control snapshot event through the events manager and keeps the instance; on exit or
 * when disabled it triggers the event's cue, letting the event move past its sustain point. Gizmos
 * show the box in the editor.
 */
using UnityEngine;
using FMOD.Studio;
using UnityEngine.Rendering.PostProcessing;

public class ReverbBusVolume : MonoBehaviour
{
    public enum BusType
    {
        None,
        CaveReverb
    }

    public BusType busType;

    EventInstance eventInstance;

    [Range(0f, 1f)]
    public float reverbValue = 1; 

    [Header("Gizmo options:")]
    public bool solidColor = true;
    Color bodyColor = new Color(0.2f, 0.4f, 1.0f, 0.3f);
    Color outlineColor = new Color(0.2f, 0.4f, 1.0f, 1f);

    void OnDrawGizmos()
    {
        if (GetComponent<BoxCollider>() is BoxCollider col)
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            if (solidColor)
            {
                Gizmos.color = bodyColor;
                Gizmos.DrawCube(col.center, col.size);
            }
            Gizmos.color = outlineColor;
            Gizmos.DrawWireCube(col.center, col.size);
        }
    }

    void OnDrawGizmosSelected()
    {
        if (GetComponent<BoxCollider>() is BoxCollider col)
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = Color.white;
            Gizmos.DrawWireCube(col.center, col.size);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            switch (busType)
            {
                case BusType.None:
                    break;
                case BusType.CaveReverb:
                    // The instance comes back by reference so the exit and disable handlers reach
                    // the same event.
                    man.fmodEventsManager.PlayOneShotEventAndReturnInstance(man.fmodEventsManager.snapshotEvents.reverbControl, Vector3.zero, ref eventInstance, false, false);
                    break;
                default:
                    break;
            }
        }
    }


    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            switch (busType)
            {
                case BusType.None:
                    break;
                case BusType.CaveReverb:
                    // Guarded so an exit with no prior entry does nothing.
                    if (eventInstance.isValid())
                        eventInstance.triggerCue();
                    break;
                default:
                    break;
            }
        }
    }

    void OnDisable()
    {
        // Also covers the volume being disabled while the player is still inside.
        if (eventInstance.isValid())
        {
            eventInstance.triggerCue();
        }
    }
}
