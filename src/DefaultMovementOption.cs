/*
 * Steps a player movement mode through the OptionsManager.PlayerMovementMode entries. It loads the
 * stored index on enable and sends each step to the bound action. CheckLimits keeps the index
 * within 0..last and greys out the arrow at whichever end it reaches.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DefaultMovementOption : GameOption
{
	public Text textOptionComp;
	public LocalizedTextMultiple myLocalizedOptionKeys;

	private void OnEnable () {
		ReloadValue ();
		OnEnable(true);
		CheckLimits();
	}
	private void ReloadValue() {
		selectedValue = int.Parse (man.optionsManager.GetTextOptionDictionaryValue(dictionaryOptionName));
		CheckLimits();
		UpdateValueTextComp ();
	}
	public override void ChangeValue(bool rightDirection) {
		selectedValue = rightDirection ? (int)selectedValue + 1 : (int)selectedValue - 1;
		CheckLimits();
		actionToLaunch.Invoke((int)selectedValue);
		UpdateValueTextComp ();
		base.ChangeValue(rightDirection);
	}
	protected override void CheckLimits() {
		EnableArrows();
		// Each bound corrects by one step only, which covers a single move past either end.
		// Example with 3 modes: 3 drops to 2 and disables right; -1 rises to 0 and disables left.
		if ((int)selectedValue >= System.Enum.GetNames(typeof(OptionsManager.PlayerMovementMode)).Length - 1) {
			if ((int)selectedValue > System.Enum.GetNames(typeof(OptionsManager.PlayerMovementMode)).Length - 1) {
				selectedValue = (int)selectedValue - 1;
			}
			DisableArrow (true);
		}
		if ((int)selectedValue <= 0) {
			if ((int)selectedValue < 0) {
				selectedValue = (int)selectedValue + 1;
			}
			DisableArrow(false);
		}
	}

	public override void UpdateValueTextComp() {
        myLocalizedOptionKeys.ChangeVisibleValue((int)selectedValue);
    }
    public override void ReloadValues() {
        ReloadValue();
        CheckLimits();
    }
}
