using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Drives the main menu every frame: picks the labels for new or continue, shows the plus option,
/// keeps a selection present and runs the idle timeout into demo mode.
/// </summary>
public class MainMenuManager : MonoBehaviour {
	[Header("Canvas")]
	[SerializeField]	Canvas menuCanvas;
	[SerializeField]	GraphicRaycaster graphicRaycaster;

	[Header("Menu")]
	public GameObject menuPanel;
	[SerializeField]	GameObject gameButton;
	[SerializeField]	GameObject gamePlusButton;
	[SerializeField]	GameObject optionsButton;
	[SerializeField]	GameObject exitButton;
	
	[Header("Background Objects")]
	[SerializeField]	GameObject titlePanel;
	[SerializeField]	GameObject characterPanel;

	[Header("Relevant Components")]
	public Selectable optionsButtonSelectable;
	[SerializeField]	LocalizedTextMultiple newGameText;
	[SerializeField]	LocalizedTextMultiple newGamePlusText;
	[SerializeField]	Text gameText;
	[SerializeField]	Text gamePlusText;
	[SerializeField]	Text optionsText;
	[SerializeField]	Text exitText;
	[SerializeField]	Text versionCommentText;
	
	[Header("Platform Specific")]
	[SerializeField]	bool hideExitButton;
	[SerializeField]	GameObject xboxEngagementMessageGO;

	[Header("Timeout Settings")]
	[SerializeField]	bool timeOutEnabled;
	[SerializeField]	float timeOut = 30f;


	bool initialized;
	float timer;
	/// <summary>
	/// Indices into LocalizedTextMultiple values: 0 is the new-game text, 1 the continue text.
	/// </summary>
	const int NEW_GAME = 0, CONTINUE_GAME = 1;


	void OnEnable () {
		if (!menuPanel)		menuPanel = GameObject.Find("Menu");
		if (!gameButton)	gameButton = GameObject.Find("Start Game Button");
		if (!gamePlusButton) gamePlusButton = GameObject.Find("Start Game Plus Button");
		if (!optionsButton)	optionsButton = GameObject.Find("Options button");
		if (!exitButton)	exitButton = GameObject.Find("Exit Button");
		
		if (!newGameText && gameButton)	newGameText = gameButton.GetComponent<LocalizedTextMultiple>();
		if (!newGamePlusText && gamePlusButton) newGamePlusText = gamePlusButton.GetComponent<LocalizedTextMultiple>();

		if (versionCommentText) {	// clear the version comment text:
			versionCommentText.text = string.Empty;
			versionCommentText.gameObject.SetActive(false);
		}

		if (hideExitButton && exitButton)	exitButton.SetActive(false);	// hide the exit button if we're told to

		// Hidden on enable; Update turns it back on once the save data says the game was finished.
		gamePlusButton.SetActive(false);

		man.preventNullUISelection.AllowNullSelection();
	}
	void Start () {
		man.inputManager.SetMenuControlsOnly();																						// start the game off, only looking for menu inputs

		if (!menuCanvas)	menuCanvas = GameObject.Find("Menu Canvas").GetComponent<Canvas>();										// make sure the menu canvas is set

		initialized = true;
	}
	
