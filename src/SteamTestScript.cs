/*
 * Turns public boolean switches, settable in the Unity Inspector, into calls on the
 * SteamStatsAndAchievements component on the same GameObject. Each Update checks every switch,
 * clears any that is raised and makes one matching call, either setting a single achievement flag
 * or resetting all achievements.
 */
using UnityEngine;

public class SteamTestScript : MonoBehaviour {
    /// <summary>
    /// Fetched once in Awake from the same GameObject and used by every switch in Update.
    /// </summary>
    private SteamStatsAndAchievements steamAch;

    //----- Test booleans to set achievements ----//
    public bool getAchievement01;
    public bool getAchievement02;
    public bool getAchievement03;
    public bool getAchievement04;
    public bool getAchievement05;
    public bool getAchievementEnd;
    public bool getAchievement01Plus;
    public bool getAchievement02Plus;
    public bool getAchievement03Plus;
    public bool getAchievement04Plus;
    public bool getAchievement05Plus;
    public bool getAchievementEndPlus;
    public bool getAchievementGameComplete;
    public bool resetAchievements;

    private void Awake() {
        steamAch = GetComponent<SteamStatsAndAchievements>();
    }

    // Update is called once per frame
    private void Update () {
        // Each switch is cleared before its call, so one tick makes exactly one call even though
        // Update runs every frame; SetAchievement only raises a local flag, and the Steam unlock
        // follows on a later frame.
        if (getAchievement01) {
            getAchievement01 = false;
            steamAch.SetAchievement(SteamStatsAndAchievements.Achievement.ACH_LEVEL_01);
        }
        if (getAchievement02) {
            getAchievement02 = false;
            steamAch.SetAchievement(SteamStatsAndAchievements.Achievement.ACH_LEVEL_02);
        }
        if (getAchievement03) {
            getAchievement03 = false;
            steamAch.SetAchievement(SteamStatsAndAchievements.Achievement.ACH_LEVEL_03);
        }
        if (getAchievement04) {
            getAchievement04 = false;
            steamAch.SetAchievement(SteamStatsAndAchievements.Achievement.ACH_LEVEL_04);
        }
        if (getAchievement05) {
            getAchievement05 = false;
            steamAch.SetAchievement(SteamStatsAndAchievements.Achievement.ACH_LEVEL_05);
        }
        if (getAchievementEnd) {
            getAchievementEnd = false;
            steamAch.SetAchievement(SteamStatsAndAchievements.Achievement.ACH_END_GAME);
        }
        if (getAchievement01Plus) {
            getAchievement01Plus = false;
            steamAch.SetAchievement(SteamStatsAndAchievements.Achievement.ACH_LEVEL_01_PLUS);
        }
        if (getAchievement02Plus) {
            getAchievement02Plus = false;
            steamAch.SetAchievement(SteamStatsAndAchievements.Achievement.ACH_LEVEL_02_PLUS);
        }
        if (getAchievement03Plus) {
            getAchievement03Plus = false;
            steamAch.SetAchievement(SteamStatsAndAchievements.Achievement.ACH_LEVEL_03_PLUS);
        }
        if (getAchievement04Plus) {
            getAchievement04Plus = false;
            steamAch.SetAchievement(SteamStatsAndAchievements.Achievement.ACH_LEVEL_04_PLUS);
        }
        if (getAchievement05Plus) {
            getAchievement05Plus = false;
            steamAch.SetAchievement(SteamStatsAndAchievements.Achievement.ACH_LEVEL_05_PLUS);
        }
        if (getAchievementEndPlus) {
            getAchievementEndPlus = false;
            steamAch.SetAchievement(SteamStatsAndAchievements.Achievement.ACH_END_GAME_PLUS);
        }
        // Raises the final flag directly, without the delay or the twelve-flag check that the
        // coroutine path in SteamStatsAndAchievements uses.
        if (getAchievementGameComplete) {
            getAchievementGameComplete = false;
            steamAch.SetAchievement(SteamStatsAndAchievements.Achievement.ACH_GAME_COMPLETE);
        }
		// Clears local flags and resets all Steam stats and achievements through
		// ResetAllAchievements.
		if (resetAchievements) {
			resetAchievements = false;
			steamAch.ResetAllAchievements();
		}
	}
}
