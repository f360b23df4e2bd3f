/*
 * Drives Level05's enemy, spider, chaser, fish and water splashes, and an enemy's retreat in
 * Level02, through the LevelBoot helpers. Each fact loads a level, steers the player by holding
 * keys until a position or state is reached, then waits on or asserts the reaction. The last fact
 * instead builds a bare enemy from components at run time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>The enemies and the water of scene 8, and the scene 5 enemy's retreat: each reacting to the player as its script says.</summary>
[Collection("Engine")]
public class EnemyTests : LevelBoot
{
    [Fact]
    public void TheEnemyPatrolsWakesAtThePlayerKillsItAndSparesAPlayerHoldingAnItemPart()
    {
        PlayLevel(LevelsManager.SceneNames.Level05TheLongingOfTheStones);
        EnemyManager enemy = Object.FindObjectOfType<EnemyManager>();
        Danger danger = enemy.GetComponent<Danger>();
        float start = enemy.transform.position.x;
        // Waiting for more than one unit of x movement shows the enemy patrols on its own before
        // the player comes near.
        RunUntil(() => Mathf.Abs(enemy.transform.position.x - start) > 1f, 5);

        HoldUntil(KeyCode.D, () => man.player.transform.position.x >= 9f);
        HoldUntil(KeyCode.S, () => man.player.transform.position.z <= -5.5f);
        RunUntil(() => man.playerManager.States.isDisabledByEnemy, 5);
        // Danger is still off at the moment the player is disabled and turns on within the next
        // wait, so the kill follows the attack rather than the detection itself.
        Assert.False(danger.enabled);
        RunUntil(() => danger.enabled, 3);
        RunUntil(() => man.playerManager.States.isDead, 5);
        // The flag clears once the death has been handled, so the patrol check that follows sees
        // the enemy after its reset.
        RunUntil(() => !man.playerManager.hasJustDiedForItemControl, 10);
        Assert.False(danger.enabled); // back on patrol, harmless until it attacks again

        // Second approach: a walk to z 3 first, then the same route; this time the enemy disables
        // the player but, 180 frames on, has neither turned Danger on nor killed, and its first
        // child shows retreatColor.
        WalkTo(3f);
        HoldUntil(KeyCode.D, () => man.player.transform.position.x >= 9f);
        HoldUntil(KeyCode.S, () => man.player.transform.position.z <= -5.5f);
        RunUntil(() => man.playerManager.States.isDisabledByEnemy, 5);
        EngineLoop.Run(180);
        Assert.False(danger.enabled || man.playerManager.States.isDead);
        Assert.Equal(enemy.retreatColor, enemy.transform.GetChild(0).GetComponent<MeshRenderer>().material.color);
    }

    [Fact]
    public void TheSpiderOnlyWatchesFromEightAwayAndComesToThePlayerWithinFour()
    {
        PlayLevel(LevelsManager.SceneNames.Level05TheLongingOfTheStones);
        Transform spider = GameObject.Find("Spider").transform;
        Vector3 start = spider.position;
        HoldUntil(KeyCode.D, () => man.player.transform.position.x >= 15f);
        EngineLoop.Run(60);
        Assert.Equal(start, spider.position);

        HoldUntil(KeyCode.D, () => spider.position != start);
        RunUntil(() => Vector3.Distance(spider.position, man.player.transform.position) <= 0.2f, 5);
    }

    [Fact]
    public void TheChaserAndTheFishPatrolTheirSquareAndChaseThePlayerWhenNearAndLevel()
    {
        PlayLevel(LevelsManager.SceneNames.Level05TheLongingOfTheStones);
        NavMeshAgent chaser = GameObject.Find("Chaser").GetComponent<NavMeshAgent>();
        NavMeshAgent fish = GameObject.Find("Fish").GetComponent<NavMeshAgent>();
        // Exact comparisons: true only while the destination is one of the four corners at x 0 or
        // -10 and z 10 or -10.
        bool Patrol(NavMeshAgent agent) => Mathf.Abs(agent.destination.z) == 10f && (agent.destination.x == 0f || agent.destination.x == -10f);
        Assert.True(Patrol(chaser) && Patrol(fish) && fish.destination.y == -0.3f);

        // The fish patrols in its pool.
        Bounds pool = GameObject.Find("Water").GetComponent<Collider>().bounds;
        // The fish's x and z are tested against the Water collider's bounds at the bounds' own
        // centre height, so its height in the water plays no part.
        bool InPool() => pool.Contains(new Vector3(fish.transform.position.x, pool.center.y, fish.transform.position.z));
        // Ends when both agents head for the player or the fish leaves the pool; the assertion
        // below rules out the second.
        RunUntil(() => !InPool() || chaser.destination == man.player.transform.position && fish.destination == man.player.transform.position, 10);
        Assert.True(InPool());
        // With Space held the player leaves the ground, and both agents must fall back to a patrol
        // corner within the wait.
        InputDevices.SetKey(KeyCode.Space, true);
        RunUntil(() => Patrol(chaser) && Patrol(fish), 2);
        InputDevices.SetKey(KeyCode.Space, false);
    }

    [Fact]
    public void TheFallsSplashAndTheWaterSplashesUnderThePlayerWhileItWades()
    {
        PlayLevel(LevelsManager.SceneNames.Level05TheLongingOfTheStones);
        Assert.True(GameObject.Find("Splash 0").GetComponent<ParticleSystem>().isPlaying);

        // The player starts at the pool's edge.
        HoldUntil(KeyCode.D, () => !man.playerManager.States.isInWater);
        InputDevices.SetKey(KeyCode.A, true);
        RunUntil(() => man.playerManager.States.isInWater, 5);
        EngineLoop.Run(10);
        ParticleSystem splash = man.player.GetComponentsInChildren<ParticleSystem>().Single(p => p.name.StartsWith("Water Splash Player"));
        Assert.True(splash.emission.enabled);
        // Letting go while still in the water must stop the emission, so the splash follows
        // movement, not just wading.
        InputDevices.SetKey(KeyCode.A, false);
        RunUntil(() => !splash.emission.enabled, 3);
        Assert.True(man.playerManager.States.isInWater);

        HoldUntil(KeyCode.D, () => !man.playerManager.States.isInWater);
        Assert.False(splash.emission.enabled);
    }

    [Fact]
    public void TheSceneFiveEnemyBacksAwayFromAPlayerHoldingAnItemPart()
    {
        PlayLevel(LevelsManager.SceneNames.Level02ShapesOfAMemory);
        WalkTo(3f);
        HoldUntil(KeyCode.S, () => man.player.transform.position.z <= 0.5f);
        HoldUntil(KeyCode.A, () => man.player.transform.position.x <= -8f);
        RunUntil(() => man.playerManager.States.isDisabledByEnemy, 5);
        // Woken with the part in hand, it retreats out of its detection zone instead of closing in.
        RunUntil(() => !man.playerManager.States.isDisabledByEnemy, 5);
        Assert.False(man.playerManager.States.isDead);
    }

    [Fact]
    public void AnEnemyWithOnePatrolPointStandsOnIt()
    {
        PlayLevel(LevelsManager.SceneNames.Level05TheLongingOfTheStones);
        Transform point = new GameObject("Lone Point").transform;
        point.position = new Vector3(-12f, 0f, 12f);
        GameObject enemy = new GameObject("Lone Enemy");
        // Danger, a child body with a Standard-shader material and a Rigidbody without gravity
        // come before EnemyManager; Unity runs Awake inside AddComponent, so these already exist
        // then, and the patrol array is set after Awake but before Start.
        enemy.AddComponent<Danger>();
        MeshRenderer body = new GameObject("Body").AddComponent<MeshRenderer>();
        body.sharedMaterial = new Material(Shader.Find("Standard"));
        body.transform.SetParent(enemy.transform, false);
        enemy.AddComponent<Rigidbody>().useGravity = false;
        enemy.AddComponent<EnemyManager>().patrolPoints = new[] { point };
        EngineLoop.Run(5);
        Assert.Equal(point.position, enemy.transform.position);
    }
}
