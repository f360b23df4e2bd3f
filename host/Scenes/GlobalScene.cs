using System.Reflection;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Build scene 0: the root managers object as the prefab holds it (GlobalManagers first, each manager on its own child,
    /// the PC platform components), the UI the managers drive (fader, loading panel, pause menu, options window, dialogue,
    /// cutscene bars) and the event system.
    /// </summary>
    public static class GlobalScene
    {
        public static void Build()
        {
            GameObject root = Kit.Go("Global Managers");
            GlobalManagers global = Kit.Add<GlobalManagers>(root);
            Transform r = root.transform;

            global.platformButtonsManager = Kit.Add<PlatformButtonsManager>("Platform Buttons Manager", r);
            ButtonSprites(global.platformButtonsManager);
            global.levelsManager = Kit.Add<LevelsManager>("Levels Manager", r);
            global.inputManager = Kit.Add<InputManager>("Input Manager", r);
            global.platformManager = Kit.Add<PlatformManager>("Platform Manager", r);
            PlatformComponents(global.platformManager);
            global.fmodEventsManager = Kit.Add<FMODEventsManager>("FMOD Events Manager", r);
            EventPaths(global.fmodEventsManager);
            global.audioManager = Kit.Add<AudioManager>("Audio Manager", r);
            global.gameDataManager = Kit.Add<GameDataManager>("Game Data Manager", r);
            global.optionsManager = Kit.Add<OptionsManager>("Options Manager", r);
            Fonts(global.optionsManager);
            global.localizationManager = Kit.Add<LocalizationManager>("Localization Manager", r);
            global.controlsManager = Kit.Add<ControlsManager>("Controls Manager", r);
            global.screenshotManager = Kit.Add<ScreenshotManager>("Screenshot Manager", r);
            global.cutsceneManager = Kit.Add<CutsceneManager>("Cutscene Manager", r);
            global.rumbleManager = Kit.Add<RumbleManager>("Rumble Manager", r);
            RumbleAssets(global.rumbleManager);
            global.spawnManager = Kit.Add<SpawnManager>("Spawn Manager", r);
            global.cameraManager = Kit.Add<CameraManager>("Camera Manager", r);
            global.menuManager = Kit.Add<MenuManager>("Menu Manager", r);
            global.qualityOptionsManager = Kit.Add<QualityOptionsManager>("Quality Options Manager", r);
            global.debugManager = Kit.Add<DebugManager>("Debug Manager", r);
            global.demoManager = Kit.Add<DemoManager>("Demo Manager", r);
            global.preventNullUISelection = Kit.Add<PreventNullUISelection>("Prevent Null UI Selection", r);

            LevelsUI(global.levelsManager);
            Menus.Build(global);
            CutsceneUI(global.cutsceneManager);
            SkipPrompt(global.cutsceneManager.skipPanel, global.platformButtonsManager);

            GameObject events = Kit.Go("EventSystem");
            Kit.Add<EventSystem>(events);
            Kit.Add<RewiredStandaloneInputModule>(events);
        }

        private static void PlatformComponents(PlatformManager platform)
        {
            GameObject pc = Kit.Go("PC Components", platform.transform);
            platform.steamManagerComponent = Kit.Add<SteamManager>(pc);
            platform.steamStatsAndAchievementsComponent = Kit.Add<SteamStatsAndAchievements>(pc);
            Kit.Add<PCPlatformControl>(pc);
            Kit.Add<PCGameDataEngine>(pc);
            platform.pcComponents = pc;
            platform.ps4Components = Kit.Go("PS4 Components", platform.transform, false);
            platform.switchComponents = Kit.Go("Switch Components", platform.transform, false);
            platform.xboxoneComponents = Kit.Go("XboxOne Components", platform.transform, false);
            Kit.Set(platform, "ReadWriteIntervalForTimer", 0.5f);
        }

        /// <summary>
        /// The FMOD event of each sound the manager names, "event:/group/name" as the FMOD project lays them out; a voice
        /// line in its language's folder, "event:/Voice/English/en_name" (the localization swaps the language part).
        /// </summary>
        private static void EventPaths(FMODEventsManager events)
        {
            foreach (FieldInfo group in typeof(FMODEventsManager).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object paths = group.GetValue(events);
                string folder = group.Name == nameof(FMODEventsManager.voice) ? "event:/Voice/English/en_" : "event:/" + group.Name + "/";
                foreach (FieldInfo sound in group.FieldType.GetFields(BindingFlags.Instance | BindingFlags.Public))
                    if (sound.FieldType == typeof(string)) sound.SetValue(paths, folder + sound.Name);
                group.SetValue(events, paths);
            }
        }

        /// <summary>The button sprites the manager looks up, each a blank placeholder named after its field.</summary>
        private static void ButtonSprites(PlatformButtonsManager buttons)
        {
            foreach (FieldInfo field in typeof(PlatformButtonsManager).GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (field.FieldType == typeof(Sprite)) field.SetValue(buttons, new Sprite { name = field.Name });
        }

        /// <summary>
        /// A rumble asset (RumbleScriptableObject) for each rumble the manager names, named after it, as the project's assets
        /// hold them: plain curves, every motor at full for a second, the portal's for the three seconds of its entering and
        /// the level's load.
        /// </summary>
        private static void RumbleAssets(RumbleManager rumble)
        {
            foreach (FieldInfo group in typeof(RumbleManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (!group.FieldType.IsValueType || group.FieldType.DeclaringType != typeof(RumbleManager)) continue;
                object assets = group.GetValue(rumble);
                foreach (FieldInfo field in group.FieldType.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    RumbleScriptableObject asset = ScriptableObject.CreateInstance<RumbleScriptableObject>();
                    asset.name = field.Name;
                    field.SetValue(assets, asset);
                }
                group.SetValue(rumble, assets);
            }
            rumble.RumbleGeneral.rumbleLevelPortal.duration = 3f;
        }

        /// <summary>The button held to skip a cutscene, on its skip panel: a pad icon (PlatformButton), the jump button's as the
        /// prefab holds it until the bindings change.</summary>
        private static void SkipPrompt(GameObject skipPanel, PlatformButtonsManager buttons)
        {
            Image icon = Kit.Add<Image>("Skip Button", skipPanel.transform);
            icon.sprite = buttons.aButton_xb;
            Kit.Add<PlatformButton>(icon.gameObject).buttonAction = PlatformButtonsManager.GamePadButtonType.Jump;
        }

        /// <summary>The fonts OptionsManager picks by text language and scene (placeholders, named after their fields).</summary>
        private static void Fonts(OptionsManager options)
        {
            foreach (string font in new[] { "splashscreenFont", "defaultFont", "subsFont", "russianFont", "chineseFont", "chineseSubsFont",
                         "japaneseFont", "japaneseSubsFont", "koreanFont", "koreanSubsFont" })
                Kit.Set(options, font, new Font(font));
        }

        private static void LevelsUI(LevelsManager levels)
        {
            Transform canvas = Kit.Add<Canvas>("Fader Canvas").transform;
            RawImage fader = Kit.Add<RawImage>("Screen Fader", canvas);
            fader.color = Color.black;
            levels.fader = fader;
            GameObject loading = Kit.Go("Loading Panel", canvas, false);
            Kit.Add<LoadingCircle>(Kit.Add<Image>("Loading Circle", loading.transform).gameObject);
            Kit.Set(levels, "loadingPanel", loading);
        }

        private static void CutsceneUI(CutsceneManager cutscenes)
        {
            Transform canvas = Kit.Add<Canvas>("Cutscene Canvas").transform;
            cutscenes.cutsceneCanvas = canvas.gameObject;
            GameObject panel = Kit.Go("Cutscene Panel", canvas);
            Kit.Add<Image>("Top Blackbar", panel.transform);
            Kit.Add<Image>("Bottom Blackbar", panel.transform);
            cutscenes.cutscenePanel = panel;
            GameObject skip = Kit.Go("Skip Panel", canvas);
            Image circle = Kit.Add<Image>("Skip Circle", skip.transform);
            Kit.Add<Image>("Skip Circle Fill", circle.transform);
            Kit.Label("Skip Text", skip.transform);
            cutscenes.skipPanel = skip;
        }
    }
}
