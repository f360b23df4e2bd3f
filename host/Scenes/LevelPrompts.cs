using Slate;
using UnityEngine;
using UnityEngine.UI;
using static PlatformButtonsManager;

namespace Host
{
    /// <summary>
    /// The button prompts a level shows beside its path. Scene 3: a sign beyond the curve's wall (x = -22), above it, with
    /// the buttons the curve asks for, running and jumping: a PlatformButtonDual each, which shows the bound key's name on the
    /// keyboard and the button's icon on the pad.
    /// </summary>
    internal static class LevelPrompts
    {
        public static void Build(SceneMiniSetup setup, Cutscene[] story)
        {
            Transform sign = Kit.Add<Canvas>("Prompt Sign", null).transform;
            sign.position = new Vector3(-22f, 13f, 0f);
            Prompt("Run Prompt", sign, KeyboardButtonType.Run, GamePadButtonType.Run).transform.localPosition = new Vector3(-1f, 0f, 0f);
            Prompt("Jump Prompt", sign, KeyboardButtonType.Jump, GamePadButtonType.Jump).transform.localPosition = new Vector3(1f, 0f, 0f);
        }

        /// <summary>A prompt: its key text and its button icon, one of them shown at a time.</summary>
        private static PlatformButtonDual Prompt(string name, Transform sign, KeyboardButtonType key, GamePadButtonType button)
        {
            GameObject go = Kit.Go(name, sign);
            PlatformButtonDual prompt = Kit.Add<PlatformButtonDual>(go);
            prompt.keyText = Kit.Label("Key Text", go.transform);
            prompt.buttonImage = Kit.Add<Image>("Button Image", go.transform);
            prompt.keyAction = key;
            prompt.buttonAction = button;
            return prompt;
        }
    }
}
