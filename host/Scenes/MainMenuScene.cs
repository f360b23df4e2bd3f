using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Build scene 2: the main menu's camera, its background animation, its music, canvas and buttons.</summary>
    public static class MainMenuScene
    {
        public static void Build()
        {
            MenuCamera();
            LevelAudio.Music(FMODEventsManager.MusicEvent.LevelXMainMenu);
            GameObject canvas = Kit.Go("Menu Canvas");
            MainMenuManager menu = Kit.Add<MainMenuManager>("Main Menu Manager");
            Kit.Set(menu, "menuCanvas", Kit.Add<Canvas>(canvas));
            Kit.Set(menu, "graphicRaycaster", Kit.Add<GraphicRaycaster>(canvas));
            GameObject panel = Kit.Go("Menu", canvas.transform);
            menu.menuPanel = panel;
            Kit.Set(menu, "timeOutEnabled", true);

            OnSelectPointerClear game = Menus.Button("Start Game Button", panel.transform, "menu_newgame");
            OnSelectPointerClear gamePlus = Menus.Button("Start Game Plus Button", panel.transform, "menu_newgameplus");
            OnSelectPointerClear options = Menus.Button("Options Button", panel.transform, "menu_options");
            OnSelectPointerClear exit = Menus.Button("Exit Button", panel.transform, "menu_exit");
            Menus.Column(game, gamePlus, options, exit);
            Kit.Set(menu, "gameButton", game.gameObject);
            Kit.Set(menu, "gamePlusButton", gamePlus.gameObject);
            Kit.Set(menu, "optionsButton", options.gameObject);
            Kit.Set(menu, "exitButton", exit.gameObject);
            menu.optionsButtonSelectable = options;
            Kit.Set(menu, "newGameText", Multiple(game.gameObject, "menu_newgame", "menu_continue"));
            Kit.Set(menu, "newGamePlusText", Multiple(gamePlus.gameObject, "menu_newgameplus", "menu_continueplus"));
            Kit.Set(menu, "titlePanel", Kit.Go("Title Panel", canvas.transform));
            Kit.Set(menu, "characterPanel", Kit.Go("Character Panel", canvas.transform));
        }

        /// <summary>
        /// The camera gliding in to the menu (MainMenuCamera); "Managers" with the scene setup (its camera the menu camera,
        /// its fade colour clear) and MainMenuLevelsManager, the older scene loader, which fades its "Menu Fader" out to the
        /// setup's colour and its audio source in; "Main Menu Animation": the background cubes turning (MainMenuAnimation)
        /// while the menu is the scene loaded last, and its light (MainMenuAnimationAlt).
        /// </summary>
        private static void MenuCamera()
        {
            MainMenuCamera glide = Kit.Add<MainMenuCamera>(Kit.MainCamera());
            glide.startPosition = new Vector3(0f, 1f, -14f);
            glide.endPosition = new Vector3(0f, 1f, -10f);
            glide.speed = 0.5f;

            SceneMiniSetup setup = Kit.Add<SceneMiniSetup>("Managers");
            setup.storyCutscenes = new Slate.Cutscene[0];
            setup.cam = glide.gameObject;
            setup.fadeColor = Color.clear;
            MainMenuLevelsManager levels = Kit.Add<MainMenuLevelsManager>(setup.gameObject);
            levels.fader = Kit.Add<Image>("Menu Fader", Kit.Add<Canvas>("Menu Fader Canvas").transform);
            // The menu's music: a blank three-minute placeholder clip that plays from the load (play on awake).
            levels.sceneAudio = Kit.Add<AudioSource>(setup.gameObject);
            levels.sceneAudio.clip = AudioClip.Create("Menu Music", 180 * 44100, 1, 44100, false);
            levels.sceneAudio.playOnAwake = true;

            GameObject animation = Kit.Go("Main Menu Animation");
            MainMenuAnimation cubes = Kit.Add<MainMenuAnimation>(animation);
            cubes.rotation = new Vector3(0f, 1f, 0.5f);
            cubes.cubeBig = Cube("Cube Big", animation.transform, 4f);
            cubes.cubeMedium = Cube("Cube Medium", animation.transform, 2f);
            cubes.cubeSmall = Cube("Cube Small", animation.transform, 1f);
            Kit.Add<MainMenuAnimationAlt>(animation).mainLight = Kit.Add<Light>("Main Light", animation.transform);
        }

        private static GameObject Cube(string name, Transform parent, float size)
        {
            MeshRenderer cube = Kit.Add<MeshRenderer>(name, parent);
            cube.transform.localScale = Vector3.one * size;
            cube.sharedMaterial = LevelRig.Material(name);
            return cube.gameObject;
        }

        private static LocalizedTextMultiple Multiple(GameObject button, params string[] keys)
        {
            GameObject label = button.transform.Find("Text").gameObject;
            Object.DestroyImmediate(label.GetComponent<LocalizedText>());
            LocalizedTextMultiple text = Kit.Add<LocalizedTextMultiple>(button);
            text.valueTextComp = label.GetComponent<Text>();
            text.keys = keys;
            return text;
        }
    }
}
