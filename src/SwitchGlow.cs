/*
 * Extends the basic switch with glow-shader material values and an optional child Light,
 * recomputed each frame from the state. Off clears the glow and disables the light. Charging
 * (state 2) scales the glow with counter through chargingGlowCurve up to maxChargeGlowPower. On
 * (state 1) pulses between minGlowPower and maxGlowPower by advancing glowTime through
 * pulsingGlowCurve.
 */
using UnityEngine;

public class SwitchGlow : SwitchBasic
{
    [Header("Glow Animation Properties:")]
    public Color glowColor = Color.white;
    public float minGlowPower = 0.05f;
    public float maxGlowPower = 0.15f;
    public float pulsingGlowSpeed = 1.0f;
    public EtherbornUtils.EtherCurve chargingGlowCurve = EtherbornUtils.EtherCurve.EasyInOutCurve();
    public float maxChargeGlowPower = 0.25f;
    public EtherbornUtils.EtherCurve pulsingGlowCurve = EtherbornUtils.EtherCurve.WellCurve();
    public float glowTextureStrength = 0.15f;

    protected float glowPower;
    protected Light lum;
    protected float glowTime;

    protected override void Start()
    {
        base.Start();

        if (transform.childCount != 0)
        {
            // Only the first child is checked for a Light; lum stays null when there is none, and
            // every use tests it first.
            lum = transform.GetChild(0).GetComponent<Light>();
        }
    }

    protected override void SetStateProperties()
    {
        if (state == 0)
        {
            glowPower = 0f;
            SetVisualProperties(colorOFF, glowColor, glowPower, glowTextureStrength, true);

            if (lum)
            {
                lum.enabled = false;
            }
        }
        else if (state == 2)
        {
            // counter is passed to the curve without being divided by chargeDuration, so the
            // curve's time axis is measured in counter units.
            glowPower = Mathf.Lerp(0f, maxChargeGlowPower, chargingGlowCurve.curve.Evaluate(counter));
            SetVisualProperties(colorOFF, glowColor, glowPower, glowTextureStrength, true);

            if (lum)
            {
                lum.enabled = true;
                // Light intensity is eight times the glow power; for example, glow 0.15 gives
                // intensity 1.2.
                lum.intensity = glowPower * 8;
            }
        }
        else if (state == 1)
        {
            // glowTime keeps growing while the switch is on and is reset only by ResetGlow, so the
            // pulse phase carries over between activations.
            glowTime += Time.deltaTime * pulsingGlowSpeed;
            glowPower = Mathf.Lerp(minGlowPower, maxGlowPower, pulsingGlowCurve.curve.Evaluate(glowTime));
            SetVisualProperties(colorON, glowColor, glowPower, glowTextureStrength, false);

            if (lum)
            {
                lum.enabled = true;
                lum.intensity = glowPower * 8;
            }
        }
    }

    protected virtual void SetVisualProperties(Color c, Color glowCol, float glowPow, float glowTextStr, bool shadows)
    {
        rend.material.SetColor("_Color", c);
        rend.material.SetColor("_MKGlowColor", glowCol);
        rend.material.SetFloat("_MKGlowPower", glowPow);
        rend.material.SetFloat("_MKGlowTexStrength", glowTextStr);
        // The switch receives shadows while off or charging, and not while on.
        rend.receiveShadows = shadows;
    }

    public void ResetGlow()
    {
        glowTime = 0;
    }
}
