/*
 * Checks the gravity, axis and angle helpers of EtherbornUtils, called directly through the static
 * import, with no engine collection or boot.
 */
using UnityEngine;
using Xunit;
using static EtherbornUtils;

/// <summary>The gravity and angle helpers that the player, camera and switches rest on.</summary>
public class UtilsGeometryTests
{
    [Fact]
    public void ClosestCardinalAxisIsAnExactUnitVector()
    {
        // Unity's Vector3 == compares within a small tolerance, while Assert.Equal below is exact.
        Assert.True(ClosestCardinalAxis(new Vector3(0.1f, 0.95f, -0.2f)) == Vector3.up);
        Assert.Equal(0f, ClosestCardinalAxis(new Vector3(-0.7f, 0.2f, 0.6f)).y);
        // x has the largest magnitude, 0.7, so its sign gives (-1, 0, 0).
        Assert.Equal(new Vector3(-1f, 0f, 0f), ClosestCardinalAxis(new Vector3(-0.7f, 0.2f, 0.6f)));
    }

    [Fact]
    public void ClosestGravityFollowsTheLargestComponentAndItsSign()
    {
        Assert.Equal(Direction.Y_Negative, CheckClosestGravity(new Vector3(0.2f, -0.9f, 0.1f)));
        // 0.31 beats 0.3 by a hair, so z wins.
        Assert.Equal(Direction.Z_Positive, CheckClosestGravity(new Vector3(0f, 0.3f, 0.31f)));
        Assert.Equal(Vector3.back, CheckClosestAxis(Direction.Z_Negative));
    }

    [Fact]
    public void AnglesWrapAndClamp()
    {
        Assert.Equal(-90f, ClampAngle180(270f, -180f, 180f), 3);
        // -330 plus 360 is 30, already inside the range.
        Assert.Equal(30f, ClampAngle180(-330f, -180f, 180f), 3);
        Assert.Equal(45f, ClampAngle(405f, -60f, 60f), 3);
        Assert.Equal(-60f, ClampAngle(-100f, -60f, 60f), 3);
    }

    [Fact]
    public void LinearInterpolationIsNotClamped()
    {
        Assert.Equal(0.5f, LinearInterpolation(85f, 10f, 160f, 0f, 1f), 5);
        // 310 is 10 plus two spans of 150, so the result runs past 1 to 2.
        Assert.Equal(2f, LinearInterpolation(310f, 10f, 160f, 0f, 1f), 5);
    }

    [Fact]
    public void SignedAngleFollowsTheNormal()
    {
        Assert.Equal(90f, AngleSigned(Vector3.forward, Vector3.right, Vector3.up), 3);
        Assert.Equal(-90f, AngleSigned(Vector3.forward, Vector3.right, Vector3.down), 3);
    }
}
