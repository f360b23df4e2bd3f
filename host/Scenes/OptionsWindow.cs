using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using static Host.OptionsRows;

namespace Host
{
    /// <summary>
    /// The options window of scene 0: one tab (SelectableCategory) per category under "Categories", each linked to its panel
    /// under "Panels" with the options that OptionsManager's keys and methods drive, the go back and reset buttons, and the
    /// controls page that ControlsManager drives (scheme selector, keyboard and pad key bindings).
    /// </summary>
    internal static class OptionsWindow
    {
        public static OptionsWindowManager Build(Transform canvas, GlobalManagers global)
        {
            OptionsManager manager = global.optionsManager;
            ControlsManager controls = global.controlsManager;
            MenuManager menu = global.menuManager;

            GameObject window = Kit.Go("Options Window", canvas);
            OptionsWindowManager options = Kit.Add<OptionsWindowManager>(window);
            options.categoriesParent = Kit.Go("Categories", window.transform);
            options.categoriesParent.transform.localPosition = new Vector3(0f, 300f, 0f);
            options.categories = new List<SelectableCategory>();
            Transform panels = Kit.Go("Panels", window.transform).transform;
            panels.localPosition = new Vector3(0f, -200f, 0f);

            // Tabs above, panels below, the two buttons at the bottom: away from the dialogue's buttons, which may navigate by position.
            GoBackButton goBack = Menus.GoBack("Go Back Button", window.transform, "options_goback");
            goBack.transform.localPosition = new Vector3(-150f, -800f, 0f);
            // Its width is its label's width plus the margin (ExpandForChildren), each time it is shown or selected.
            ExpandForChildren fit = Kit.Add<ExpandForChildren>(goBack.gameObject);
            fit.adaptX = true;
            fit.marginX = 20f;
            // Reset asks through the dialogue, then resets the current category (MenuManager.ResetCurrentCategoryToDefaultValues).
            DialogueOption reset = Dialogue("Reset To Defaults Button", window.transform, "options_reset", "options_reset_message", 0,
                menu.ResetCurrentCategoryToDefaultValues);
            reset.transform.localPosition = new Vector3(150f, -800f, 0f);
            Navigation resetNav = reset.navigation;
            resetNav.mode = Navigation.Mode.Explicit;
            resetNav.selectOnLeft = goBack;
            reset.navigation = resetNav;
            options.resetToDefaultGO = reset;
            options.goBackMenu = menu.pausePanel;
            options.optionsButton = menu.optionsPauseButton;
            controls.GoBackButton = goBack;

            // Language
            Transform panel = Panel(options, panels, OptionsCategories.Language, "options_category_language");
            Chain(null, goBack,
                Language(panel, manager),
                Voice(panel, manager),
                Bool("Subtitles Option", panel, "options_subtitles", "show_subtitles", manager.SetAndSaveShowSubtitles),
                Last(options, Slider("Subtitles Size Option", panel, "options_subtitles_size", "subtitles_size", 0f, 10f, 1f, manager.SetAndSaveSubtitlesSize)));

            // Game
            panel = Panel(options, panels, OptionsCategories.Game, "options_category_game");
            Chain(null, goBack,
                Movement(panel, manager),
                Bool("Invert Camera X Option", panel, "options_invert_x", "camera_invert_horizontal", manager.SetAndSaveInvertX),
                Bool("Invert Camera Y Option", panel, "options_invert_y", "camera_invert_vertical", manager.SetAndSaveInvertY),
                Slider("Camera Speed Option", panel, "options_camera_speed", "camera_speed", 0.5f, 1.5f, 0.1f, manager.SetAndSaveCameraSpeed),
                Last(options, Slider("Rumble Option", panel, "options_rumble", "rumble_intensity", 0f, 1f, 0.1f, manager.SetAndSaveRumbleAndTest)));

            // Audio
            panel = Panel(options, panels, OptionsCategories.Audio, "options_category_audio");
            Chain(null, goBack,
                Slider("Master Volume Option", panel, "options_volume_master", "master_volume", 0f, 1f, 0.1f, manager.SetAndSaveMasterVolume),
                Slider("Music Volume Option", panel, "options_volume_music", "music_volume", 0f, 1f, 0.1f, manager.SetAndSaveMusicVolume),
                Slider("Effects Volume Option", panel, "options_volume_effects", "sfx_volume", 0f, 1f, 0.1f, manager.SetAndSaveSFXVolume),
                Last(options, Slider("Voice Volume Option", panel, "options_volume_voice", "voice_volume", 0f, 1f, 0.1f, manager.SetAndSaveVoiceVolume)));

            // Control
            panel = Panel(options, panels, OptionsCategories.Control, "options_category_control");
            ControlPanel(panel, options, controls, goBack, PlatformInterface(panel, manager));

            // Data: deleting the progress is offered from the main menu only.
            panel = Panel(options, panels, OptionsCategories.Data, "options_category_data");
            SelectableCategory data = options.categories[options.categories.Count - 1];
            data.allowOnlyInMainMenu = true;
            data.hasResetToDefaultsButton = false;
            DialogueOption delete = Dialogue("Delete Progress Option", panel, "options_delete_progress", "options_delete_progress_message", 1,
                manager.DeleteSavedProgress);
            data.warningText = Kit.LocalizedLabel("Warning Text", panel, "options_mainmenu_only").gameObject;
            data.warningText.SetActive(false);
            Chain(null, goBack, Last(options, delete));
            options.panelOptions = new[] { reset, delete };

            // Video
            panel = Panel(options, panels, OptionsCategories.Video, "options_category_video");
            Chain(null, goBack,
                Resolution(panel, manager),
                Bool("Fullscreen Option", panel, "options_fullscreen", "fullscreen", manager.SetFullscreenOnly),
                MaxFPS(panel, manager),
                Last(options, Bool("VSync Option", panel, "options_vsync", "VSync", manager.SetVSync)));

            return options;
        }

