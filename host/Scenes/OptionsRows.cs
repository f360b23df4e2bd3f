using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The rows of the options window's panels, as the game's option scripts read them: the row holds the GameOption (with
    /// its background Image and label), and a child holds the selectable that the event system selects and that forwards
    /// left/right/submit to the option (UpdateOptionValue, a Slider with UpdateValueForSliders, or a Selectable with
    /// UpdateValueGeneric).
    /// </summary>
    internal static class OptionsRows
    {
        private const float RowHeight = 60f;

        /// <summary>A row with its background Image, the option component and its localized label.</summary>
        public static T Row<T>(string name, Transform panel, string labelKey, string dictionaryKey) where T : GameOption
        {
            GameObject row = Kit.Go(name, panel);
            Place(row.transform);
            Image background = Kit.Add<Image>(row);
            T option = Kit.Add<T>(row);
            option.myImage = background;
            option.optionTextComp = Kit.LocalizedLabel("Label", row.transform, labelKey).locText;
            option.dictionaryOptionName = dictionaryKey;
            return option;
        }

        /// <summary>The selectable child is named after its row ("Subtitles Option" holds "Subtitles Value"), so the selection can be told apart.</summary>
        private static string ValueName(GameOption option, string suffix) => option.name.Replace(" Option", "") + " " + suffix;

        /// <summary>The value child that steps the option with left/right (UpdateOptionValue), with its arrows and value text.</summary>
        public static Text Stepper(GameOption option)
        {
            GameObject value = Kit.Go(ValueName(option, "Value"), option.transform);
            Kit.Add<Image>(value);
            UpdateOptionValue stepper = Kit.Add<UpdateOptionValue>(value);
            stepper.myGameOption = option;
            stepper.next = true;
            option.mainValue = stepper;
            Kit.Set(option, "leftArrow", Kit.Label("Left Arrow", value.transform, "<"));
            Text text = Kit.Label("Value Text", value.transform);
            Kit.Set(option, "rightArrow", Kit.Label("Right Arrow", value.transform, ">"));
            return text;
        }

        /// <summary>A value shown by one of several localized keys, picked by index.</summary>
        public static LocalizedTextMultiple Keys(Text text, params string[] keys)
        {
            LocalizedTextMultiple multiple = Kit.Add<LocalizedTextMultiple>(text.gameObject);
            multiple.valueTextComp = text;
            multiple.keys = keys;
            return multiple;
        }

        /// <summary>A row stepped with left/right whose changes go to the action; the fields take the option and its value text.</summary>
        private static Selectable StepperRow<T>(string name, Transform panel, string labelKey, string dictionaryKey,
            UnityEngine.Events.UnityAction<object> action, System.Action<T, Text> fields) where T : GameOption
        {
            T option = Row<T>(name, panel, labelKey, dictionaryKey);
            fields(option, Stepper(option));
            option.actionToLaunch.AddListener(action);
            return option.mainValue;
        }

        public static Selectable Language(Transform panel, OptionsManager manager)
            => StepperRow<LanguageOptions>("Text Language Option", panel, "options_language_text", "text_language", manager.SetAndSaveSavedLanguageText,
                (option, text) =>
                {
                    option.textOptionComp = text;
                    LocalizedText name = Kit.Add<LocalizedText>(text.gameObject);
                    name.key = "language_name";
                    name.locText = text;
                    option.localizedLanguagesKey = name;
                });

        public static Selectable Voice(Transform panel, OptionsManager manager)
            => StepperRow<LanguageOptions>("Voice Language Option", panel, "options_language_voice", "voice_language", manager.SetAndSaveSavedLanguageVoice,
                (option, text) =>
                {
                    option.textOptionComp = text;
                    option.isVoice = true;
                    option.localizedValues = Keys(text, "options_voice_english", "options_voice_spanish", "options_voice_catalan");
                });

        public static Selectable Movement(Transform panel, OptionsManager manager)
            => StepperRow<DefaultMovementOption>("Movement Option", panel, "options_movement", "player_movement_default_mode", manager.SetAndSavePlayerMovementMode,
                (option, text) =>
                {
                    option.textOptionComp = text;
                    option.myLocalizedOptionKeys = Keys(text, "options_movement_walk", "options_movement_run");
                });

        public static Selectable Resolution(Transform panel, OptionsManager manager)
            => StepperRow<ResolutionOption>("Resolution Option", panel, "options_resolution", "saved_Resolution_Index", manager.SetResolutionOnly,
                (option, text) =>
                {
                    option.valueTextComp = text;
                    manager.resolutionOption = option;
                });

        public static Selectable MaxFPS(Transform panel, OptionsManager manager)
            => StepperRow<MaxFPSOption>("Max FPS Option", panel, "options_maxfps", "maxFramerate", manager.SetMaxFramerate, (option, text) => option.valueTextComp = text);

        /// <summary>The interface buttons row: the platform whose button prompts are shown (ControlOptions).</summary>
        public static Selectable PlatformInterface(Transform panel, OptionsManager manager)
            => StepperRow<ControlOptions>("Interface Buttons Option", panel, "options_interface", "platform_interface", manager.SetSandSavePlatformInterface,
                (option, text) => option.valueTextComp = text);

        /// <summary>A check box: submit or left/right flips it; the "Check" image shows the value.</summary>
        public static Selectable Bool(string name, Transform panel, string labelKey, string dictionaryKey, UnityEngine.Events.UnityAction<object> action)
        {
            BoolOption option = Row<BoolOption>(name, panel, labelKey, dictionaryKey);
            GameObject value = Kit.Go(ValueName(option, "Value"), option.transform);
            Kit.Add<Image>(value);
            UpdateOptionValue toggle = Kit.Add<UpdateOptionValue>(value);
            toggle.myGameOption = option;
            toggle.next = true;
            option.mainValue = toggle;
            option.checkImage = Kit.Add<Image>("Check", value.transform);
            option.actionToLaunch.AddListener(action);
            return toggle;
        }

        /// <summary>A slider: the Slider comes before UpdateValueForSliders, so the option's step is what the slider keeps.</summary>
        public static Selectable Slider(string name, Transform panel, string labelKey, string dictionaryKey, float min, float max, float step,
            UnityEngine.Events.UnityAction<object> action)
        {
            SliderOption option = Row<SliderOption>(name, panel, labelKey, dictionaryKey);
            GameObject value = Kit.Go(ValueName(option, "Slider"), option.transform);
            Kit.Add<Image>(value);
            Slider slider = Kit.Add<Slider>(value);
            slider.minValue = min;
            slider.maxValue = max;
            slider.wholeNumbers = step >= 1f;
            UpdateValueForSliders forwarder = Kit.Add<UpdateValueForSliders>(value);
            forwarder.myGameOption = option;
            option.mySlider = slider;
            option.step = step;
            option.intNumbers = step >= 1f;
            option.myselectable = slider;
            option.actionToLaunch.AddListener(action);
            return slider;
        }

        /// <summary>The control scheme selector (default or custom); its value is the flexible navigation point of the panel.</summary>
        public static SchemeOption Scheme(Transform panel)
        {
            SchemeOption option = Row<SchemeOption>("Scheme Option", panel, "options_scheme", "control_scheme");
            Text text = Stepper(option);
            Kit.Set(option, "valueTextComp", text);
            option.localizedValues = Keys(text, "options_scheme_default", "options_scheme_custom");
            return option;
        }

        /// <summary>A key binding: the value child (Selectable and UpdateValueGeneric) is what is selected and submitted.</summary>
        public static KeyBindingOption Binding(string name, Transform scheme, string labelKey, ControllerType type, int actionId,
            Pole contribution, AxisRange range)
        {
            KeyBindingOption option = Row<KeyBindingOption>(name, scheme, labelKey, string.Empty);
            GameObject value = Kit.Go(ValueName(option, "Value"), option.transform);
            Kit.Add<Image>(value);
            Selectable selectable = Kit.Add<Selectable>(value);
            UpdateValueGeneric forwarder = Kit.Add<UpdateValueGeneric>(value);
            forwarder.myGameOption = option;
            Kit.Set(option, "valueTextComp", Kit.Label("Value Text", value.transform));
            option.myValue = forwarder;
            option.myselectable = selectable;
            option.myControllerType = type;
            Kit.Set(option, "actionId", actionId);
            Kit.Set(option, "myAxisContribution", contribution);
            Kit.Set(option, "myAxisRange", range);
            return option;
        }

        /// <summary>A row that asks through the dialogue before it runs its action.</summary>
        public static DialogueOption Dialogue(string name, Transform parent, string labelKey, string messageKey, int acceptIndex,
            UnityEngine.Events.UnityAction action)
        {
            GameObject go = Kit.Go(name, parent);
            Place(go.transform);
            Image image = Kit.Add<Image>(go);
            DialogueOption option = Kit.Add<DialogueOption>(go);
            option.myImage = image;
            option.myTextComp = Kit.LocalizedLabel("Text", go.transform, labelKey).locText;
            option.dialogLocalizationKey = messageKey;
            option.indexForAcceptOption = acceptIndex;
            option.actionToDo.AddListener(action);
            return option;
        }

        /// <summary>Rows stand one under the other, by their order in the panel.</summary>
        public static void Place(Transform row)
        {
            row.localPosition = new Vector3(0f, -RowHeight * row.GetSiblingIndex(), 0f);
        }

        /// <summary>Explicit up/down links from each selectable to the next, the last one down to <paramref name="below"/>.</summary>
        public static void Chain(Selectable above, Selectable below, params Selectable[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                Navigation nav = items[i].navigation;
                nav.mode = Navigation.Mode.Explicit;
                nav.selectOnUp = i > 0 ? items[i - 1] : above;
                nav.selectOnDown = i < items.Length - 1 ? items[i + 1] : below;
                items[i].navigation = nav;
            }
        }
    }
}
