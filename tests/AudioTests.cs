/*
 * Plays the game frame by frame from the LevelBoot fixture and checks FMOD state along fixed
 * routes of scene loads and key holds. Playing polls the runtime's created instances until one
 * with the wanted path is PLAYING, and LevelBanks keeps only level and credit banks from the
 * loaded list. The tests then assert that superseded instances have turned invalid and that
 * cutscene and save flags changed as expected.
 */
using System.Linq;
using FMOD.Studio;
using UnityEngine;
using Xunit;
using static LevelsManager;

/// <summary>Sound and cutscenes: each scene's music and bank, skipping the ending's cutscene, a cutscene's seen flag in the
/// game plus, a cutscene's voice in the voice language, and the older skip of a memory cutscene.</summary>
[Collection("Engine")]
public class AudioTests : LevelBoot
{
    /// <summary>Waits until an event plays and gives its instance.</summary>
    private static EventInstance Playing(string path)
    {
        EventInstance found = default;
        // The condition assigns found as it checks, so when it first holds, found is the matching
        // instance. With no match, FirstOrDefault gives a default handle that is not valid, and
        // RunUntil fails the test after 60 seconds (3600 frames).
        RunUntil(() => (found = FMODUnity.RuntimeManager.CreatedInstances.FirstOrDefault(i => i.getDescription(out EventDescription d) == FMOD.RESULT.OK
            && d.getPath(out string p) == FMOD.RESULT.OK && p == path
            && i.getPlaybackState(out PLAYBACK_STATE state) == FMOD.RESULT.OK && state == PLAYBACK_STATE.PLAYING)).isValid(), 60);
        return found;
    }

    /// <summary>The level banks loaded now.</summary>
    private static string[] LevelBanks() => FMODUnity.RuntimeManager.LoadedBanks.Where(b => b.StartsWith("/Level") || b == "/Credits.bank").ToArray();

    [Fact]
    public void EachScenePlaysItsMusicFromItsBankAndStopsItWhenLeft()
    {
        RunToMainMenu();
        EventInstance menu = Playing("event:/music/levelXMainMenu");
        InputDevices.Press(KeyCode.Return);
        EventInstance room = Playing("event:/music/levelXTheYellowRoom");
        // Leaving a scene releases its music instance, so the old handle is no longer valid.
        Assert.False(menu.isValid());

        EventInstance birth = Playing("event:/music/level01Birth");
        Assert.False(room.isValid());
        // Only the birth bank remains among level and credit banks, so the earlier scene's bank
        // was unloaded.
        Assert.Equal(new[] { "/Level_01_Birth.bank" }, LevelBanks());

        EndLevel();
        Playing("event:/music/level00TheEndlessTree01");
        Assert.False(birth.isValid());
        Assert.Equal(new[] { "/Level_00_The_Endless_Tree.bank" }, LevelBanks());
    }

    [Fact]
    public void SkippingTheEndingsCutsceneEndsItAtOnceAndItsEndStillStopsTheMusicAndGoesOnToTheCredits()
    {
        RunToMainMenu();
        man.levelsManager.UnloadActiveSceneAndLoadScene((int)SceneNames.LevelXEnding, (int)SceneNames.MainMenu);
        RunUntil(() => man.cutsceneManager.GetAStoryCutsceneIsPlaying(), 60);
        // The skip (jump) held for its 1.5 seconds, short of the cutscene's 2.
        Hold(KeyCode.Space, 95);
        // After the skip no cutscene is playing and the ending music is released, yet the credits
        // scene must still follow within 20 seconds.
        Assert.Null(man.cutsceneManager.GetPlayingCutscene());
        Assert.False(man.fmodEventsManager.GetEndingMusicInstance().isValid());
        RunUntil(() => Scene == (int)SceneNames.LevelXCredits, 20);
    }

    [Fact]
    public void ACutsceneSeenInTheGamePlusIsMarkedSeenThereNotInTheFirstGame()
    {
        PlayLevel(SceneNames.Level01Birth);
        man.levelsManager.UnloadActiveSceneAndLoadScene((int)SceneNames.MainMenu, (int)SceneNames.Level01Birth);
        RunToMainMenu();
        man.gameDataManager.SetPlayingPlusGame(true);
        PlayLevel(SceneNames.Level01Birth);

        // Walk back past z -3.5, then sideways until the voice cutscene starts; it must finish
        // within 10 seconds.
        HoldUntil(KeyCode.S, () => man.player.transform.position.z < -3.5f);
        HoldUntil(KeyCode.D, () => man.cutsceneManager.GetPlayingCutscene()?.name == "Birth Voice Cutscene");
        RunUntil(() => man.cutsceneManager.GetPlayingCutscene() == null, 10);
        Assert.True(man.gameDataManager.SeenCutscene(1, false));
        // The first game's state for the birth level keeps cutscene 1 unseen, while SeenCutscene
        // reports it seen.
        Assert.False(man.gameDataManager.gameData.levelGameStates[(int)SceneNames.Level01Birth].seenCutscenes[1]);
    }

    [Fact]
    public void ALevelsCutsceneClipPlaysItsEventAndItsVoiceInTheVoiceLanguage()
    {
        RunToMainMenu();
        // The voice language is saved before the level loads, so its cutscene starts the Spanish
        // voice event.
        man.optionsManager.SetAndSaveSavedLanguageVoice(LocalizationManager.VoiceLanguage.Spanish);
        man.levelsManager.UnloadActiveSceneAndLoadScene((int)SceneNames.Level01Birth, (int)SceneNames.MainMenu);
        EventInstance spanish = Playing("event:/Voice/Spanish/es_story01Birth01");
        Assert.Contains("event:/birth/playerInspire", Played());

        // Changing the language while the cutscene plays releases the Spanish instance and starts
        // the Catalan one.
        man.optionsManager.SetAndSaveSavedLanguageVoice(LocalizationManager.VoiceLanguage.Catalan);
        Assert.False(spanish.isValid());
        Playing("event:/Voice/Catalan/cat_story01Birth01");
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void HoldingJumpASecondSkipsTheMemoryCutsceneThatTheCutsceneManagerDoesNotSkip(bool withPanel)
    {
        Play();
        // The skip must work even without its panel, so the theory runs once with the panel and
        // once without it.
        if (!withPanel) Object.FindObjectOfType<Slate.PlayCutsceneOnTrigger>().cutscene.GetComponent<SkipCutscene>().skipPanel = null;
        HoldUntil(KeyCode.W, () => man.player.transform.position.z >= 5f);
        HoldUntil(KeyCode.D, () => man.player.transform.position.x >= 27f);
        HoldUntil(KeyCode.S, () => man.cutsceneManager.GetPlayingCutscene() != null);
        Slate.Cutscene memory = man.cutsceneManager.GetPlayingCutscene();
        Assert.Equal("Birth Memory Cutscene", memory.name);

        // Space stays held rather than pressed once. At 60 frames per second, 70 frames is about
        // 1.17 seconds, past the one-second hold.
        InputDevices.SetKey(KeyCode.Space, true);
        EngineLoop.Run(70);
        Assert.False(memory.isActive);
        Assert.False(man.playerManager.States.isInCutscene);
    }
}
