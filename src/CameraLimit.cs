using UnityEngine;

/// <summary>
/// Camera movement limit.
/// </summary>
public class CameraLimit : MonoBehaviour
{
    public EtherbornUtils.Direction limitedAxis;

    /// <summary>
    /// The inspector slider limits this to 0–10; values set from code are not clamped.
    /// </summary>
    [Range(0, 10)] public float positionOffset = 2;
}
