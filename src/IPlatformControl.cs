using Rewired;

/// <summary>
/// A platform's view of the player's controllers.
/// </summary>
public interface IPlatformControl
{
    /// <summary>
    /// The controller last used by the player, or null when there is none.
    /// </summary>
    Controller GetController();

    bool IsSingleJoyCon();

    bool IsLeftJoyCon();
}
