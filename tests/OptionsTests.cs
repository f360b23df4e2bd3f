/*
 * Operates the options window of the running game with key presses. OpenOptions reaches it from
 * the main menu; E steps to the next category, arrows move between rows and change values, Return
 * activates and Backspace goes back. Each test checks the owning manager or Unity setting right
 * after the key. Several also poll the options file in SaveFolder, then call Restart and
 * RunToMainMenu to show the value is read back at the next start.
 */
using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The options window from the main menu: a changed option is saved and comes back at the next start, a key is
/// rebound, and the progress is deleted through the dialogue.</summary>
[Collection("Engine")]
public class OptionsTests : Boot
{
    /// <summary>Opens the options from the main menu, then goes that many categories to the right.</summary>
    private void OpenOptions(int category = 0)
    {
        RunToMainMenu();
        Key(KeyCode.DownArrow);
        Assert.Equal("Options Button", Selected());
        Key(KeyCode.Return);
        // Waiting for the language row to be selected shows the window has opened and focused its
        // first row; the category presses that follow depend on that focus.
        RunUntil(() => Selected() == "Text Language Value", 5);
        for (int i = 0; i < category; i++) Key(KeyCode.E);
    }

    /// <summary>
    /// The path takes its name from the options manager itself, so it follows whatever file name
    /// that manager reports.
    /// </summary>
    private string OptionsFile => Path.Combine(SaveFolder, man.optionsManager.GetFileName());

    [Fact]
    public void AChangedOptionIsSavedAndComesBackAtTheNextStart()
    {
        OpenOptions();
        Key(KeyCode.E);
        Key(KeyCode.DownArrow);
        Assert.Equal("Invert Camera X Value", Selected());
        Assert.False(man.optionsManager.invertX);

        Key(KeyCode.RightArrow);
        Assert.True(man.optionsManager.invertX);
        // The file is polled rather than checked at once, so the test does not depend on the write
        // landing in the same frame as the change.
        RunUntil(() => File.Exists(OptionsFile), 5);
        Key(KeyCode.Backspace);
        Assert.Equal("Options Button", Selected());

        // After the restart, a true invertX can only have come from the file written above, since
        // it started false.
        Restart();
        RunToMainMenu();
        Assert.True(man.optionsManager.invertX);
    }

    private static UnityEngine.UI.Text Label(string name) => GameObject.Find(name).GetComponentInChildren<UnityEngine.UI.Text>();

    [Fact]
    public void ChangingTheTextLanguageRelabelsTheMenusInItsFont()
    {
        OpenOptions();
        Assert.Equal("Go back", Label("Go Back Button").text);

        Key(KeyCode.RightArrow);
        Assert.Equal(LocalizationManager.TextLanguage.Spanish, man.optionsManager.GetSavedLanguageText());
        Assert.Equal("Volver", Label("Go Back Button").text);
        while (man.optionsManager.GetSavedLanguageText() != LocalizationManager.TextLanguage.Russian) Key(KeyCode.RightArrow);
        Key(KeyCode.Backspace);
        Assert.Equal(("Новая игра", "russianFont"), (Label("Start Game Button").text, Label("Start Game Button").font.name));
    }

