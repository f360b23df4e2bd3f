using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared helpers for gravity directions, axes, angles and curves.
/// </summary>
public static class EtherbornUtils
{
    /// <summary>
    /// The six world directions a gravity (or an up axis) can point to.
    /// </summary>
    public enum Direction
    {
        X_Positive,
        Y_Positive,
        Z_Positive,
        X_Negative,
        Y_Negative,
        Z_Negative
    }

    public enum Axis
    {
        xAxis,
        yAxis,
        zAxis
    }

    /// <summary>
    /// An AnimationCurve wrapped so that fields can start from a ready-made shape.
    /// </summary>
    [Serializable]
    public class EtherCurve
    {
        public AnimationCurve curve;

        /// <summary>
        /// Eases from 0 at time 0 to 1 at time 1, and holds the end values outside that range.
        /// </summary>
        public static EtherCurve EasyInOutCurve()
        {
            return new EtherCurve { curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f) };
        }

        /// <summary>
        /// A pulse: 1 at time 0, down to 0 at time 0.5 and back to 1 at time 1, repeating for
        /// every later (or earlier) time.
        /// </summary>
        public static EtherCurve WellCurve()
        {
            AnimationCurve well = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0f), new Keyframe(1f, 1f));
            well.preWrapMode = WrapMode.Loop;
            well.postWrapMode = WrapMode.Loop;
            return new EtherCurve { curve = well };
        }
    }

    /// <summary>
    /// True when the player's gravity is one of the given directions; an empty list gives false.
    /// With takeImmediatePosition the gravity is read from the player's current orientation,
    /// otherwise the player's stored gravity for input is used.
    /// </summary>
    public static bool IsPlayerInGravities(List<Direction> gravities, bool takeImmediatePosition = true)
    {
        return gravities.Contains(man.playerManager.GetGravity(takeImmediatePosition));
    }

    /// <summary>
    /// The direction nearest to the vector: its largest component decides the axis and that
    /// component's sign the side. For example, (0.2, -0.9, 0.1) gives Y_Negative. On a tie, x wins
    /// over y and y over z.
    /// </summary>
    public static Direction CheckClosestGravity(Vector3 v)
    {
        float absX = Mathf.Abs(v.x);
        float absY = Mathf.Abs(v.y);
        float absZ = Mathf.Abs(v.z);

        if (absX >= absY && absX >= absZ)
        {
            return v.x >= 0f ? Direction.X_Positive : Direction.X_Negative;
        }
        else if (absY >= absZ)
        {
            return v.y >= 0f ? Direction.Y_Positive : Direction.Y_Negative;
        }
        else
        {
            return v.z >= 0f ? Direction.Z_Positive : Direction.Z_Negative;
        }
    }

    /// <summary>
    /// The unit vector of a direction, e.g. Y_Negative gives (0, -1, 0).
    /// </summary>
    public static Vector3 CheckClosestAxis(Direction direction)
    {
        switch (direction)
        {
            case Direction.X_Positive:
                return Vector3.right;
            case Direction.Y_Positive:
                return Vector3.up;
            case Direction.Z_Positive:
                return Vector3.forward;
            case Direction.X_Negative:
                return Vector3.left;
            case Direction.Y_Negative:
                return Vector3.down;
            default:
                return Vector3.back;
        }
    }

    /// <summary>
    /// The exact world unit vector nearest to the vector, e.g. (0.1, 0.95, -0.2) gives (0, 1, 0).
    /// </summary>
    public static Vector3 ClosestCardinalAxis(Vector3 v)
    {
        return CheckClosestAxis(CheckClosestGravity(v));
    }

    /// <summary>
    /// Brings an angle that went one turn past ±360 back by a turn, then clamps it to [min, max].
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360f)
        {
            angle += 360f;
        }
        if (angle > 360f)
        {
            angle -= 360f;
        }
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Wraps an angle into -180..180 (e.g. 270 gives -90), then clamps it to [min, max].
    /// </summary>
    public static float ClampAngle180(float angle, float min, float max)
    {
        angle = Mathf.Repeat(angle + 180f, 360f) - 180f;
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Maps x from the range x0..x1 onto y0..y1 along a straight line, without clamping: with
    /// x0 = 10, x1 = 160, y0 = 0 and y1 = 1, x = 85 gives 0.5 and x = 310 gives 2.
    /// </summary>
    public static float LinearInterpolation(float x, float x0, float x1, float y0, float y1)
    {
        return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
    }

    /// <summary>
    /// True or false with even odds.
    /// </summary>
    public static bool RandomBoolean()
    {
        return UnityEngine.Random.Range(0, 2) == 1;
    }

    /// <summary>
    /// The angle in degrees between v1 and v2, positive when Cross(v1, v2) points along the normal n
    /// and negative when it points against it.
    /// </summary>
    public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
    {
        return Vector3.Angle(v1, v2) * Mathf.Sign(Vector3.Dot(n, Vector3.Cross(v1, v2)));
    }
}
