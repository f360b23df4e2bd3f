/*
 * Checks Camera.main's offset from the player's centre, field of view and fog while the tests
 * drive the game through key presses and the frame loop at 60 frames a second. One test sets
 * invert X in the main menu, one walks along z through volumes and back, and one holds Z to zoom
 * out.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The level's camera: the options chosen in the main menu, the camera volumes, field of view and fog volumes and a
/// transition ahead of the first level's start, and the zoom out.</summary>
[Collection("Engine")]
public class CameraTests : LevelBoot
{
    private static Camera Cam => Camera.main;

    /// <summary>Where the camera stands from the player's centre.</summary>
    private static Vector3 Offset => Cam.transform.position - man.playerManager.GetCenter();

    /// <summary>The offset of camera set 0 (10 behind and 30° up) and of set 1 (8 behind and 60° up).</summary>
    private static readonly Vector3 set0 = new Vector3(0f, 5f, -8.66f), set1 = new Vector3(0f, 6.93f, -4f);

    /// <summary>
    /// Passes when the two points are within 0.1 units of each other; the message shows both
    /// vectors.
    /// </summary>
    private static void AssertNear(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.1f, expected + " expected, " + actual);

    [Fact]
    public void InvertXChosenInTheMainMenuTurnsTheLevelsCameraTheOtherWay()
    {
        RunToMainMenu();
        Key(KeyCode.DownArrow);
        Key(KeyCode.Return);
        // Waits up to 5 seconds for the options screen, whose first selection is that item.
        RunUntil(() => EventSystem.current.currentSelectedGameObject?.name == "Text Language Value", 5);
        Key(KeyCode.E);
        Key(KeyCode.DownArrow);
        Key(KeyCode.RightArrow);
        Assert.True(man.optionsManager.invertX);
        Key(KeyCode.Backspace);
        // Puts the selection back on the item above the one pressed earlier, so that Play's Return
        // starts a new game.
        Key(KeyCode.UpArrow);
        Play();

        // Before any input the camera looks straight along z, to two decimal places.
        Assert.Equal(0f, Cam.transform.forward.x, 2);
        InputDevices.SetKey(KeyCode.L, true);
        EngineLoop.Run(30);
        Assert.True(Cam.transform.forward.x < -0.1f, "forward " + Cam.transform.forward);
    }

    [Fact]
    public void VolumesAndATransitionChangeTheSetTheFieldOfViewAndTheFogAndBringThemBack()
    {
        Play();
        ColorfulFog fog = Cam.GetComponent<ColorfulFog>();
        AssertNear(set0, Offset);

        WalkTo(15f);
        // 270 frames, or 4.5 seconds, let the camera blend fully into the new set.
        EngineLoop.Run(270);
        AssertNear(set1, Offset);
        Assert.Equal(30f, Cam.fieldOfView, 1);

        WalkTo(20.5f);
        EngineLoop.Run(270);
        AssertNear(set0, Offset);
        Assert.Equal(60f, Cam.fieldOfView, 1);
        Assert.Equal(60f, fog.fogEnd);

        WalkTo(27.5f);
        EngineLoop.Run(120);
        Assert.Equal(300f, fog.fogEnd);
        Assert.True(Offset.x > 3f, "offset " + Offset);

        // Walks back with S to z 22.5, which is behind the z 27.5 volume that swung the camera
        // sideways.
        HoldUntil(KeyCode.S, () => man.player.transform.position.z <= 22.5f);
        EngineLoop.Run(240);
        AssertNear(set0, Offset);
    }

    [Fact]
    public void HoldingZPullsTheCameraBackUntilItIsLetGo()
    {
        Play();
        float distance = Offset.magnitude;

        InputDevices.SetKey(KeyCode.Z, true);
        EngineLoop.Run(180);
        Assert.Equal(65f, Cam.fieldOfView, 1);
        // Zooming out must lengthen the distance by more than 15 percent, so an 8.66-unit distance
        // has to grow past about 9.96.
        Assert.True(Offset.magnitude > distance * 1.15f, distance + " before, " + Offset.magnitude + " zoomed out");

        InputDevices.SetKey(KeyCode.Z, false);
        EngineLoop.Run(300);
        Assert.Equal(60f, Cam.fieldOfView, 1);
        Assert.Equal(distance, Offset.magnitude, 1);
    }
}
