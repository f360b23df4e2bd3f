/*
 * Sets one switch's look from an int state given through SetState. State 0 shows colorOFF with
 * shadows received and the light off. State 1 shows colorON without received shadows and turns on
 * the first child's Light at five times glowPower. SetState also passes the state to the
 * Animator's "State" parameter. The audio clip plays once per entry into state 1, because state 0
 * clears audioHasPlayed.
 */
using UnityEngine;

public class SwitchSolution : MonoBehaviour
{
    public float chargeTime;
    public float chargeSpeed;

    public Color colorOFF;
    public Color colorON;
    public Color glowColor;
    public float glowTextureStrength;
    public float glowPower;

    private Renderer rend;
    private Animator anim;

    int state;

    int i;

    public SwitchSolutionManager switchSolutionMan;

    Light lum;

    AudioSource au;

    bool audioHasPlayed;

    void Start()
    {
        state = 0;
        rend = GetComponent<Renderer>();
        anim = GetComponent<Animator>();
        switchSolutionMan = GameObject.Find("SwitchSolution").GetComponent<SwitchSolutionManager>();

        // The Light must sit on the first child of this object.
        lum = transform.GetChild(0).GetComponent<Light>();
        au = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Material and light values are rewritten every frame while the state holds, not only when
        // it changes.
        if (state == 0)
        {
            rend.material.SetColor("_Color", colorOFF);
            rend.material.SetFloat("_MKGlowPower", glowPower);           
            rend.material.SetFloat("_MKGlowTexStrength", glowTextureStrength);
            rend.receiveShadows = true;
            lum.enabled = false;
            audioHasPlayed = false;
        }

        if(state == 1)
        {
            rend.material.SetColor("_Color", colorON);
            rend.material.SetFloat("_MKGlowPower", glowPower);
            rend.material.SetFloat("_MKGlowTexStrength", glowTextureStrength);
            rend.receiveShadows = false;
            lum.enabled = true;
            // For example, glowPower 2 gives an intensity of 10.
            lum.intensity = glowPower * 5;
            // The isPlaying check also keeps a clip that is still sounding from being stacked with
            // a second one.
            if (!au.isPlaying && !audioHasPlayed)
            {
                au.PlayOneShot(au.clip, 1);
                audioHasPlayed = true;
            }
        }
    }

    public void SetState(int s)
    {
        state = s;
        anim.SetInteger("State", state);
    }
}
