/*
 * Turns a switch on or off by checking whether a sphere cast from the switch reaches the
 * light-source object, and reports each change to the SwitchManager on the parent object. Each
 * frame, Update first runs CheckMoonlight, which raises updateStatus only when what the cast sees
 * disagrees with the current state. A three-state machine then consumes that flag: 0 is off and
 * black, 1 is on and white, 2 is lit but still waiting for the player and grey. The trigger
 * callbacks keep playerIsOnSwitch current for state 2, and Start finds the manager once.
 */
using UnityEngine;

public class MoonlightSwitch : MonoBehaviour
{
    public bool activateByPlayer;
    public Transform lightSource;

    /// <summary>
    /// 0 is off, 1 is on and 2 is lit but not yet stood on; only Update changes it.
    /// </summary>
    int state;
    Renderer rend;
    SwitchManager switchMan;

    /// <summary>
    /// Set by CheckMoonlight and cleared by each of the three On* handlers after a transition has
    /// been taken.
    /// </summary>
    bool updateStatus;
    bool playerIsOnSwitch;

    [Range(0f, 2f)]
    public float radius = 1f;
    Vector3 contactPosition;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawLine(transform.position, lightSource.position);
        Gizmos.color = new Color(1f, 1f, 1f, 0.5f);
        Gizmos.DrawSphere(transform.position, radius);
        Gizmos.DrawSphere(contactPosition, radius);
    }

    void Start()
    {
        rend = GetComponent<Renderer>();
        switchMan = transform.parent.gameObject.GetComponent<SwitchManager>();
    }

    void Update()
    {
        CheckMoonlight();

        if (state == 0)
        {
            rend.material.color = Color.black;

            if (updateStatus)
            {
                // With activateByPlayer, light alone only arms the switch, and the player standing
                // on it then turns it on from state 2.
                if (activateByPlayer)
                {
                    state = 2;
                    OnEnableSwitch();
                }
                else
                {
                    state = 1;
                    OnActivate();
                }
            }
        }
        else if (state == 1)
        {
            rend.material.color = Color.white;

            if (updateStatus)
            {
                state = 0;
                OnDeactivate();
            }
        }
        else if (state == 2)
        {
            rend.material.color = Color.grey;

            // The !updateStatus test means that if the light was lost this frame, the deactivate
            // branch below wins over the player's presence.
            if (playerIsOnSwitch && !updateStatus)
            {
                state = 1;
                OnActivate();
            }

            if (updateStatus)
            {
                state = 0;
                OnDeactivate();
            }
        }
    }

    void CheckMoonlight()
    {
        RaycastHit ray;
        // If the cast hits nothing at all, updateStatus is left unchanged, so the switch keeps its
        // current state.
        if (Physics.SphereCast(transform.position, radius, lightSource.position - transform.position, out ray))
        {
            contactPosition = ray.point;
            // The light counts as reached only when the first collider hit has the same name as
            // lightSource; any other collider in between counts as blocked.
            if (ray.collider.name == lightSource.name)
            {
                if (state == 0)
                {
                    updateStatus = true;
                }
            }
            else
            {
                if (state == 1 || state == 2)
                {
                    updateStatus = true;
                }
            }
        }
    }

    void OnActivate()
    {
        switchMan.AddToActivatedSwitches(gameObject);
        updateStatus = false;
    }

    void OnDeactivate()
    {
        switchMan.DeleteFromActivatedSwitches(gameObject);
        updateStatus = false;
    }

    void OnEnableSwitch()
    {
        switchMan.DeleteFromActivatedSwitches(gameObject);
        updateStatus = false;
    }

    protected virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            playerIsOnSwitch = true;
        }
    }

    protected virtual void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            playerIsOnSwitch = false;
        }
    }
}