	// Update is called once per frame
	void Update() {
		// Runs setup on the first Update if Start has not yet set initialized.
		if (!initialized) {
			OnEnable();
			Start();
		}

		gamePlusButton.SetActive(man.gameDataManager.gameData.finishedGame);
		
		Vector2 inp = man.inputManager.GetInputs();																					// get inputs, and mouse inputs
		Vector2 mouseInp = man.inputManager.GetMouseInputs();

		#region Assign text of New game/Continue game
		// Continue is offered only when saving, the data is initialized and the saved scene is
		// beyond index 2.
		if (!man.gameDataManager.doNotSave && man.gameDataManager.gameData.initialized && man.gameDataManager.gameData.currentScene > (int)LevelsManager.SceneNames.MainMenu) {
			gameButton.SetActive(true);
			newGameText.ChangeVisibleValue(CONTINUE_GAME);
		}
		else {
			gameButton.SetActive(true);
			newGameText.ChangeVisibleValue(NEW_GAME);
		}
		#endregion

		/* Changes the text to "New Game+" or "Continue Game+" and also hides it if the game has not been completed */
		#region Assign text of New Game+/Continue Game+
		if (man.gameDataManager.gameData.finishedGame && man.gameDataManager.gameData.currentScenePlus == -1) {
			gamePlusButton.SetActive(true);
			newGamePlusText.ChangeVisibleValue(NEW_GAME);
		}
		else if (!man.gameDataManager.doNotSave && man.gameDataManager.gameData.currentScenePlus > (int)LevelsManager.SceneNames.MainMenu && man.gameDataManager.gameData.finishedGame) {
			gamePlusButton.SetActive(true);
			newGamePlusText.ChangeVisibleValue(CONTINUE_GAME);
		}
		else gamePlusButton.SetActive(false);
		#endregion

		#region Event Based Controls

		// set the first selected button, if no object is selected
		if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.alreadySelecting) {
			SetFirstSelectedButton(gamePlusButton.activeSelf == true && gamePlusButton.activeInHierarchy == true);

		}
		
		#endregion

		#region PC Specific Operations
		if (PCGameDataEngine.TheresGamedataSaveFile() && !PCGameDataEngine.successfulFileLoad) {									// if theres a gamedata save file, and it hasn't been successfully loaded yet,
			man.platformManager.Load();																								// load, which should then set successfusload to true
		}
		#endregion

