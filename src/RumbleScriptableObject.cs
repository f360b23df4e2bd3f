/*
 * Stores one rumble as an asset: a play length in seconds and, for four motors, a peak intensity
 * with a curve over normalised time 0 to 1, plus amplitude and frequency curves and an optional
 * data file for HD rumble.
 */
using UnityEngine;

public class RumbleScriptableObject : ScriptableObject
{
    #region RUMBLE INTENSITY SETTINGS

    public TextAsset HDRumbleFile;
    public bool hdLoop;

    [Header("General Rumble Configuration")]
    [Range(0f, 20f)] public float duration = 1f;

    /// <summary>
    /// RumbleManager samples each curve at elapsed time over duration and scales it by its peak and
    /// the master level, so curve 0.5 with peak 2 gives 1.0; high-power left and right drive motors
    /// 0 and 1.
    /// </summary>
    [Range(0f, 5f)] [Space(10)] public float HighPowerLeftMaxIntensity = 1f;
    public AnimationCurve HiPoLeftIntensity = AnimationCurve.Constant(0f, 1f, 1f);
    [Range(0f, 5f)] [Space(10)] public float HighPowerRightMaxIntensity = 1f;
    public AnimationCurve HiPoRightIntensity = AnimationCurve.Constant(0f, 1f, 1f);

    [Range(0f, 5f)] [Space(10)] public float LowPowerLeftMaxIntensity = 1f;
    public AnimationCurve LoPoLeftIntensity = AnimationCurve.Constant(0f, 1f, 1f);
    [Range(0f, 5f)] [Space(10)] public float LowPowerRightMaxIntensity = 1f;
    public AnimationCurve LoPoRightIntensity = AnimationCurve.Constant(0f, 1f, 1f);

    #endregion

    #region RUMBLE HD SETTINGS

    [Header("HD Rumble Configuration")]
    public bool useHDRumbleFile = true;

    [Space(10)] public AnimationCurve amplitudeLowCurve = AnimationCurve.Constant(0f, 1f, 1f);
    [Space(10)] public AnimationCurve amplitudeHighCurve = AnimationCurve.Constant(0f, 1f, 1f);
    [Space(10)] public AnimationCurve frequencyLowCurve = AnimationCurve.EaseInOut(0f, 40f, 1f, 640f);
    [Space(10)] public AnimationCurve frequencyHighCurve = AnimationCurve.EaseInOut(0f, 80f, 1f, 1280f);

    #endregion
}