        /// <summary>The tab of a category and its (inactive) panel; the tab's sibling index is its index in the list.</summary>
        private static Transform Panel(OptionsWindowManager options, Transform panels, OptionsCategories category, string labelKey)
        {
            GameObject panel = Kit.Go(category + " Panel", panels, false);
            Kit.Add<Image>(panel);
            Kit.Add<NullPreventionImage>(panel).navigation = new Navigation { mode = Navigation.Mode.None };
            GameObject tab = Kit.Go(category + " Category", options.categoriesParent.transform);
            tab.transform.localPosition = new Vector3(160f * options.categories.Count, 0f, 0f);
            Kit.Add<Image>(tab);
            SelectableCategory selectable = Kit.Add<SelectableCategory>(tab);
            selectable.myTextComp = Kit.LocalizedLabel("Text", tab.transform, labelKey).locText;
            selectable.category = category;
            selectable.linkedPanel = panel;
            selectable.navigation = new Navigation { mode = Navigation.Mode.None };
            options.categories.Add(selectable);
            return panel.transform;
        }

        /// <summary>Makes the selectable the bottom option of the category built last (the go back button's Up).</summary>
        private static Selectable Last(OptionsWindowManager options, Selectable bottom)
        {
            options.categories[options.categories.Count - 1].bottomOptionForGoBackButton = bottom;
            return bottom;
        }

