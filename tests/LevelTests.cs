/*
 * Plays the core of the game through the LevelBoot helpers, mostly in Level01: walking and
 * jumping, a late jump off an edge and an early one after landing, sprint and the slide after
 * release, pause and Continue, a switch system that opens the level end and saves, death by poison
 * or falling and the respawn at the checkpoint, gravity turning on a curve, the way to the hub,
 * and the FMOD events of steps, landings and falls. NewGame facts wait for the intro by hand; Play
 * also waits for the fade.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Playing: a new game from the main menu reaches the first level, where the player walks, jumps and pauses.</summary>
[Collection("Engine")]
public class LevelTests : LevelBoot
{
    [Fact]
    public void ANewGameReachesTheFirstLevelWhereThePlayerWalksAndJumps()
    {
        NewGame();
        RunUntil(() => man.playerManager.States.isGrounded && !man.cutsceneManager.GetAStoryCutsceneIsPlaying());
        Vector3 start = man.player.transform.position;

        // Thirty frames of W must carry the player more than one unit; ten frames of held Space
        // must lift it over half a unit, and it lands back at the same height to two decimals.
        Hold(KeyCode.W, 30);
        Assert.True((man.player.transform.position - start).magnitude > 1f);

        float ground = man.player.transform.position.y;
        InputDevices.SetKey(KeyCode.Space, true);
        EngineLoop.Run(10);
        Assert.True(man.player.transform.position.y > ground + 0.5f);
        InputDevices.SetKey(KeyCode.Space, false);
        RunUntil(() => man.playerManager.States.isGrounded, 5);
        Assert.Equal(ground, man.player.transform.position.y, 2);
    }

    [Fact]
    public void PauseStopsTimeAndTheMainMenuThenOffersToContinueTheLevel()
    {
        NewGame();
        InputDevices.Press(KeyCode.Escape);
        EngineLoop.Run(12);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Continue PauseButton", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        InputDevices.Press(KeyCode.Return);
        EngineLoop.Run(12);
        Assert.Equal(1f, Time.timeScale);

        InputDevices.Press(KeyCode.Escape);
        EngineLoop.Run(12);
        // Four downs from Continue reach the Main Menu button; the main menu then labels its start
        // button Continue, and Return resumes Level01.
        for (int i = 0; i < 4; i++)
        {
            InputDevices.Press(KeyCode.DownArrow);
            EngineLoop.Run(12);
        }
        Assert.Equal("Main Menu PauseButton", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        InputDevices.Press(KeyCode.Return);
        RunToMainMenu();
        Assert.Equal("Continue", GameObject.Find("Start Game Button").GetComponentInChildren<UnityEngine.UI.Text>().text);

        InputDevices.Press(KeyCode.Return);
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)LevelsManager.SceneNames.Level01Birth && man.playerManager != null, 60);
    }

    [Fact]
    public void TheItemOnTheSwitchOpensTheEndWhichLeadsToTheOverworld()
    {
        NewGame();
        RunUntil(() => man.playerManager.States.isGrounded && !man.cutsceneManager.GetAStoryCutsceneIsPlaying());
        LevelGameState level = man.gameDataManager.gameData.levelGameStates[(int)LevelsManager.SceneNames.Level01Birth];

        WalkTo(5f);
        // Walking to z 5 catches item 0; E uses it, the level end appears and switch element 0 of
        // system 0 is saved as 0.
        Assert.True(level.levelItemsCaught[0]);
        InputDevices.Press(KeyCode.E);
        RunUntil(() => GameObject.Find("Level End") != null, 10);
        RunUntil(() => level.switchesSystems[0].switchElements[0] == 0, 5);

        // Walking on into the end loads the hub, marks Level01 finished and grants its
        // achievement.
        WalkTo(8f);
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)LevelsManager.SceneNames.Level00TheEndlessTree && man.playerManager != null, 60);
        Assert.True(man.gameDataManager.gameData.levelGameStates[(int)LevelsManager.SceneNames.Level01Birth].finishedLevel);
        RunUntil(() => Steamworks.SteamUserStats.GetAchievement("ACH_LEVEL_01", out bool achieved) && achieved, 10);
    }

    [Fact]
    public void ASystemTargetSkippedByANegativeDelayStillLetsTheSystemSave()
    {
        NewGame();
        RunUntil(() => man.playerManager.States.isGrounded && !man.cutsceneManager.GetAStoryCutsceneIsPlaying());
        SwitchManager system = man.currentSceneSetup.levelSwitchManagers[0];
        // Copied out, changed and stored back, so the array holds the negative delay whether
        // Target is a struct or a class; the system must still reach state 1 and save.
        SwitchManager.Target end = system.targets[0];
        end.delayOn = -1f;
        system.targets[0] = end;
        LevelGameState level = man.gameDataManager.gameData.levelGameStates[(int)LevelsManager.SceneNames.Level01Birth];

        WalkTo(5f);
        InputDevices.Press(KeyCode.E);
        RunUntil(() => system.GetState() == 1, 5);
        RunUntil(() => level.switchesSystems[0].switchElements[0] == 0, 5);
    }

    [Fact]
    public void DyingInPoisonReturnsThePlayerToTheLastCheckpoint()
    {
        NewGame();
        RunUntil(() => man.playerManager.States.isGrounded && !man.cutsceneManager.GetAStoryCutsceneIsPlaying());
        WalkTo(2f);
        // At z 2 the checkpoint index becomes 1 and a save file is written before the player dies.
        Assert.Equal(1, man.gameDataManager.gameData.levelGameStates[(int)LevelsManager.SceneNames.Level01Birth].lastSafeSpawner);
        RunUntil(() => PCGameDataEngine.TheresGamedataSaveFile(), 5);

        // The poison water shakes the camera until the player dies.
        float height = Camera.main.transform.position.y, shake = 0f;
        // The condition doubles as a sampler, keeping the camera's largest vertical offset from
        // its start height each time it is checked.
        HoldUntil(KeyCode.D, () =>
        {
            shake = Mathf.Max(shake, Mathf.Abs(Camera.main.transform.position.y - height));
            return man.playerManager.States.isDead;
        });
        Assert.True(shake > 0.02f, "shake " + shake);
        RunUntil(() => !man.playerManager.States.isDead, 10);
        // Respawn is within 0.01 of (0, 0, 2), the checkpoint passed at z 2.
        Assert.True((man.player.transform.position - new Vector3(0f, 0f, 2f)).magnitude < 0.01f);
        WalkTo(3f);
    }

    [Fact]
    public void TheEnemyPatrolsThenWakesAtThePlayerAndKillsIt()
    {
        PlayLevel(LevelsManager.SceneNames.Level02ShapesOfAMemory);
        Transform enemy = GameObject.Find("Enemy").transform;
        float start = enemy.position.z;
        RunUntil(() => Mathf.Abs(enemy.position.z - start) > 1f, 5);

        HoldUntil(KeyCode.A, () => man.player.transform.position.x <= -6f);
        RunUntil(() => man.playerManager.States.isDisabledByEnemy, 5);
        RunUntil(() => man.playerManager.States.isDead, 10);
    }

    /// <summary>How far the player goes left in half a second from standing.</summary>
    private static float HalfASecondLeft()
    {
        float x = man.player.transform.position.x;
        // The next 30 frames let the player stop, so a following measure starts from standing too.
        Hold(KeyCode.A, 30);
        float distance = x - man.player.transform.position.x;
        EngineLoop.Run(30);
        return distance;
    }

    [Fact]
    public void HeldShiftSprintsAndTheBodyGoesOnAMomentAfterTheKeyIsLetGo()
    {
        Play();
        float walked = HalfASecondLeft();
        InputDevices.SetKey(KeyCode.LeftShift, true);
        float sprinted = HalfASecondLeft();
        InputDevices.SetKey(KeyCode.LeftShift, false);
        // Shift is held across the whole second measure; sprinting must cover more than 1.5 times
        // the walked distance.
        Assert.True(sprinted > 1.5f * walked, walked + " walked, " + sprinted + " sprinted");

        InputDevices.SetKey(KeyCode.A, true);
        EngineLoop.Run(30);
        InputDevices.SetKey(KeyCode.A, false);
        // x is read once A is let go; over the next 30 frames the body must slide on by between
        // 0.1 and 1.
        float x = man.player.transform.position.x;
        EngineLoop.Run(30);
        Assert.InRange(x - man.player.transform.position.x, 0.1f, 1f);
    }

    [Fact]
    public void AJumpJustAfterWalkingOffTheEdgeStillJumpsButNotOneJustAfterLanding()
    {
        Play();
        float ground = man.player.transform.position.y;
        InputDevices.SetKey(KeyCode.Space, true);
        // A 2-frame tap jumps; a press just as the player lands must not jump again within 10
        // frames.
        EngineLoop.Run(2);
        InputDevices.SetKey(KeyCode.Space, false);
        RunUntil(() => man.playerManager.States.isGrounded, 5);
        InputDevices.Press(KeyCode.Space);
        EngineLoop.Run(10);
        Assert.Equal(ground, man.player.transform.position.y, 2);

        // Walking off the edge, then holding Space for 15 frames must still rise more than one
        // unit above the ground left.
        HoldUntil(KeyCode.S, () => !man.playerManager.States.isGrounded);
        InputDevices.SetKey(KeyCode.Space, true);
        EngineLoop.Run(15);
        InputDevices.SetKey(KeyCode.Space, false);
        Assert.True(man.player.transform.position.y > ground + 1f);
    }

    [Fact]
    public void WalkingOffTheEdgeKillsAfterTheFallAndRespawnsAtTheCheckpoint()
    {
        Play();
        HoldUntil(KeyCode.S, () => !man.playerManager.States.isGrounded);
        RunUntil(() => man.playerManager.States.isDead, 5);
        // The death comes below minus deathFallDistance, plays the void death event and respawns
        // at the origin.
        Assert.True(man.player.transform.position.y < -man.playerManager.deathFallDistance);
        Assert.Contains("event:/player/deathVoid", Played());
        RunUntil(() => !man.playerManager.States.isDead, 10);
        Assert.True(man.player.transform.position.magnitude < 0.01f);
    }

    [Fact]
    public void OnTheCurveThePlayersGravityTurnsToTheWall()
    {
        Play();
        Assert.Equal(EtherbornUtils.Direction.Y_Negative, man.playerManager.GetGravity());
        // Walking left up the curve turns gravity to X_Negative, leaving the player grounded on
        // the wall above y 1.
        HoldUntil(KeyCode.A, () => man.playerManager.GetGravity() == EtherbornUtils.Direction.X_Negative);
        Assert.True(man.player.transform.position.y > 1f && man.playerManager.States.isGrounded);
    }

    [Fact]
    public void TheTopDoorLoadsItsScene()
    {
        Play();
        InputDevices.SetKey(KeyCode.S, true);
        // S stays held while A runs until the load starts; once the hub is in, Level01's FMOD bank
        // must not be among the loaded banks.
        HoldUntil(KeyCode.A, () => LevelsManager.loadingScene);
        InputDevices.SetKey(KeyCode.S, false);
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)LevelsManager.SceneNames.Level00TheEndlessTree, 60);
        Assert.DoesNotContain("/Level_01_Birth.bank", FMODUnity.RuntimeManager.LoadedBanks);
    }

    [Fact]
    public void WalkingPlaysFootstepsAndAJumpPlaysItsLanding()
    {
        Play();
        Hold(KeyCode.A, 60);
        Assert.Contains("event:/player/stepWalkGround", Played());
        // Played yields null for instances whose path cannot be read, hence the null check; no
        // landing event yet, as the player has not left the ground.
        Assert.DoesNotContain(Played(), p => p != null && p.StartsWith("event:/player/landing"));
        InputDevices.SetKey(KeyCode.Space, true);
        EngineLoop.Run(10);
        InputDevices.SetKey(KeyCode.Space, false);
        RunUntil(() => man.playerManager.States.isGrounded, 5);
        EngineLoop.Run(5);
        Assert.Contains("event:/player/landingGround", Played());
    }

    [Fact]
    public void HoldingTheOppositeKeyTurnsThePlayerRoundAtOnce()
    {
        Play();
        InputDevices.SetKey(KeyCode.W, true);
        EngineLoop.Run(60);
        InputDevices.SetKey(KeyCode.W, false);
        InputDevices.SetKey(KeyCode.S, true);
        EngineLoop.Run(6);
        // Six frames into S after a full W walk z is read; three frames later it must already be
        // lower, so the turn is immediate.
        float z = man.player.transform.position.z;
        EngineLoop.Run(3);
        Assert.True(man.player.transform.position.z < z);
    }

    /// <summary>How high the player rises on a held jump from standing.</summary>
    private static float JumpHeight()
    {
        // Samples the highest y over 40 frames of held Space, then lands and settles for 30 frames
        // so the next jump starts alike.
        float ground = man.player.transform.position.y, top = ground;
        InputDevices.SetKey(KeyCode.Space, true);
        for (int i = 0; i < 40; i++)
        {
            EngineLoop.Run(1);
            top = Mathf.Max(top, man.player.transform.position.y);
        }
        InputDevices.SetKey(KeyCode.Space, false);
        RunUntil(() => man.playerManager.States.isGrounded, 5);
        EngineLoop.Run(30);
        return top - ground;
    }

    [Fact]
    public void AfterPauseAndContinueThePlayerJumpsAsHighAsBefore()
    {
        Play();
        float before = JumpHeight();
        // A pause and Continue in between must leave timeScale at 1 and the jump as high, to one
        // decimal.
        Key(KeyCode.Escape);
        Key(KeyCode.Return);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(before, JumpHeight(), 1);

        // Jump let go of during a pause: at Continue the rise ends.
        InputDevices.SetKey(KeyCode.Space, true);
        EngineLoop.Run(5);
        Key(KeyCode.Escape);
        float paused = man.player.transform.position.y;
        // Space is released during the pause; after Continue the player must be no higher than
        // where it was paused.
        InputDevices.SetKey(KeyCode.Space, false);
        Key(KeyCode.Return);
        Assert.True(man.player.transform.position.y <= paused, "rose to " + man.player.transform.position.y + " from " + paused);
    }

    [Fact]
    public void AFallFromTheLedgeLandsAliveWithTheHighFallsLanding()
    {
        Play();
        HoldUntil(KeyCode.S, () => man.player.transform.position.z <= -8f);
        HoldUntil(KeyCode.A, () => man.player.transform.position.x <= -28.5f);
        HoldUntil(KeyCode.S, () => man.player.transform.position.z <= -10.5f);
        InputDevices.SetKey(KeyCode.D, true);
        // The route reaches a ledge above y 15; walking on off it sets isFallingHigh.
        RunUntil(() => man.player.transform.position.x >= -4f, 10);
        Assert.True(man.player.transform.position.y > 15f && man.playerManager.States.isGrounded);

        RunUntil(() => man.playerManager.States.isFallingHigh, 5);
        InputDevices.SetKey(KeyCode.D, false);
        RunUntil(() => man.playerManager.States.isGrounded, 5);
        EngineLoop.Run(5);
        Assert.False(man.playerManager.States.isDead);
        Assert.Equal(0f, man.player.transform.position.y, 2);
        // Played is a Select over CreatedInstances, so an index in one is the same instance in the
        // other; the fall event's Falls parameter must read 1.
        FMOD.Studio.EventInstance fall = FMODUnity.RuntimeManager.CreatedInstances[Played().ToList().IndexOf("event:/player/fallToVoid")];
        fall.getParameter("Falls", out FMOD.Studio.ParameterInstance falls);
        falls.getValue(out float value);
        Assert.Equal(1f, value);
        Assert.Contains("event:/player/landingGround", Played());
        Assert.True(man.playerManager.States.isFallingHigh);
        RunUntil(() => !man.playerManager.States.isFallingHigh, 1);
    }
}
