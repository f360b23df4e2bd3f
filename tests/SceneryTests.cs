/*
 * Walks the player through the hub with held keys and checks scenery objects found by name:
 * positions, scales, collider states, activity, alpha and, once, the sounds Played reports.
 * ToTheWay puts the player on the cross way. Visit first brings the player back near z = 18, moves
 * along the way to x, then leaves it to z, and waits. Cube and Settles shorten child lookups and
 * waits for a value to reach its target.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The hub's scenery ahead of its portals: the pieces that answer the player coming near them or into their volumes, before
/// the cross way (z = 18) and beyond it, and the whole of it running without an exception.
/// </summary>
[Collection("Engine")]
public class SceneryTests : LevelBoot
{
    private static Vector3 Player => man.player.transform.position;

    /// <summary>The hub, with the player walked past the portals (x = 2) onto the cross way.</summary>
    private void ToTheWay()
    {
        PlayLevel(LevelsManager.SceneNames.Level00TheEndlessTree);
        HoldUntil(KeyCode.D, () => Player.x >= 2f);
        HoldUntil(KeyCode.W, () => Player.z >= 18f);
    }

    /// <summary>Back onto the way, along it to x, then off it to z (12 before it, 24 beyond); then a second's wait.</summary>
    private static void Visit(float x, float z)
    {
        // A player already between z = 17 and z = 19 is treated as on the way and is not moved in
        // z.
        if (Player.z < 17f) HoldUntil(KeyCode.W, () => Player.z >= 18f);
        if (Player.z > 19f) HoldUntil(KeyCode.S, () => Player.z <= 18f);
        if (x > Player.x) HoldUntil(KeyCode.D, () => Player.x >= x);
        else HoldUntil(KeyCode.A, () => Player.x <= x);
        if (z > Player.z) HoldUntil(KeyCode.W, () => Player.z >= z);
        else HoldUntil(KeyCode.S, () => Player.z <= z);
        EngineLoop.Run(60);
    }

    /// <summary>
    /// Finds the piece, then its named group, then the child at that index; a missing name or index
    /// makes the lookup throw.
    /// </summary>
    private static Transform Cube(string piece, int index, string group = "Cubes") => GameObject.Find(piece).transform.Find(group).GetChild(index);

    /// <summary>
    /// A value counts as settled once it is within 0.01 of the target.
    /// </summary>
    private static void Settles(Func<float> value, float target) => RunUntil(() => Mathf.Abs(value() - target) < 0.01f, 5);

    [Fact]
    public void TheReactionCubesRiseAndGrowNearThePlayerAndGoBackWhenItLeaves()
    {
        ToTheWay();
        Transform rising = Cube("Movement Reaction Cubes", 1), growing = Cube("Scale Reaction Cubes", 1);
        // At rest the rising cube sits half a unit below the floor, and the growing cube is at a
        // tenth of its size with its collider off.
        Assert.Equal(-0.5f, rising.position.y);
        Assert.Equal(0.1f, growing.localScale.x, 4);
        Assert.False(growing.GetComponent<BoxCollider>().enabled);

        // Near x = -23 the rising cube comes up and plays its sound. At x = -15 it sinks back
        // while the growing cube reaches full size with its collider on, and it shrinks again once
        // the player returns to the way.
        Visit(-23f, 12f);
        Assert.Equal(0.5f, rising.position.y);
        Assert.Contains("event:/general/movingCube", Played());

        Visit(-15f, 12f);
        Assert.Equal(-0.5f, rising.position.y);
        Assert.Equal(1f, growing.localScale.x);
        Assert.True(growing.GetComponent<BoxCollider>().enabled);
        Visit(-15f, 18f);
        Assert.Equal(0.1f, growing.localScale.x, 4);
    }

    [Fact]
    public void TheNearCubesRiseAndShrinkAllTogetherWhileThePlayerIsInTheirVolume()
    {
        ToTheWay();
        Visit(-7f, 12f);
        // All three near cubes must reach 1.5 together while the player is in their volume.
        // Leaving it sends them back to -0.5 and the scale cubes to zero with colliders off.
        for (int i = 0; i < 3; i++) Assert.Equal(1.5f, Cube("Near Cubes", i).position.y, 3);

        Visit(7f, 12f);
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(-0.5f, Cube("Near Cubes", i).position.y, 3);
            Assert.Equal(Vector3.zero, Cube("Near Scale Cubes", i).localScale);
            Assert.False(Cube("Near Scale Cubes", i).GetComponent<BoxCollider>().enabled);
        }
    }

    [Fact]
    public void TheMazeCubesByThePlayerLiftAndTheOthersSettleBack()
    {
        ToTheWay();
        Visit(15f, 12f);
        Settles(() => Cube("Maze Transforms", 1).position.y, 2.5f);

        // Beyond the way at x = -16, the index 1 cube in rows 0 and 1 lifts to 1.5, while the
        // index 0 cube in row 0 settles at 0.5.
        Visit(-16f, 24f);
        Settles(() => Cube("Maze Matrix", 1, "Row 0").position.y, 1.5f);
        Settles(() => Cube("Maze Matrix", 1, "Row 1").position.y, 1.5f);
        Settles(() => Cube("Maze Matrix", 0, "Row 0").position.y, 0.5f);
    }

    [Fact]
    public void ThePanelsBeyondTheWayComeUpWhileThePlayerIsByThemAndGoDownAfter()
    {
        ToTheWay();
        Transform old = GameObject.Find("Pop Up Panel").transform.Find("Panel");
        Transform fresh = GameObject.Find("Pop Up Panel New").transform.Find("Panel");
        CanvasRenderer hint = GameObject.Find("Hint Panel").GetComponent<CanvasRenderer>();
        Assert.Equal(0f, hint.GetAlpha());

        // Each panel rises to a local height of 5 and spins while the player is near it. Moving on
        // returns it to 2 and stops the spin, and the next panel takes over.
        Visit(2f, 24f);
        Assert.Equal(new Vector3(0f, 5f, 0f), old.localPosition);
        Assert.Equal(0.02f, old.localScale.x, 4);
        Assert.True(old.GetComponent<ItemFloatSpin>().enabled);

        Visit(8f, 24f);
        Assert.Equal(2f, old.localPosition.y, 3);
        Assert.False(old.GetComponent<ItemFloatSpin>().enabled);
        Assert.Equal(new Vector3(0f, 5f, 0f), fresh.localPosition);
        Assert.True(fresh.GetComponent<ItemFloatSpin>().enabled);

        Visit(15f, 24f);
        Assert.Equal(2f, fresh.localPosition.y, 3);
        // The hint and its text are fully opaque at x = 15 and fade to zero once the player is
        // back on the way.
        Assert.Equal(1f, hint.GetAlpha());
        Assert.Equal(1f, GameObject.Find("Hint Text").GetComponent<CanvasRenderer>().GetAlpha());
        Visit(15f, 18f);
        Assert.Equal(0f, hint.GetAlpha());
    }

    [Fact]
    public void EnteringTheRevealBringsUpItsHiddenCubesAndItsBurstClearsAway()
    {
        ToTheWay();
        Transform reveal = GameObject.Find("Activate Children").transform;
        Assert.False(reveal.Find("Revealed Cubes").gameObject.activeSelf);
        Assert.True(reveal.Find("Reveal Burst") != null);

        Visit(-7f, 24f);
        Assert.True(reveal.Find("Revealed Cubes").gameObject.activeSelf);
        // The burst child must be gone after the reveal; Find returns null whether it was
        // destroyed or moved.
        Assert.True(reveal.Find("Reveal Burst") == null);
    }

    [Fact]
    public void TheFinalBridgeBringsThePyramidCubesDownToTheFloor()
    {
        ToTheWay();
        Assert.Equal(16.5f, Cube("CubePyramid", 2).position.y);
        Visit(23f, 24f);
        // Heights are checked only after the pyramid's animation flag clears, so the cubes are
        // compared at rest on the floor.
        RunUntil(() => !GameObject.Find("CubePyramid").GetComponent<CubePyramidAnimation>().animationIsPlaying, 3);
        for (int i = 0; i < 3; i++) Assert.Equal(0.5f, Cube("CubePyramid", i).position.y, 3);
    }

    [Fact]
    public void TheSceneryRunsWithoutAnException()
    {
        var log = new StringWriter();
        TextWriter error = Console.Error;
        // Console.Error is redirected for the walk and 600 further steps and restored in finally,
        // so later tests keep the real stream even if the walk throws. Any captured text
        // containing "Exception" fails the test.
        Console.SetError(log);
        try
        {
            ToTheWay();
            EngineLoop.Run(600);
        }
        finally
        {
            Console.SetError(error);
        }
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
