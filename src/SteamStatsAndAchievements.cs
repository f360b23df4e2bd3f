/*
 * Mirrors Steam achievement state into local flags and unlocks achievements on Steam once stats
 * have arrived. Start registers three Steamworks callbacks. Update requests current stats until
 * the request succeeds, then, once OnUserStatsReceived has marked the stats valid, compares each
 * not-yet-achieved entry in m_Achievements with its flag, calls UnlockAchievement, and retries
 * StoreStats at the end of the frame until it succeeds. Game code and OnUserStatsReceived raise
 * flags through SetAchievement, so a flag raised before stats are valid is acted on later. The
 * final achievement is raised by a delayed coroutine once the other twelve flags are set.
 */
using UnityEngine;
using System.Collections;
using Steamworks;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;


[AddComponentMenu("Steamworks.NET/SteamStatsAndAchievements")]
public class SteamStatsAndAchievements : MonoBehaviour {

	/// <summary>
	/// Names double as Steam API names through ToString(), and the value order must match
	/// m_Achievements because OnUserStatsReceived casts a loop index to this enum.
	/// </summary>
	public enum Achievement : int {
		ACH_LEVEL_01,
		ACH_LEVEL_02,
		ACH_LEVEL_03,
		ACH_LEVEL_04,
		ACH_LEVEL_05,
		ACH_END_GAME,
		ACH_LEVEL_01_PLUS,
		ACH_LEVEL_02_PLUS,
		ACH_LEVEL_03_PLUS,
		ACH_LEVEL_04_PLUS,
		ACH_LEVEL_05_PLUS,
		ACH_END_GAME_PLUS,
		ACH_GAME_COMPLETE,
    };
	/// <summary>
	/// One entry per enum value, in enum order; name and desc are replaced with Steam's display
	/// attributes whenever GetAchievement succeeds for that entry.
	/// </summary>
	private Achievement_t[] m_Achievements = new Achievement_t[] {
            new Achievement_t(Achievement.ACH_LEVEL_01, "name", "desc"),
            new Achievement_t(Achievement.ACH_LEVEL_02, "name", "desc"),
            new Achievement_t(Achievement.ACH_LEVEL_03, "name", "desc"),
            new Achievement_t(Achievement.ACH_LEVEL_04, "name", "desc"),
            new Achievement_t(Achievement.ACH_LEVEL_05, "name", "desc"),
            new Achievement_t(Achievement.ACH_END_GAME, "name", "desc"),
            new Achievement_t(Achievement.ACH_LEVEL_01_PLUS, "name", "desc"),
            new Achievement_t(Achievement.ACH_LEVEL_02_PLUS, "name", "desc"),
            new Achievement_t(Achievement.ACH_LEVEL_03_PLUS, "name", "desc"),
            new Achievement_t(Achievement.ACH_LEVEL_04_PLUS, "name", "desc"),
            new Achievement_t(Achievement.ACH_LEVEL_05_PLUS, "name", "desc"),
            new Achievement_t(Achievement.ACH_END_GAME_PLUS, "name", "desc"),
            new Achievement_t(Achievement.ACH_GAME_COMPLETE, "name", "desc"),
        };

	// Our GameID
	private CGameID m_GameID;

	// Did we get the stats from Steam?
	private bool m_bRequestedStats;
	/// <summary>
	/// Set only by an OK stats reply for this game; until then Update returns before evaluating any
	/// achievement.
	/// </summary>
	private bool m_bStatsValid;

	// Should we store stats this frame?
	private bool m_bStoreStats;

	// Current Achievement States

	private int ach_level_01_achieved = 0;
	private int ach_level_02_achieved = 0;
	private int ach_level_03_achieved = 0;
	private int ach_level_04_achieved = 0;
	private int ach_level_05_achieved = 0;
	private int ach_end_game_achieved = 0;

	private int ach_level_01_plus_achieved = 0;
	private int ach_level_02_plus_achieved = 0;
	private int ach_level_03_plus_achieved = 0;
	private int ach_level_04_plus_achieved = 0;

	private int ach_level_05_plus_achieved = 0;
	private int ach_end_game_plus_achieved = 0;