		#region Timeout Operations
		if (timeOutEnabled) {																										// Since the timeout is only enabled in the main menu:
			// Any input resets the timer; deltaTime is then still added in the same frame.
			if (inp != Vector2.zero || mouseInp != Vector2.zero)	timer = 0;														// if we press anything, the timer is reset,
			timer += Time.deltaTime;																								// otherwise, add time each frame,

			if (timer >= timeOut) {																									// and finally, if it has been timeOut seconds, and we're still in the main menu, go to attract mode
				// Disabled before loading so the idle load fires only once.
				timeOutEnabled = false;
				LoadLevel(1);
			}
		}
		#endregion

	}

	// show/hide panels
	public void ShowPanel(GameObject panel) {
		panel.SetActive(true);																										// set the panel active
	}
	public void SetMainMenuVisible(bool newState) {
		if (menuPanel != null)			menuPanel.SetActive(newState);
		if (titlePanel != null)			titlePanel.SetActive(newState);
		if (characterPanel != null)		characterPanel.SetActive(newState);
	}
	public void SetMainMenuOptionsVisible(bool newState) {
		if (menuPanel != null)			menuPanel.SetActive(newState);
	}
	public void ShowOptions(bool setOptionsState) {
		man.menuManager.ShowOptions(setOptionsState);

		if (menuPanel != null)			menuPanel.SetActive(!setOptionsState);
		if (titlePanel != null) 		titlePanel.SetActive(!setOptionsState);
		if (characterPanel != null)		characterPanel.SetActive(!setOptionsState);
	}
	public void HidePanel(GameObject panel) {
		if (panel != null)	panel.SetActive(false);																							// next, deactivate the panel
	}
	/// <summary>
	/// Tries the panel itself, then its first child Selectable, then the first active Selectable
	/// among this object's parents.
	/// </summary>
	public void SelectPanel(GameObject panel) {																						// select the first child, if its active, if the panel has any selectable children
		Selectable s = panel.GetComponent<Selectable>();
		if (s && s.IsActive())	EventSystem.current.SetSelectedGameObject(panel);
		else {
			s = panel.GetComponentInChildren<Selectable>();
			if (s && s.IsActive()) {
				s.Select();
				// Keeps only this level button highlighted.
				if (s.GetComponent<LevelButton>())	s.GetComponent<LevelButton>().HighlightOnlyThis();
			}
			else {
				Selectable[] selectables = transform.GetComponentsInParent<Selectable>();									// look to find the first active selectable, and select it
				for (int x = 0; x < selectables.Length; x++) {
					if (selectables[x].IsActive()) {
						EventSystem.current.SetSelectedGameObject(selectables[x].gameObject);
						break;
					}
				}
			}
		}
	}

	// call the level manager to load level:
	public void LoadLevel(int levelIndex) {
		man.levelsManager.UnloadActiveSceneAndLoadScene(levelIndex, man.levelsManager.GetActiveSceneIndex(), false, false);
	}
	public void QuitGame() {
		man.levelsManager.QuitGame();
	}

	public void StartOrContinue() {
		// Ignored while a fade is in progress, which prevents double loads.
		if (!man.levelsManager.IsFading()) {																								// if not already fading,
			man.inputManager.SetMenuControls(false);
			
			// With saving off, only a non-plus playthrough starts; it resets the data and loads
			// scene 9.
			if (man.gameDataManager.doNotSave) {																						// if "not doing any saving" due to playing game plus,
				if (!man.gameDataManager.playingGamePlus) {																				// if NOT playing game plus, just start a new game, and load the first scene after the keep playing screen
					man.gameDataManager.InitializeGameData();																			// reset the game data, initialize it, and start a new game, going back to the first scene
					man.levelsManager.UnloadActiveSceneAndLoadScene((int)LevelsManager.SceneNames.LevelXTheYellowRoom, man.levelsManager.GetActiveSceneIndex(), false, false);
				}
				else man.inputManager.SetMenuControls(true);
			}
			else {																														// otherwise, if doing saving,
				// A saved scene of 3 or -1 with the first cutscene unseen goes to scene 9 first.
				if (man.gameDataManager.GetSavedScene() == (int)LevelsManager.SceneNames.Level01Birth || man.gameDataManager.GetSavedScene() == -1) {							// if we're going to start at the start of the scene, OR move to a new "game plus" state,
					if (!man.gameDataManager.gameData.GetSeenYellowRoomCutscene(0)) {													// if we haven't seen the cutscene,
						man.levelsManager.UnloadActiveSceneAndLoadScene((int)LevelsManager.SceneNames.LevelXTheYellowRoom, man.levelsManager.GetActiveSceneIndex(), true, false);		// just load continue/new scene since 0 is the starting scene
						return;
					}
				}
				
				// otherwise, if not the start of origins OR we've seen the cutscene before, load what we did before:
				man.levelsManager.UnloadActiveSceneAndLoadScene(man.gameDataManager.GetSavedScene(), man.levelsManager.GetActiveSceneIndex(), true, false);
			}
		}
	}

	// selects a first button based on whether the game plus button is active or not:
	public void SetFirstSelectedButton(bool selectGamePlus) {
		if (selectGamePlus) {
			if (gamePlusButton != null && gamePlusButton.activeSelf) {
				EventSystem.current.SetSelectedGameObject(gamePlusButton);
			}
		} else {
			if (gameButton != null && gameButton.activeSelf) {
				man.preventNullUISelection.SelectWhenAllowed(gameButton.GetComponent<Selectable>());									// choice = game start/continue
			}
		}
	}
	
	/// <summary>
	/// Mouse raycasts are disabled while the mouse is still, so the pointer cannot steal controller
	/// selection.
	/// </summary>
	void CheckCanvasGraphicRaycaster(Vector2 inp, Vector2 mouseInp) {												// turn off raycaster if there's no mouse input		
		if (mouseInp.Equals(Vector2.zero)) {
			if (graphicRaycaster != null && graphicRaycaster.enabled) {
				graphicRaycaster.enabled = false;
			}
		} else {
			if (graphicRaycaster != null && !graphicRaycaster.enabled) {
				graphicRaycaster.enabled = true;
			}
		}
	}
	public void SetGraphicRaycaster(bool setEnabled) {																// simple function to set the graphic raycaster for the main menu canvas
		graphicRaycaster.enabled = setEnabled;
	}

	public void SetVisibleEngagementMessage(bool isVisible) {										// sets the visible engagement message go
		xboxEngagementMessageGO.SetActive(isVisible);
	}

	public void SetEngagementText(int newTextIndex) {
		xboxEngagementMessageGO.GetComponentInChildren<LocalizedTextMultiple>().ChangeVisibleValue(newTextIndex);
	}
}
