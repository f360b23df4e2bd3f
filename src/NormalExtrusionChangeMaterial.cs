/*
 * Runs the same smootherstep blend of _Amount between startOffset and endOffset and also swaps
 * materials. While state is 0 and idle, the renderer is set to materialOne each frame. Starting an
 * outward run switches it to materialTwo, whose instance then receives _Amount, _Speed,
 * _ExplosionType and the world position of explosionCenter every frame. The return run ends in
 * state 0, after which the next Update puts materialOne back.
 */
using UnityEngine;

public class NormalExtrusionChangeMaterial : MonoBehaviour
{
    public enum Explosion { Radial, Vertex }
    public bool triggerAnimation;
    private bool animationIsPlaying;
    public Explosion explosionType = Explosion.Radial;
    public Transform explosionCenter;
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
    //material to swap for rebuild effect.
    public Material materialOne;
    public Material materialTwo;

    void Awake()
    {
        triggerAnimation = false;
        animationIsPlaying = false;
        amount = 0.0f;
        mat = this.gameObject.GetComponent<Renderer>().material;
        state = 0;
        // Without an assigned center, the object's own position is sent as _ObjectCenter.
        if (explosionCenter == null)
        {
            explosionCenter = transform;
           
        }
    }

    // Update is called once per frame
    void Update()
    {
        //init with materialOne
        if (state == 0 && !animationIsPlaying)
        {
            // While the state is 0 the renderer is put back to materialOne on every frame,
            // except during the outward run.
            this.gameObject.GetComponent<Renderer>().material = materialOne;
        }

        // triggerAnimation stays true for the whole run, so TriggerAnimation is called every frame
        // until checkAnimationEnd clears it. In state 0 that reassigns materialTwo each frame.
        if (triggerAnimation)
        {
            TriggerAnimation();
        }

        if (animationIsPlaying)
        {
            if (state == 0)
            {
                amount = Mathf.Lerp(startOffset, endOffset, t * t * t * (t * (6.0f * t - 15.0f) + 10.0f));
            }
            if (state == 1)
            {
                amount = Mathf.Lerp(endOffset, startOffset, t * t * t * (t * (6.0f * t - 15.0f) + 10.0f));
            }
            t += speed * Time.deltaTime;
            checkAnimationEnd();
        }

        mat.SetFloat("_Amount", amount);
        mat.SetFloat("_Speed", floatingSpeed);
        // The shader receives the enum's underlying value: 0 for Radial, 1 for Vertex.
        if (explosionType == Explosion.Radial)
        {
            mat.SetInt("_ExplosionType", (int)Explosion.Radial);
        }
        else
        {
            mat.SetInt("_ExplosionType", (int)Explosion.Vertex);
        }

        mat.SetVector("_ObjectCenter", explosionCenter.position);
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
        // Reading renderer.material right after the assignment returns this renderer's instance of
        // materialTwo, so the Set calls in Update reach the material actually drawn.
        if(state == 0)
        {
            this.gameObject.GetComponent<Renderer>().material = materialTwo;
            mat = this.gameObject.GetComponent<Renderer>().material;
        }
        animationIsPlaying = true;
    }
}
