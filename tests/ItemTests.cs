/*
 * Plays Level02's item systems: lamps that light one at a time in switchOrder while the player is
 * near, item parts with their visualizer and saved caught flags, a pickup that flies to a slot
 * beside the player, and the moonlight switch whose bridge comes back from the save after a
 * restart and goes when the light is blocked. Saved state is read from the level state at
 * Level02's index.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Scene 5's own items and switches: the solution switches, the older item path and the moonlight switch system.</summary>
[Collection("Engine")]
public class ItemTests : LevelBoot
{
    private const LevelsManager.SceneNames Level = LevelsManager.SceneNames.Level02ShapesOfAMemory;

    [Fact]
    public void TheSolutionSwitchesLightInTurnWhileThePlayerIsNearAndGoOutWhenItLeaves()
    {
        PlayLevel(Level);
        // Lamps in the manager's switchOrder, so the loop checks the lighting sequence, not the
        // scene order.
        SwitchSolution[] lamps = GameObject.Find("SwitchSolution").GetComponent<SwitchSolutionManager>().switchOrder.Select(s => s.GetComponent<SwitchSolution>()).ToArray();
        bool Lit(SwitchSolution lamp) => lamp.GetComponentInChildren<Light>().enabled;

        HoldUntil(KeyCode.S, () => man.player.transform.position.z <= -5f);
        HoldUntil(KeyCode.D, () => man.player.transform.position.x >= 7f);
        foreach (SwitchSolution lamp in lamps)
        {
            // Each lamp in turn must be the only one lit, at colorON and with its sound playing;
            // after the last all go dark and the first lights again.
            RunUntil(() => Lit(lamp) && lamps.Count(Lit) == 1, 2);
            Assert.Equal(lamp.colorON, lamp.GetComponent<Renderer>().material.color);
            Assert.True(lamp.GetComponent<AudioSource>().isPlaying);
        }
        RunUntil(() => !lamps.Any(Lit), 2);
        RunUntil(() => Lit(lamps[0]), 2);

        // Stepping back to x 5 puts every lamp out and the first back to colorOFF.
        HoldUntil(KeyCode.A, () => man.player.transform.position.x <= 5f);
        Assert.DoesNotContain(lamps, Lit);
        Assert.Equal(lamps[0].colorOFF, lamps[0].GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void ItemPartsShowInTheItemManagerAndAreSavedCaughtTheOneCaughtInAJumpOnLanding()
    {
        PlayLevel(Level);
        ItemManager items = GameObject.Find("Item Manager").GetComponent<ItemManager>();
        LevelGameState level = man.gameDataManager.gameData.levelGameStates[(int)Level];
        Assert.False(items.visualizerItemParts[0].activeSelf);

        HoldUntil(KeyCode.D, () => !items.itemParts[0].activeSelf);
        // Catching a part on the ground sets its caught flag at once and shows the visualizer and
        // item camera, with the render texture fading up to white.
        Assert.True(level.levelItemsCaught[0]);
        Assert.True(items.visualizerItemParts[0].activeSelf && items.itemCamera.enabled);
        Assert.Equal(1f, items.visualizerItemParts[0].GetComponent<Renderer>().material.color.a);
        RunUntil(() => items.renderTexture.color == Color.white, 1);

        HoldUntil(KeyCode.D, () => man.player.transform.position.x >= 10f);
        InputDevices.SetKey(KeyCode.Space, true);
        // A part caught mid-jump vanishes from view but is only saved as caught, and deactivated,
        // when the player lands.
        RunUntil(() => !items.itemParts[1].GetComponent<MeshRenderer>().enabled, 2);
        InputDevices.SetKey(KeyCode.Space, false);
        Assert.False(level.levelItemsCaught[1]);
        RunUntil(() => !items.itemParts[1].activeSelf, 3);
        Assert.True(man.playerManager.States.isGrounded && level.levelItemsCaught[1]);
        RunUntil(() => items.activateTargetObject.activeSelf, 1);
        RunUntil(() => !items.itemCamera.enabled && !items.renderTexture.enabled, 5);
    }

    [Fact]
    public void APickupFliesToItsSlotBesideThePlayerAndThePlainOneIsHidden()
    {
        PlayLevel(Level);
        Transform pickup = GameObject.Find("Pickup 1").transform;
        Transform slot = GameObject.Find("Item Position 1").transform;

        HoldUntil(KeyCode.D, () => man.player.transform.position.x >= 14f);
        Assert.False(pickup.GetComponent<SphereCollider>().enabled);
        HoldUntil(KeyCode.D, () => GameObject.Find("Memory Shard") == null);
        // The pickup must shrink to 0.2 and settle within 0.05 of its slot, with its first child,
        // the plain one, hidden.
        RunUntil(() => pickup.localScale == new Vector3(0.2f, 0.2f, 0.2f) && (pickup.position - slot.position).magnitude < 0.05f, 3);
        Assert.False(pickup.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void TheMoonlitSwitchAndAnItemBringUpTheBridgeAfterAReloadTooAndTheBridgeGoesWhenTheLightIsBlocked()
    {
        PlayLevel(Level);
        Renderer moon = GameObject.Find("Moonlight Switch").GetComponent<Renderer>();
        Assert.Equal(Color.white, moon.material.color);
        WalkTo(3f);
        HoldUntil(KeyCode.D, () => man.player.transform.position.x >= 7.5f);
        EngineLoop.Run(30);
        InputDevices.Press(KeyCode.E);
        RunUntil(() => GameObject.Find("Moonlight Bridge") != null, 5);
        RunUntil(() => man.gameDataManager.gameData.levelGameStates[(int)Level].switchesSystems[1].switchElements[0] == 0, 5);
        // Waits until the save is done and its temp file gone, so the restart reads a finished
        // save.
        RunUntil(() => !man.platformManager.save && !File.Exists(Path.Combine(SaveFolder, PCGameDataEngine.tempFileName)), 5);
        EngineLoop.Run(10);

        Restart();
        RunToMainMenu();
        InputDevices.Press(KeyCode.Return);
        // After Restart, Return on the main menu resumes Level02, where the bridge and item part 1
        // at (8, 1, 3.5) are restored.
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)Level && man.playerManager != null && !LevelsManager.loadingScene, 60);
        RunUntil(() => man.playerManager.States.isGrounded && !man.levelsManager.IsFading());
        Assert.NotNull(GameObject.Find("Moonlight Bridge"));
        Assert.Equal(new Vector3(8f, 1f, 3.5f), GameObject.Find("Item Part 1").transform.position);

        WalkTo(3f);
        HoldUntil(KeyCode.D, () => man.player.transform.position.x >= 14.5f);
        // At x 14.5 the light is blocked: the bridge goes and the switch turns black.
        RunUntil(() => GameObject.Find("Moonlight Bridge") == null, 3);
        Assert.Equal(Color.black, GameObject.Find("Moonlight Switch").GetComponent<Renderer>().material.color);
    }
}
