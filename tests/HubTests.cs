/*
 * Plays the hub scene: a portal's entry animation and level load, the same load with every
 * portal's particle burst switched off, the branch cutscene that clears a blocker after a level is
 * ended, and a walk around a closed blocker that must stay short of its portal.
 */
using UnityEngine;
using Xunit;

/// <summary>The hub: its portals' animation into a branch level, and the road a branch cutscene opens.</summary>
[Collection("Engine")]
public class HubTests : LevelBoot
{
    [Fact]
    public void APortalPlaysItsAnimationThenLoadsItsLevel()
    {
        PlayLevel(LevelsManager.SceneNames.Level00TheEndlessTree);
        Camera cam = man.cameraManager.cameraComponent;
        float fieldOfView = cam.fieldOfView;
        HoldUntil(KeyCode.W, () => man.playerManager.States.isEnteringPortal);
        // During the entry the player's controller is disabled; the mesh is then hidden, the
        // exterior attractor holds a particle system and the camera's field of view opens by more
        // than 5 degrees before Level02 loads.
        Assert.False(man.playerManager.enabled);
        RunUntil(() => !man.player.GetComponentInChildren<MeshRenderer>().enabled, 5);
        ParticleAttractor attractor = GameObject.Find("Exterior Particle Attractor").GetComponent<ParticleAttractor>();
        Assert.NotNull(attractor.affectedParticleSystem);
        RunUntil(() => cam.fieldOfView > fieldOfView + 5f, 5);
        RunUntil(() => Scene == (int)LevelsManager.SceneNames.Level02ShapesOfAMemory && man.playerManager != null, 60);
    }

    [Fact]
    public void APortalWithoutItsBurstStillLoadsItsLevel()
    {
        PlayLevel(LevelsManager.SceneNames.Level00TheEndlessTree);
        // Clearing burstIntoParticles on every portal before walking in shows the load does not
        // wait on the burst.
        foreach (EnteringPortalTrigger portal in Object.FindObjectsOfType<EnteringPortalTrigger>()) portal.burstIntoParticles = false;
        HoldUntil(KeyCode.W, () => man.playerManager.States.isEnteringPortal);
        RunUntil(() => Scene == (int)LevelsManager.SceneNames.Level02ShapesOfAMemory && man.playerManager != null, 60);
    }

    [Fact]
    public void TheBranchCutsceneAfterALevelTakesItsBlockerAway()
    {
        PlayLevel(LevelsManager.SceneNames.Level02ShapesOfAMemory);
        EndLevel();
        RunUntil(() => Scene == (int)LevelsManager.SceneNames.Level00TheEndlessTree && man.playerManager != null, 60);
        GameObject blocker = GameObject.Find("Branch Blocker 1");
        RunUntil(() => man.cutsceneManager.GetAStoryCutsceneIsPlaying(), 10);
        // The blocker is still there while the story cutscene plays and gone after it, with the
        // road for Level02 saved at that level's index and the second blocker left standing.
        Assert.True(blocker.activeSelf);
        RunUntil(() => !man.cutsceneManager.GetAStoryCutsceneIsPlaying(), 10);
        Assert.False(blocker.activeSelf);
        Assert.True(man.gameDataManager.gameData.openOverworldRoads[(int)LevelsManager.SceneNames.Level02ShapesOfAMemory]);
        Assert.True(GameObject.Find("Branch Blocker 2").activeSelf);
    }

    [Fact]
    public void WalkingRoundAClosedBlockerDoesNotReachItsPortal()
    {
        PlayLevel(LevelsManager.SceneNames.Level00TheEndlessTree);
        HoldUntil(KeyCode.A, () => man.player.transform.position.x <= -5.8f);
        HoldUntil(KeyCode.W, () => man.player.transform.position.z >= 4f);
        Hold(KeyCode.D, 60);
        EngineLoop.Run(60);
        Assert.False(man.playerManager.States.isEnteringPortal);
        Assert.Equal((int)LevelsManager.SceneNames.Level00TheEndlessTree, Scene);
    }
}