	/// <summary>
	/// Raised through SetAchievement, for example by the delayed coroutine;
	/// CheckGameCompleteAchievement leaves this flag out.
	/// </summary>
	private int ach_completed_game_achieved = 0;

	// delay time before giving final achievement
	private Coroutine lastAchCoroutine;
	/// <summary>
	/// Seconds HandleGameCompleteAchievement waits, through WaitForSeconds and so in scaled game
	/// time, before raising the final flag.
	/// </summary>
	private const float LAST_ACHIEVEMENT_DELAY = 2f;

	/// <summary>
	/// When false, SetAchievement ignores every request, including those made while loading stats
	/// from Steam.
	/// </summary>
	private bool achievementsEnabled = true;

	private void Start() {

		// Start runs once, so without an initialized Steam component here the game ID and
		// callbacks are never set up and no stats reply can be handled.
		if (!man.platformManager.steamManagerComponent.Initialized)
		{
			return;
		}

		m_GameID = new CGameID(SteamUtils.GetAppID());


		InitializeAchievedAchievements();

		// Cache the GameID for use in the Callbacks
		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
		m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);

		// These need to be reset to get the stats upon an Assembly reload in the Editor.
		m_bRequestedStats = false;
		// With both false, the next Update requests stats and holds off evaluation until the reply
		// arrives.
		m_bStatsValid = false;
	}


	private void Update() {

		// Skips the frame only when the platform manager and its Steam component both exist and
		// Steam is not initialized.
		if (man.platformManager && man.platformManager.steamManagerComponent && !man.platformManager.steamManagerComponent.Initialized)
		{
			return;
		}

		// The request is repeated each frame until the call reports success; the data itself
		// arrives later through OnUserStatsReceived.
		if (!m_bRequestedStats)
		{
			// Is Steam Loaded? if no, can't get stats, done
			if (!man.platformManager.steamManagerComponent.Initialized)
			{
				m_bRequestedStats = true;
				return;
			}

			// If yes, request our stats
			bool bSuccess = SteamUserStats.RequestCurrentStats();

			// This function should only return false if we weren't logged in, and we already checked that.
			// But handle it being false again anyway, just ask again later.
			m_bRequestedStats = bSuccess;
		}

		if (!m_bStatsValid)
			return;

        // Evaluate achievements
        foreach (Achievement_t achievement in m_Achievements) {
            // An entry already unlocked, locally or according to Steam, is skipped, so its unlock
            // is not sent again while it stays achieved.
            if (achievement.m_bAchieved)
                continue;
			if (achievement.m_eAchievementID.Equals(Achievement.ACH_GAME_COMPLETE) && CheckGameCompleteAchievement()) {
				// The coroutine raises ach_completed_game_achieved only after the delay, so the
				// ACH_GAME_COMPLETE case below unlocks on a later frame, not this one.
				lastAchCoroutine = StartCoroutine(HandleGameCompleteAchievement());
			}
            // Each case unlocks its entry when the matching flag is above zero; every assignment
            // to these flags uses 0 or 1.
            switch (achievement.m_eAchievementID) {
                case Achievement.ACH_LEVEL_01:
					if (ach_level_01_achieved > 0) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_LEVEL_02:
					if (ach_level_02_achieved > 0) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_LEVEL_03:
					if (ach_level_03_achieved > 0) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_LEVEL_04:
					if (ach_level_04_achieved > 0) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_LEVEL_05:
					if (ach_level_05_achieved > 0) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_END_GAME:
					if (ach_end_game_achieved > 0) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_LEVEL_01_PLUS:
					if (ach_level_01_plus_achieved > 0) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_LEVEL_02_PLUS:
					if (ach_level_02_plus_achieved > 0) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_LEVEL_03_PLUS:
					if (ach_level_03_plus_achieved > 0) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_LEVEL_04_PLUS:
					if (ach_level_04_plus_achieved > 0) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_LEVEL_05_PLUS:
					if (ach_level_05_plus_achieved > 0) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_END_GAME_PLUS:
					if (ach_end_game_plus_achieved > 0) {
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.ACH_GAME_COMPLETE:
					if (ach_completed_game_achieved > 0) {
						UnlockAchievement(achievement);
					}
					break;
			}
        }


		// Store stats end of frame
		if (m_bStoreStats)
		{
			bool bSuccess = SteamUserStats.StoreStats();

			// A failed store leaves m_bStoreStats true so the store is tried again next frame;
			// success clears it.
			m_bStoreStats = !bSuccess;

		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: Unlock this achievement
	//-----------------------------------------------------------------------------
	private void UnlockAchievement(Achievement_t achievement) {
		// Setting m_bAchieved here makes Update skip this entry from the next pass on.
		achievement.m_bAchieved = true;

		// mark it down
		SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());

		// Store stats end of frame
		m_bStoreStats = true;
	}

	//-----------------------------------------------------------------------------
	// Purpose: We have stats data from Steam. It is authoritative, so update
	//			our data with those results now.
	//-----------------------------------------------------------------------------
	private void OnUserStatsReceived(UserStatsReceived_t pCallback) {

		if (!man.platformManager.steamManagerComponent.Initialized)
		{
			return;
		}


		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong) m_GameID == pCallback.m_nGameID)
		{
			if (EResult.k_EResultOK == pCallback.m_eResult)
			{
				Debug.Log("Received stats and achievements from Steam\n");

				// InitializeAchievedAchievements then clears every flag, so flags raised before
				// this reply are discarded and rebuilt only from Steam's answer.
				m_bStatsValid = true;

					// update achievements
                    InitializeAchievedAchievements();
					// Tracks the position in m_Achievements, which equals the enum value as long
					// as the array stays in enum order.
					int i = 0;
                

					foreach (Achievement_t ach in m_Achievements)
					{
						// The out argument writes Steam's unlocked state straight into the shared
						// entry, which decides whether Update skips it.
						bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
						if (ret)
						{
							ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
							ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");

							if (ach.m_bAchieved)
                            {
								// Raising the local flag for an achievement unlocked in an earlier
								// session lets CheckGameCompleteAchievement count it.
								SetAchievement((Achievement)i);
							}
						}
						else
						{
							Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
						}

						i++;
					}

			} else
			{
				Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
			}
		}

	}

	//-----------------------------------------------------------------------------
	// Purpose: Our stats data was stored!
	//-----------------------------------------------------------------------------
	private void OnUserStatsStored(UserStatsStored_t pCallback)
	{
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			if (EResult.k_EResultOK == pCallback.m_eResult)
			{
				Debug.Log("StoreStats - success");
			} else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
			{
				// One or more stats we set broke a constraint. They've been reverted,
				// and we should re-iterate the values now to keep in sync.
				Debug.Log("StoreStats - some failed to validate");
				// Fake up a callback here so that we re-load the values.
				UserStatsReceived_t callback = new UserStatsReceived_t();
				// An OK result with this game's ID makes OnUserStatsReceived re-read every
				// achievement from Steam, as if a fresh stats reply had arrived.
				callback.m_eResult = EResult.k_EResultOK;
				callback.m_nGameID = (ulong)m_GameID;
				OnUserStatsReceived(callback);
			} else
			{
				Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
			}
		}
		
	}

    //-----------------------------------------------------------------------------
    // Purpose: An achievement was stored
    //-----------------------------------------------------------------------------
    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			// Steam reports a full unlock with a max progress of 0 and a progress notice
			// otherwise.
			if (0 == pCallback.m_nMaxProgress)
			{
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			} else
			{
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
    }

    /// <summary>
    /// Only raises a local flag; the Steam unlock follows on a later Update once stats are valid
    /// and the entry is not yet achieved. Calling it again for the same value leaves the flag at 1.
    /// </summary>
    public void SetAchievement(Achievement ach)
	{
		if (!achievementsEnabled)
		{
			return;
		}

		switch(ach)
        {
            case Achievement.ACH_LEVEL_01:
                    ach_level_01_achieved = 1;
                    break;
            case Achievement.ACH_LEVEL_02:
				    ach_level_02_achieved = 1;
                    break;
            case Achievement.ACH_LEVEL_03:
				    ach_level_03_achieved = 1;
                    break;
            case Achievement.ACH_LEVEL_04:
				    ach_level_04_achieved = 1;
                    break;
            case Achievement.ACH_LEVEL_05:
				    ach_level_05_achieved = 1;
                    break;
            case Achievement.ACH_END_GAME:
				    ach_end_game_achieved = 1;
                    break;
            case Achievement.ACH_LEVEL_01_PLUS:
				    ach_level_01_plus_achieved = 1;
                    break;
            case Achievement.ACH_LEVEL_02_PLUS:
				    ach_level_02_plus_achieved = 1;
                    break;
            case Achievement.ACH_LEVEL_03_PLUS:
				    ach_level_03_plus_achieved = 1;
                    break;
            case Achievement.ACH_LEVEL_04_PLUS:
				    ach_level_04_plus_achieved = 1;
                    break;
            case Achievement.ACH_LEVEL_05_PLUS:
				    ach_level_05_plus_achieved = 1;
                    break;
            case Achievement.ACH_END_GAME_PLUS:
				    ach_end_game_plus_achieved = 1;
                    break;
			case Achievement.ACH_GAME_COMPLETE:
				ach_completed_game_achieved = 1;
				break;
			default:
                    break;
        }
	}

    #region Achievements

    /// <summary>
    /// A class rather than a struct, so the foreach loops in Update and OnUserStatsReceived change
    /// the shared array entries in place.
    /// </summary>
    private class Achievement_t
    {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }
    }

    /// <summary>
    /// Holding these keeps the callbacks created in Start referenced for as long as the component
    /// lives.
    /// </summary>
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;
    protected Callback<UserStatsStored_t> m_UserStatsStored;

    #endregion //Achievements

	/// <summary>
	/// Clears the local flags and asks Steam to reset all stats, achievements included; m_bAchieved
	/// in m_Achievements is refreshed only when the follow-up stats request is answered.
	/// </summary>
	public void ResetAllAchievements()
    {
		InitializeAchievedAchievements();
		SteamUserStats.ResetAllStats(true);
		SteamUserStats.StoreStats();
		bool bSuccess = SteamUserStats.StoreStats();
		if (bSuccess)
		{
			SteamUserStats.RequestCurrentStats();
		}
	}

	/// <summary>
	/// Sets every local flag to 0 and leaves the m_Achievements entries untouched.
	/// </summary>
	private void InitializeAchievedAchievements()
	{
		ach_level_01_achieved = 0;
		ach_level_02_achieved = 0;
		ach_level_03_achieved = 0;
		ach_level_04_achieved = 0;
		ach_level_05_achieved = 0;
		ach_end_game_achieved = 0;

		ach_level_01_plus_achieved = 0;
		ach_level_02_plus_achieved = 0;
		ach_level_03_plus_achieved = 0;
		ach_level_04_plus_achieved = 0;

		ach_level_05_plus_achieved = 0;
		ach_end_game_plus_achieved = 0;

		ach_completed_game_achieved = 0;
	}

	/// <summary>
	/// Runs through StartCoroutine, so it stops if this component's GameObject is disabled or
	/// destroyed before the delay ends.
	/// </summary>
	private IEnumerator HandleGameCompleteAchievement() {
		Debug.Log("Launching Last Achievement Coroutine");
		yield return new WaitForSeconds(LAST_ACHIEVEMENT_DELAY);
		SetAchievement(Achievement.ACH_GAME_COMPLETE);
	}

	/// <summary>
	/// Needs all twelve level and end-game flags, plain and plus, to be above zero;
	/// ACH_GAME_COMPLETE's own flag is not part of the check.
	/// </summary>
	private bool CheckGameCompleteAchievement()
    {
		return ach_level_01_achieved > 0 && ach_level_02_achieved > 0 && ach_level_03_achieved > 0 && ach_level_04_achieved > 0 && ach_level_05_achieved > 0 && ach_end_game_achieved > 0 &&
			ach_level_01_plus_achieved > 0 && ach_level_02_plus_achieved > 0 && ach_level_03_plus_achieved > 0 && ach_level_04_plus_achieved > 0 && ach_level_05_plus_achieved > 0 && ach_end_game_plus_achieved > 0;
	}
}
