// Stand-in for the game's changed form of Steamworks.NET's SteamManager helper script: starts the Steam API in Awake, runs callbacks in Update, shuts it down in OnDestroy.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
    private static SteamManager s_instance;

    private bool m_bInitialized;

    public bool Initialized
    {
        get { return m_bInitialized; }
    }

    /// <summary>True once a live SteamManager has started the Steam API.</summary>
    public static bool isInitialized()
    {
        return s_instance != null && s_instance.m_bInitialized;
    }

    /// <summary>The local user's Steam id as text (the save folder's name).</summary>
    public static string GetSteamId()
    {
        return SteamUser.GetSteamID().ToString();
    }

    protected virtual void Awake()
    {
        s_instance = this;
        m_bInitialized = SteamAPI.Init();
    }

    protected virtual void Update()
    {
        if (m_bInitialized)
        {
            SteamAPI.RunCallbacks();
        }
    }

    protected virtual void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
        if (m_bInitialized)
        {
            SteamAPI.Shutdown();
            m_bInitialized = false;
        }
    }
}
