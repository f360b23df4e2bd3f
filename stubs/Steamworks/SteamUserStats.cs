// Stand-in for Steamworks.NET's SteamUserStats (the Steam client: plain stand-in): achievements are kept for the run; results come as callbacks on SteamAPI.RunCallbacks.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        // Achievements set since the last StoreStats, reported by UserAchievementStored_t when it stores them.
        private static readonly List<string> unstoredAchievements = new List<string>();
        private static bool statsReceived;

        internal static void Reset()
        {
            achievements.Clear();
            unstoredAchievements.Clear();
            statsReceived = false;
        }

        private static ulong GameId
        {
            get { return (ulong)new CGameID(SteamUtils.GetAppID()); }
        }

        /// <summary>Asks for the user's stats; UserStatsReceived_t follows on the next RunCallbacks, after which they can be
        /// read and set.</summary>
        public static bool RequestCurrentStats()
        {
            SteamAPI.TestIfAvailable();
            CallbackDispatcher.Queue(new UserStatsReceived_t { m_nGameID = GameId, m_eResult = EResult.k_EResultOK });
            return true;
        }

        /// <summary>False until the stats have been received.</summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            SteamAPI.TestIfAvailable();
            pbAchieved = false;
            if (!statsReceived)
            {
                return false;
            }
            achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        /// <summary>Unlocks an achievement (it is stored by the next StoreStats). False until the stats have been received.</summary>
        public static bool SetAchievement(string pchName)
        {
            SteamAPI.TestIfAvailable();
            if (!statsReceived)
            {
                return false;
            }
            achievements.TryGetValue(pchName, out bool achieved);
            if (!achieved)
            {
                achievements[pchName] = true;
                unstoredAchievements.Add(pchName);
            }
            return true;
        }

        /// <summary>No achievement has a display text configured here: every attribute reads empty.</summary>
        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
        {
            SteamAPI.TestIfAvailable();
            return string.Empty;
        }

        /// <summary>Stores what was set: UserAchievementStored_t for each newly unlocked achievement, then UserStatsStored_t,
        /// on the next RunCallbacks. False until the stats have been received.</summary>
        public static bool StoreStats()
        {
            SteamAPI.TestIfAvailable();
            if (!statsReceived)
            {
                return false;
            }
            foreach (string name in unstoredAchievements)
            {
                CallbackDispatcher.Queue(new UserAchievementStored_t { m_nGameID = GameId, m_rgchAchievementName = name });
            }
            unstoredAchievements.Clear();
            CallbackDispatcher.Queue(new UserStatsStored_t { m_nGameID = GameId, m_eResult = EResult.k_EResultOK });
            return true;
        }

        /// <summary>Resets the stats (no other stat is kept: the game uses none) and the achievements too when asked.
        /// False until the stats have been received.</summary>
        public static bool ResetAllStats(bool bAchievementsToo)
        {
            SteamAPI.TestIfAvailable();
            if (!statsReceived)
            {
                return false;
            }
            if (bAchievementsToo)
            {
                achievements.Clear();
                unstoredAchievements.Clear();
            }
            return true;
        }

        internal static void OnStatsReceived()
        {
            statsReceived = true;
        }
    }
}
