/*
 * Lights three switches in turn while the player is within distance of this object on the XZ
 * plane, then keeps all three off for one step before starting over. A float s climbs from 0 to 4,
 * and its floor chooses the step. Each step switches on at most one entry of switchOrder through
 * SetState and forwards the step to this object's Animator. Leaving the range resets s and t and
 * turns every switch off.
 */
using UnityEngine;

public class SwitchSolutionManager : MonoBehaviour
{
    /// <summary>
    /// Must hold at least three objects carrying SwitchSolution; only the first three are driven.
    /// </summary>
    public GameObject[] switchOrder;
    public float distance;
    int state;
    float s;
    float t;
    private Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        // This 5 is overwritten by the first Update, whether the player is in range or not.
        state = 5;
        s = 0;
        t = 0;
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isNear(transform, distance))
        {
            // The s from the previous frame selects this frame's step; for example, s = 1.7 runs
            // step 1.
            state = Mathf.FloorToInt(s);
            anim.SetInteger("State", state);
            if (state == 0)
            {
                switchOrder[0].GetComponent<SwitchSolution>().SetState(1);
                switchOrder[1].GetComponent<SwitchSolution>().SetState(0);
                switchOrder[2].GetComponent<SwitchSolution>().SetState(0);
                
                // Mathf.Lerp clamps t, so s stops at the next integer and the step advances once t
                // reaches 1. Since t grows by Time.deltaTime, that is about one second per step.
                s = Mathf.Lerp(0, 1, t);

            }
            else if (state == 1)
            {
                switchOrder[0].GetComponent<SwitchSolution>().SetState(0);
                switchOrder[1].GetComponent<SwitchSolution>().SetState(1);
                switchOrder[2].GetComponent<SwitchSolution>().SetState(0);
                s = Mathf.Lerp(1, 2, t);

            }
            else if (state == 2)
            {
                switchOrder[0].GetComponent<SwitchSolution>().SetState(0);
                switchOrder[1].GetComponent<SwitchSolution>().SetState(0);
                switchOrder[2].GetComponent<SwitchSolution>().SetState(1);
                s = Mathf.Lerp(2, 3, t);
            }

            else if (state == 3)
            {
                switchOrder[0].GetComponent<SwitchSolution>().SetState(0);
                switchOrder[1].GetComponent<SwitchSolution>().SetState(0);
                switchOrder[2].GetComponent<SwitchSolution>().SetState(0);

                s = Mathf.Lerp(3, 4, t);

                // Reaching 4 wraps s to 0, so the cycle restarts at the first switch.
                if (s >= 4)
                {
                    s = 0;
                }
            }

            if (t > 1)
            {
                t = 0;
            }

            t += Time.deltaTime;
        }

        else
        {
            state = 0;
            s = 0;
            t = 0;
            switchOrder[0].GetComponent<SwitchSolution>().SetState(0);
            switchOrder[1].GetComponent<SwitchSolution>().SetState(0);
            switchOrder[2].GetComponent<SwitchSolution>().SetState(0);
        }
    }

    bool isNear(Transform obj, float distance)
    {
        // Only X and Z are compared, and squared lengths avoid a square root. For example,
        // distance 3 accepts a player 2 and 2 away, because 8 ≤ 9.
        if ((new Vector2(man.player.transform.position.x - obj.position.x, man.player.transform.position.z - obj.position.z).sqrMagnitude <= (distance * distance)))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
