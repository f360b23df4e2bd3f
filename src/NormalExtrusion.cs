/*
 * Writes a material's _Amount and _Speed floats every frame, blending _Amount between startOffset
 * and endOffset when a run is started by TriggerAnimation or by setting triggerAnimation. Each run
 * moves t from 0 past 1 at speed per second, then flips state so the next run goes the other way.
 */
using UnityEngine;

public class NormalExtrusion : MonoBehaviour
{
    public bool triggerAnimation;
    private bool animationIsPlaying;
    public float startOffset;

    [Header("")]
    public int state;                                                // 0: init | 1: end
    public float t;
    public float amount;

    [Header("DECOMPOSITION ANIMATION PARAMS.:")]
    public float speed = 1.0f;
    public float endOffset = 1.0f;
    [Header("FLOATING ANIMATION PARAMS.:")]
    public float floatingSpeed = 1.0f;
    private Material mat;

    void Start()
    {
        triggerAnimation = false;
        animationIsPlaying = false;
        amount = 0.0f;
        mat = this.gameObject.GetComponent<Renderer>().material;
        state = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (triggerAnimation)
        {
            TriggerAnimation();
        }

        if (animationIsPlaying)
        {
            if (state == 0)
            {
                // The polynomial is smootherstep, 6t^5 - 15t^4 + 10t^3. At t=0.5 it gives 0.5, and
                // it has zero slope at both ends.
                amount = Mathf.Lerp(startOffset, endOffset, t * t * t * (t * (6.0f * t - 15.0f) + 10.0f));
            }
            if (state == 1)
            {
                amount = Mathf.Lerp(endOffset, startOffset, t * t * t * (t * (6.0f * t - 15.0f) + 10.0f));
            }
            // t advances after the blend and the run stops as soon as t passes 1, so the last
            // blended t is at most 1.
            t += speed * Time.deltaTime;
            checkAnimationEnd();
        }

        // These floats are sent on every frame whether a run plays or not, so changes to amount or
        // floatingSpeed take effect immediately.
        mat.SetFloat("_Amount", amount);
        mat.SetFloat("_Speed", floatingSpeed);
    }

    void checkAnimationEnd()
    {
        if (t > 1.0f)
        {
            t = 0.0f;
            if (state == 0)
            {
                state = 1;
            }
            else
            {
                if (state == 1)
                {
                    state = 0;
                }
            }

            animationIsPlaying = false;
            triggerAnimation = false;
        }
    }

    public void TriggerAnimation()
    {
        animationIsPlaying = true;
    }
}