    [Fact]
    public void AReboundKeyComesBackAtTheNextStartAndAKeyTakenFromAnotherActionLeavesItUnbound()
    {
        OpenOptions(3);
        Key(KeyCode.DownArrow);
        Assert.Equal("Scheme Value", Selected());
        Key(KeyCode.RightArrow);
        Key(KeyCode.DownArrow);
        Assert.Equal("Up Key Value", Selected());

        // Return on a key row starts listening, which clears the row's text until the next key
        // press is taken as the new binding.
        Key(KeyCode.Return);
        UnityEngine.UI.Text value = GameObject.Find("Up Key Value").GetComponentInChildren<UnityEngine.UI.Text>();
        Assert.True(man.platformManager.listening);
        Assert.Equal("", value.text);
        Key(KeyCode.P, 30);
        Assert.Equal("P", value.text);
        // The file must contain the new binding's number, not merely exist, since an earlier
        // change could already have written it.
        RunUntil(() => File.Exists(OptionsFile) && File.ReadAllText(OptionsFile).Contains("112"), 5);
        Key(KeyCode.DownArrow);
        Assert.Equal("Left Key Value", Selected());
        Key(KeyCode.Return);
        Key(KeyCode.LeftShift, 30);

        Restart();
        RunToMainMenu();
        Player.ControllerHelper.MapHelper maps = man.inputManager.rewiredInput.controllers.maps;
        Assert.Equal((int)KeyCode.P, maps.GetFirstElementMapWithAction(ControllerType.Keyboard, 1, false).elementIdentifierId);
        var horizontal = new System.Collections.Generic.List<ActionElementMap>();
        // An action can hold several keyboard bindings, so all of them are collected and LeftShift
        // only has to be among them.
        maps.GetElementMapsWithAction(man.inputManager.rewiredInput.controllers.Keyboard, 0, false, horizontal);
        Assert.Contains(horizontal, binding => binding.elementIdentifierId == (int)KeyCode.LeftShift);
        // A negative element id means action 5 has no keyboard key left, which is the outcome the
        // test name gives for a key taken from another action.
        Assert.True(maps.GetFirstElementMapWithAction(ControllerType.Keyboard, 5, false).elementIdentifierId < 0);
    }

    [Fact]
    public void TheInterfaceButtonsRowChangesThePromptsPlatformAndIsSaved()
    {
        OpenOptions(3);
        Assert.Equal("Interface Buttons Value", Selected());
        Key(KeyCode.RightArrow);
        Assert.Equal(PlatformButtonsManager.PlatformType.XBOXONE, man.platformButtonsManager.platformUI);
        // The check matches the exact key and value text, quotes and spacing included, so a change
        // in how the file is formatted would fail it.
        RunUntil(() => File.Exists(OptionsFile) && File.ReadAllText(OptionsFile).Contains("\"platform_interface\": \"3\""), 5);
    }

    [Fact]
    public void AVideoResetPutsTheDefaultFrameCapAndVSyncInForce()
    {
        OpenOptions(5);
        Key(KeyCode.DownArrow);
        Key(KeyCode.DownArrow);
        Assert.Equal("Max FPS Value", Selected());
        Key(KeyCode.RightArrow);
        Key(KeyCode.RightArrow);
        // Two steps right on Max FPS give a cap of 60 with vSync off. After the reset, Unity's
        // default of -1 and a vSync count of 1 must be back in force.
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);

        Key(KeyCode.DownArrow);
        Key(KeyCode.DownArrow);
        Key(KeyCode.RightArrow);
        Assert.Equal("Reset To Defaults Button", Selected());
        Key(KeyCode.Return);
        Key(KeyCode.UpArrow);
        Assert.Equal("Dialog Yes", Selected());
        Key(KeyCode.Return);
        Assert.Equal(-1, Application.targetFrameRate);
        Assert.Equal(1, QualitySettings.vSyncCount);
    }

    [Fact]
    public void DeleteProgressAsksFirstThenStartsAgainFromFreshData()
    {
        RunToMainMenu();
        man.gameDataManager.gameData.currentScene = 5;
        man.gameDataManager.Save();
        RunUntil(() => PCGameDataEngine.TheresGamedataSaveFile(), 5);
        EngineLoop.Run(10);
        OpenOptions(4);
        Assert.Equal("Delete Progress Option", Selected());

        Key(KeyCode.Return);
        // The dialogue opens on No, so a plain Return there keeps the progress; the save file is
        // checked to still exist at this point.
        Assert.Equal("Dialog No", Selected());
        Assert.True(PCGameDataEngine.TheresGamedataSaveFile());
        EngineLoop.Run(120);
        Key(KeyCode.UpArrow);
        Assert.Equal("Dialog Yes", Selected());
        Key(KeyCode.Return);

        RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)LevelsManager.SceneNames.MainMenu && Selected() == "Start Game Button", 20);
        // The fresh data starts before the scene saved earlier. The same check after Restart shows
        // the deletion reached the disk and not just memory.
        Assert.True(man.gameDataManager.gameData.currentScene < 3);

        Restart();
        RunToMainMenu();
        Assert.True(man.gameDataManager.gameData.currentScene < 3);
    }
}
