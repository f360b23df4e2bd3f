// Stand-in for Steamworks.NET's SteamUserStats (the Steam client: plain stand-in): stored achievements are kept per user across runs; results come as callbacks on SteamAPI.RunCallbacks.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        // Achievements set since the last StoreStats, reported by UserAchievementStored_t when it stores them.
        private static readonly List<string> unstoredAchievements = new List<string>();
        private static bool statsReceived;

        /// <summary>The stand-in's own record of what the user has stored, as Steam keeps it for the user: one achievement name a line
        /// in persistentDataPath/Steam/user id/achievements.txt.</summary>
        private static string StoredFile
        {
            get { return Path.Combine(Application.persistentDataPath, "Steam", SteamAPI.userId.ToString(), "achievements.txt"); }
        }

        /// <summary>A new session: the user's stored achievements, none set since, stats not yet received.</summary>
        internal static void Load()
        {
            achievements.Clear();
            unstoredAchievements.Clear();
            statsReceived = false;
            if (File.Exists(StoredFile))
            {
                foreach (string name in File.ReadAllLines(StoredFile))
                {
                    achievements[name] = true;
                }
            }
        }

        private static void Store()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StoredFile));
            File.WriteAllLines(StoredFile, achievements.Keys);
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
            Store();
            CallbackDispatcher.Queue(new UserStatsStored_t { m_nGameID = GameId, m_eResult = EResult.k_EResultOK });
            return true;
        }

        /// <summary>Resets the stats (no other stat is kept: the game uses none) and the achievements too when asked, and
        /// stores the result, as Steam does. False until the stats have been received.</summary>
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
            Store();
            return true;
        }

        internal static void OnStatsReceived()
        {
            statsReceived = true;
        }
    }
}
