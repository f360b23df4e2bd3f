/*
 * Plays Level03DesertOfTheMind with held movement keys and follows the player's Transform against
 * named scene objects. HoldUntil keeps a key down until a position condition holds, and RunUntil
 * lets the engine run until a platform or floor reaches a state. The tests then compare positions,
 * the player's parent, grounding and the floor's material color.
 */
using UnityEngine;
using Xunit;

/// <summary>Scene 6's platforms and door: a moving platform carries the player, a falling floor drops under it, a door takes it on.</summary>
[Collection("Engine")]
public class PlatformTests : LevelBoot
{
    private static Transform Player => man.player.transform;

    [Theory]
    [InlineData("Moving Platform", -2.5f, 8f)]
    [InlineData("Moving Platform V", -7f, 8f)]
    [InlineData("Moving Platform H", -10.5f, 20f)]
    public void AMovingPlatformCarriesThePlayerStandingOnItUntilItStepsOff(string mover, float lane, float boardX)
    {
        PlayLevel(LevelsManager.SceneNames.Level03DesertOfTheMind);
        Transform platform = GameObject.Find(mover + "/Platform").transform;
        // The player first reaches the platform's lane in z, then stops 3 units short of the
        // boarding x, and waits until the platform is within 0.3 of that point in x and z before
        // stepping on.
        HoldUntil(KeyCode.S, () => Player.position.z <= lane);
        HoldUntil(KeyCode.D, () => Player.position.x >= boardX - 3f);
        RunUntil(() => new Vector2(platform.position.x - boardX, platform.position.z - lane).magnitude < 0.3f, 15);
        HoldUntil(KeyCode.D, () => Player.position.x >= platform.position.x);
        EngineLoop.Run(20);

        // Positions are sampled only after the player has settled on the platform. Over the next
        // 30 steps the player must move by the platform's own displacement to within 0.01; for
        // example, a platform shift of 1.2 along x must move the player 1.2 along x.
        Vector3 player = Player.position, start = platform.position;
        EngineLoop.Run(30);
        Assert.Same(platform, Player.parent);
        Assert.True((platform.position - start).magnitude > 0.5f);
        Assert.True((Player.position - player - (platform.position - start)).magnitude < 0.01f);

        // Walking 2 units past the lane takes the player off, and the platform must release it as
        // parent.
        HoldUntil(KeyCode.S, () => Player.position.z < lane - 2f);
        Assert.Null(Player.parent);
    }

    [Fact]
    public void TheFallingFloorDropsUnderThePlayerAndComesBack()
    {
        PlayLevel(LevelsManager.SceneNames.Level03DesertOfTheMind);
        Transform floor = GameObject.Find("Falling Floor").transform;
        Vector3 start = floor.position;
        HoldUntil(KeyCode.D, () => Player.position.x >= 8f);
        HoldUntil(KeyCode.W, () => Player.position.z >= start.z);
        Assert.Equal(2f, Player.position.y, 2);

        RunUntil(() => floor.position.y < start.y - 1f, 5);
        Assert.True(man.playerManager.States.isGrounded);
        // While the floor drops, the player stays grounded 0.25 above the floor's position, within
        // one decimal.
        Assert.Equal(floor.position.y + 0.25f, Player.position.y, 1);
        Assert.Equal(Color.red, floor.GetComponent<Renderer>().material.color);

        // Unity's Vector3 equality is approximate, so this wait ends when the floor is back within
        // a tiny distance of its start.
        RunUntil(() => floor.position == start, 10);
        Assert.Equal(0f, Player.position.y, 2);
        Assert.Equal(Color.white, floor.GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void TheDoorTakesThePlayerToItsTarget()
    {
        PlayLevel(LevelsManager.SceneNames.Level03DesertOfTheMind);
        Transform target = GameObject.Find("Door Target").transform;
        HoldUntil(KeyCode.D, () => Player.position.x >= 14f);
        HoldUntil(KeyCode.W, () => Player.position.z > 10f);
        // Position and rotation are compared right after the walk, so the door must set the
        // player's pose directly onto the target's; grounding may follow over the next wait.
        Assert.Equal(target.position, Player.position);
        Assert.Equal(target.rotation, Player.rotation);
        RunUntil(() => man.playerManager.States.isGrounded, 2);
    }
}
