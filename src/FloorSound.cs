/*
 * Reports this object's floor type to the player's sound manager while a Player-tagged collider
 * touches it, and restores the scene's default footstep sound when that contact ends.
 */
using UnityEngine;

public class FloorSound : MonoBehaviour
{
    public FloorType typeOfFloor;

    void OnCollisionStay(Collision other)
    {
        if (other.gameObject.CompareTag("Player") && man.playerManager != null && man.playerManager.SoundsManager != null)
        {
            man.playerManager.SoundsManager.SetCurrentFloor(typeOfFloor);
        }
    }

    /// <summary>
    /// If the player still touches another FloorSound, that one's OnCollisionStay sends its own
    /// type again on the next contact update.
    /// </summary>
    private void OnCollisionExit(Collision other)
    {
        if (other.gameObject.CompareTag("Player") && man.playerManager != null && man.playerManager.SoundsManager != null)
        {
            man.playerManager.SoundsManager.SetCurrentFloor(man.playerManager.SoundsManager.defaultSceneFootstepSound);
        }
    }

    public enum FloorType
    {
        Ground, Water, Stone, Wood, Dirt, TilesBig, TilesSmall, Glass, Mud, Grass, PolishedStone, Switch, Cube, Metal
    }
}
