// Stand-in for the rewiredFacade namespace that a game script imports (a wrapper around Rewired); nothing in it is used, so it holds no API.
namespace rewiredFacade
{
    /// <summary>Only makes the imported namespace exist.</summary>
    internal static class NamespaceAnchor
    {
    }
}
