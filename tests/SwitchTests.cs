using UnityEngine;
using Xunit;

/// <summary>
/// Scene 7's other switch kinds, in a row right of the start: each turns its own switch system on, charged by standing on it
/// (Switch, SwitchBasic, SwitchGlow) or with an item part placed on it (SwitchWithItems, SwitchGlowWithItems).
/// </summary>
[Collection("Engine")]
public class SwitchTests : LevelBoot
{
    /// <summary>Scene 7 with the player walked right (D) onto the switch of that name at x; its system.</summary>
    private SwitchManager WalkOnto(string name, float x)
    {
        PlayLevel(LevelsManager.SceneNames.Level04StructuredThoughts);
        HoldUntil(KeyCode.D, () => man.player.transform.position.x >= x - 0.4f);
        return GameObject.Find(name + " System").GetComponent<SwitchManager>();
    }

    [Theory]
    [InlineData("Charge Switch", 6f)]
    [InlineData("Basic Switch", 10f)]
    [InlineData("Glow Switch", 14f)]
    public void StandingOnASwitchChargesItForASecondThenItsSystemTurnsOn(string name, float x)
    {
        SwitchManager system = WalkOnto(name, x);
        EngineLoop.Run(30);
        Assert.Equal(0, system.GetState());
        RunUntil(() => system.GetState() == 1, 2);
        EngineLoop.Run(1);
        Assert.Equal(Color.white, GameObject.Find(name).GetComponent<Renderer>().material.color);
    }

    [Theory]
    [InlineData("Item Switch", 20f)]
    [InlineData("Glow Item Switch", 26f)]
    public void AnItemPlacedOnASwitchTurnsItsSystemOnAndTakenBackTurnsItOff(string name, float x)
    {
        SwitchManager system = WalkOnto(name, x);
        EngineLoop.Run(60);
        var held = man.currentSceneSetup.levelItemsManager.collectedItemPartsGO;
        int count = held.Count;
        GameObject item = held[0];
        Assert.Equal(0, system.GetState());

        InputDevices.Press(KeyCode.E);
        RunUntil(() => system.GetState() == 1, 2);
        Assert.Equal(count - 1, held.Count);
        Assert.Equal(GameObject.Find(name).transform.position + Vector3.up, item.transform.position);

        InputDevices.Press(KeyCode.E);
        RunUntil(() => system.GetState() == 0, 2);
        Assert.Contains(item, held);
    }
}
