/*
 * Builds scene 0's pause canvas and hands its parts to the scene's MenuManager: a pause panel of
 * five buttons, a levels panel opened from the Levels button, a yes/no dialogue, outline objects
 * with their camera, a Game+ message with an OK button, a build version label and the options
 * window. Build makes them in one pass. LevelsPanel and Dialogue return their roots for Build to
 * store. Button and Column are also used by the main menu scene, and GoBack by the options window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The menus of scene 0 that MenuManager drives: pause panel, levels panel, options window, dialogue, outlines.</summary>
    internal static class Menus
    {
        public static void Build(GlobalManagers global)
        {
            MenuManager menu = global.menuManager;
            Transform canvas = Kit.Add<Canvas>("Pause Canvas").transform;
            menu.canvasGameObject = canvas.gameObject;
            Kit.Set(menu, "canvasGraphicRaycaster", Kit.Add<GraphicRaycaster>(canvas.gameObject));

            Image background = Kit.Add<Image>("Pause Background", canvas);
            // A fully transparent material on a background that starts hidden; MenuManager keeps
            // the object as its pause background.
            background.material = new Material(Shader.Find("UI/Default")) { color = new Color(0f, 0f, 0f, 0f) };
            background.gameObject.SetActive(false);
            menu.pauseBackground = background.gameObject;

            GameObject pause = Kit.Go("Pause Panel", canvas);
            OnSelectPointerClear resume = Button("Continue PauseButton", pause.transform, "pause_continue");
            // Continue reads "Continue+" while Game+ is played (LocalizedTextGamePlus, in place of the button's LocalizedText).
            Object.DestroyImmediate(resume.myTextComp.GetComponent<LocalizedText>());
            // Both keys are set, so the label still reads "pause_continue" outside Game+.
            LocalizedTextGamePlus resumeText = Kit.Add<LocalizedTextGamePlus>(resume.myTextComp.gameObject);
            resumeText.key = "pause_continue";
            resumeText.keyGameplus = "menu_continueplus";
            OnSelectPointerClear levels = Button("Levels PauseButton", pause.transform, "pause_levels");
            OnSelectPointerClear overworld = Button("Overworld PauseButton", pause.transform, "pause_overworld");
            OnSelectPointerClear options = Button("Options PauseButton", pause.transform, "pause_options");
            OnSelectPointerClear mainMenu = Button("Main Menu PauseButton", pause.transform, "pause_mainmenu");
            // Places Continue at y 0, Levels at -60, Overworld at -120, Options at -180 and Main
            // Menu at -240.
            Column(resume, levels, overworld, options, mainMenu);
            menu.pausePanel = pause;
            menu.selectedGameObject = resume.gameObject;
            menu.overworldGameObject = overworld.gameObject;
            menu.levelsPanelButton = levels;
            menu.optionsPauseButton = options;
            // The Levels button is linked to the panel LevelsPanel returns.
            levels.linkedPanel = LevelsPanel(canvas);

            menu.dialoguePanel = Dialogue(canvas);

            GameObject outline = Kit.Go("UI Outline Canvas", null, false);
            menu.UIOutlineCanvas = outline;
            menu.optionsOutlineGameObject = Kit.Go("Options Outline", outline.transform);
            menu.pauseOutlineGameObject = Kit.Go("Pause Outline", outline.transform);
            menu.levelsOutlineGameObject = Kit.Go("Levels Outline", outline.transform, false);
            menu.gamePlusOutlineGameObject = Kit.Go("Game Plus Outline", outline.transform, false);
            menu.dialogOutlineGameObject = Kit.Go("Dialog Outline", outline.transform, false);
            menu.UIOutlineCamera = Kit.Go("UI Outline Camera");
            Kit.Add<Camera>(menu.UIOutlineCamera);
            menu.UIOutlineScript = Kit.Add<ReplaceImageEffect>(menu.UIOutlineCamera);

            GameObject gamePlusCanvas = Kit.Go("Game Plus Message Canvas", null, false);
            menu.gamePlusMessageCanvas = gamePlusCanvas;
            menu.gamePlusMessagePanel = Kit.Go("Game Plus Message Panel", gamePlusCanvas.transform);
            Text messageText = Kit.Label("Message Text", menu.gamePlusMessagePanel.transform);
            LocalizedTextCombined message = Kit.Add<LocalizedTextCombined>(messageText.gameObject);
            message.valueTextComp = messageText;
            // The finished and unlocked messages are joined by one space into the message text.
            message.locKeys = new[] { "gameplus_finished", "gameplus_unlocked" };
            message.separatorString = " ";
            Button ok = Kit.Add<Button>("OK Button", menu.gamePlusMessagePanel.transform);
            Kit.LocalizedLabel("Text", ok.transform, "gameplus_ok");
            // Sets OkButton's "mySelectable" field to the same Button.
            Kit.Set(Kit.Add<OkButton>(ok.gameObject), "mySelectable", ok);
            // The button's click sound, played through the panel's ButtonSoundManager.
            AudioSource click = Kit.Add<AudioSource>(ok.gameObject);
            // A blank mono clip of 4410 samples at 44100 Hz, a tenth of a second long.
            click.clip = AudioClip.Create("OK Click", 4410, 1, 44100, false);
            ButtonSoundManager sounds = Kit.Add<ButtonSoundManager>(menu.gamePlusMessagePanel);
            // Each click hands the button's AudioSource to the panel's ButtonSoundManager.
            ok.onClick.AddListener(() => sounds.soundPlay(click));
            menu.gamePlusMessageOKButton = ok;

            GameObject versionPanel = Kit.Go("Build Version Panel", canvas);
            Image versionBackground = Kit.Add<Image>("Build Version Background", versionPanel.transform);
            menu.buildVersionText = Kit.Label("Build Version Text", versionBackground.transform);

            // The options window is built last, under the pause canvas, and it is given the global
            // managers.
            menu.optionsComp = OptionsWindow.Build(canvas, global);
        }

        /// <summary>A menu button: dispatches on its object name (OnSelectPointerClear) and shows a localized label.</summary>
        public static OnSelectPointerClear Button(string name, Transform parent, string key)
        {
            GameObject go = Kit.Go(name, parent);
            Kit.Add<Image>(go);
            OnSelectPointerClear button = Kit.Add<OnSelectPointerClear>(go);
            // myTextComp is the label's Text. The label's LocalizedText sits on the same object,
            // which is how Build finds and removes it on the Continue button.
            button.myTextComp = Kit.LocalizedLabel("Text", go.transform, key).locText;
            return button;
        }

        /// <summary>The go back button of the options window and of the levels panel (GoBackButton: submit and cancel go back).</summary>
        public static GoBackButton GoBack(string name, Transform parent, string key)
        {
            GameObject go = Kit.Go(name, parent);
            GoBackButton button = Kit.Add<GoBackButton>(go);
            button.myImage = Kit.Add<Image>(go);
            button.myText = Kit.LocalizedLabel("Text", go.transform, key).locText;
            return button;
        }

        /// <summary>Lays the selectables out top to bottom with vertical navigation, which skips the hidden ones.</summary>
        public static void Column(params Selectable[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                // The step is 60 down per item, so the item at index 3 sits at y -180.
                items[i].transform.localPosition = new Vector3(0f, -60f * i, 0f);
                // Navigation is a struct, so it is copied, changed and assigned back. A change to
                // the copy alone would be lost.
                Navigation nav = items[i].navigation;
                nav.mode = Navigation.Mode.Vertical;
                items[i].navigation = nav;
            }
        }

        /// <summary>Explicit up and down links between two selectables, one above the other.</summary>
        public static void Link(Selectable upper, Selectable lower)
        {
            // In Explicit mode only the set links work. Each selectable keeps its other links as
            // they were before the call.
            Navigation down = upper.navigation;
            down.mode = Navigation.Mode.Explicit;
            down.selectOnDown = lower;
            upper.navigation = down;
            Navigation up = lower.navigation;
            up.mode = Navigation.Mode.Explicit;
            up.selectOnUp = upper;
            lower.navigation = up;
        }

        /// <summary>
        /// The levels panel: a NullPreventionImage that hands the selection to its first level, a LevelButton a level (an
        /// Image, the Text on a child) and the go back button under them. Down runs through the hidden levels to it.
        /// </summary>
        private static GameObject LevelsPanel(Transform canvas)
        {
            GameObject panel = Kit.Go("Levels Panel", canvas, false);
            Kit.Add<Image>(panel);
            // With navigation set to None, the panel's own image cannot be reached by arrow keys
            // or a gamepad.
            Kit.Add<NullPreventionImage>(panel).navigation = new Navigation { mode = Navigation.Mode.None };
            var buttons = new LevelButton[6];
            for (int i = 0; i < buttons.Length; i++)
            {
                // The six buttons load consecutive scene values starting at Level01Birth: index 0
                // loads Level01Birth, and index 5 loads the value five above it.
                int scene = (int)LevelsManager.SceneNames.Level01Birth + i;
                GameObject go = Kit.Go("Level Button " + scene, panel.transform);
                Kit.Add<Image>(go);
                // The label is the enum name itself, with no localization key.
                Text text = Kit.Label("Text", go.transform, ((LevelsManager.SceneNames)scene).ToString());
                buttons[i] = Kit.Add<LevelButton>(go);
                buttons[i].myTextComp = text;
                buttons[i].levelIndexToLoad = scene;
            }
            GoBackButton back = GoBack("Levels Go Back Button", panel.transform, "options_goback");
            Column(buttons);
            // The back button goes at -360, one step below the last level button at -300.
            back.transform.localPosition = new Vector3(0f, -60f * buttons.Length, 0f);
            OptionsRows.Chain(null, back, buttons);
            return panel;
        }

        /// <summary>
        /// The dialogue holds a message whose panel grows to fit it, with a Yes option above a No
        /// option. It returns the EBDialoguePanel that MenuManager keeps.
        /// </summary>
        private static EBDialoguePanel Dialogue(Transform canvas)
        {
            GameObject holder = Kit.Go("Dialogue Holder", canvas, false);
            GameObject panelObject = Kit.Go("Dialogue Panel", holder.transform);
            LocalizedText message = Kit.LocalizedLabel("Dialogue Text", panelObject.transform, "dialog_message");
            Kit.Add<Image>(panelObject);
            // The panel's height follows the message text, with 120 added as margin.
            ExpandForGivenText expand = Kit.Add<ExpandForGivenText>(panelObject);
            expand.adaptToThisText = message;
            expand.adaptY = true;
            expand.marginY = 120f;
            DialogOptionYes yes = Kit.Add<DialogOptionYes>("Dialog Yes", panelObject.transform);
            Kit.Set(yes, "myImage", Kit.Add<Image>(yes.gameObject));
            // The Yes label has two keys, "dialog_yes" and "dialog_delete", so it can read as
            // either a yes or a delete.
            yes.texts = Kit.Add<LocalizedTextMultiple>(yes.gameObject);
            yes.texts.valueTextComp = Kit.Label("Text", yes.transform);
            yes.texts.keys = new[] { "dialog_yes", "dialog_delete" };
            // myText is the same Text that the multiple-key label writes into.
            Kit.Set(yes, "myText", yes.texts.valueTextComp);
            DialogSubOption no = Kit.Add<DialogSubOption>("Dialog No", panelObject.transform);
            Kit.Set(no, "myImage", Kit.Add<Image>(no.gameObject));
            Kit.Set(no, "myText", Kit.LocalizedLabel("Text", no.transform, "dialog_no").locText);
            // Yes is linked above No, so up and down move between them.
            Link(yes, no);
            EBDialoguePanel panel = Kit.Add<EBDialoguePanel>(panelObject);
            panel.myDialogueText = message;
            // The selection starts on No when the panel is enabled, and Yes is the option that
            // accepts.
            Kit.Set(panel, "autoSelectOnEnable", no);
            Kit.Set(panel, "acceptDialog", yes);
            return panel;
        }
    }
}
