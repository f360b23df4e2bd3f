// Stand-in for Steamworks.NET's SteamUser and SteamUtils (the Steam client: plain stand-in): the local user and the running app.
namespace Steamworks
{
    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            SteamAPI.TestIfAvailable();
            return new CSteamID(SteamAPI.userId);
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            SteamAPI.TestIfAvailable();
            return new AppId_t(SteamAPI.AppId);
        }
    }
}