        /// <summary>
        /// The scheme selector under the row above it (the interface buttons) and, on the schemes canvas, one panel of key bindings
        /// per controller type (keyboard first, then pad, as ControlsManager indexes them). With the default scheme, Down from the
        /// selector goes to the go back button; with the custom one, ControlsManager links it to the first binding and the go back
        /// button to the last.
        /// </summary>
        private static void ControlPanel(Transform panel, OptionsWindowManager options, ControlsManager controls, Selectable goBack, Selectable above)
        {
            SchemeOption scheme = Scheme(panel);
            Selectable schemeValue = scheme.mainValue;
            Chain(null, goBack, above, Last(options, schemeValue));
            options.schemeOption = schemeValue;
            controls.schemeOption = scheme;
            controls.flexibleNavigationGO = schemeValue;

            GameObject schemes = Kit.Go("Schemes Canvas", panel);
            Place(schemes.transform);
            Kit.Add<Canvas>(schemes);
            controls.canvas = schemes;
            Transform keyboard = Kit.Go("Keyboard Scheme", schemes.transform).transform;
            Transform pad = Kit.Go("Pad Scheme", schemes.transform, false).transform;
            controls.schemesForControllerTypes = new[] { keyboard.gameObject, pad.gameObject };

            const ControllerType Key = ControllerType.Keyboard;
            controls.upBtn = Binding("Up Key", keyboard, "options_control_up", Key, 1, Pole.Positive, AxisRange.Positive);
            controls.leftBtn = Binding("Left Key", keyboard, "options_control_left", Key, 0, Pole.Negative, AxisRange.Negative);
            controls.downBtn = Binding("Down Key", keyboard, "options_control_down", Key, 1, Pole.Negative, AxisRange.Negative);
            controls.rightBtn = Binding("Right Key", keyboard, "options_control_right", Key, 0, Pole.Positive, AxisRange.Positive);
            controls.runBtn = Binding("Run Key", keyboard, "options_control_run", Key, 5, Pole.Positive, AxisRange.Full);
            controls.jumpBtn = Binding("Jump Key", keyboard, "options_control_jump", Key, 4, Pole.Positive, AxisRange.Full);
            controls.actionBtn = Binding("Action Key", keyboard, "options_control_action", Key, 48, Pole.Positive, AxisRange.Full);
            controls.cameraBtn = Binding("Camera Key", keyboard, "options_control_camera", Key, 45, Pole.Positive, AxisRange.Full);
            Selectable[] keys = Values(controls.upBtn, controls.leftBtn, controls.downBtn, controls.rightBtn,
                controls.runBtn, controls.jumpBtn, controls.actionBtn, controls.cameraBtn);
            Chain(schemeValue, goBack, keys);
            controls.keyboardOnDown = keys[0];
            controls.keyboardOnUp = keys[keys.Length - 1];

            const ControllerType Pad = ControllerType.Joystick;
            controls.vertJoy = Binding("Move Vertical Joy", pad, "options_control_move_vertical", Pad, 1, Pole.Positive, AxisRange.Full);
            controls.horiJoy = Binding("Move Horizontal Joy", pad, "options_control_move_horizontal", Pad, 0, Pole.Positive, AxisRange.Full);
            controls.runJoy = Binding("Run Joy", pad, "options_control_run", Pad, 5, Pole.Positive, AxisRange.Full);
            controls.jumpJoy = Binding("Jump Joy", pad, "options_control_jump", Pad, 4, Pole.Positive, AxisRange.Full);
            controls.actionJoy = Binding("Action Joy", pad, "options_control_action", Pad, 48, Pole.Positive, AxisRange.Full);
            controls.cameraJoy = Binding("Camera Joy", pad, "options_control_camera", Pad, 45, Pole.Positive, AxisRange.Full);
            controls.cameraVertJoy = Binding("Camera Vertical Joy", pad, "options_control_camera_vertical", Pad, 2, Pole.Positive, AxisRange.Full);
            controls.cameraHoriJoy = Binding("Camera Horizontal Joy", pad, "options_control_camera_horizontal", Pad, 3, Pole.Positive, AxisRange.Full);
            // A stick rebound on a vertical row takes the stick's Y and hands its X to the row's horizontal partner, and
            // gives the other stick to the opposite vertical row (KeyBindingOption.AutoassignJoysticks).
            controls.vertJoy.complementaryAxis = controls.horiJoy;
            controls.vertJoy.oppositeJoy = controls.cameraVertJoy;
            controls.cameraVertJoy.complementaryAxis = controls.cameraHoriJoy;
            controls.cameraVertJoy.oppositeJoy = controls.vertJoy;
            KeyBindingOption[] padRows = { controls.vertJoy, controls.horiJoy, controls.runJoy, controls.jumpJoy,
                controls.actionJoy, controls.cameraJoy, controls.cameraVertJoy, controls.cameraHoriJoy };
            // Pad rows show the bound button's icon.
            foreach (KeyBindingOption row in padRows) Kit.Set(row, "valueImage", Kit.Add<Image>("Value Image", row.myselectable.transform));
            // The horizontal rows are filled through their vertical partner: the player neither selects nor rebinds them.
            controls.horiJoy.myselectable.interactable = controls.cameraHoriJoy.myselectable.interactable = false;
            Selectable[] joys = Values(controls.vertJoy, controls.runJoy, controls.jumpJoy, controls.actionJoy, controls.cameraJoy, controls.cameraVertJoy);
            Chain(schemeValue, goBack, joys);
            controls.joystickOnDown = joys[0];
            controls.joystickOnUp = joys[joys.Length - 1];
            scheme.spaceFiller = Kit.Go("Space Filler", pad, false);
        }

        private static Selectable[] Values(params KeyBindingOption[] bindings)
        {
            var values = new Selectable[bindings.Length];
            for (int i = 0; i < bindings.Length; i++) values[i] = bindings[i].myselectable;
            return values;
        }
    }
}
