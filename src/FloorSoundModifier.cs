/*
 * Sets this trigger's floor modifier on the player's sound manager while a Player-tagged collider
 * stays inside, and clears it to None when it leaves; if either manager is missing, nothing is
 * set.
 */
using UnityEngine;

public class FloorSoundModifier : MonoBehaviour
{
    public FloorModifierType typeOfModifier;

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && man.playerManager != null && man.playerManager.SoundsManager != null)
        {
            man.playerManager.SoundsManager.SetCurrentFloorModifier(typeOfModifier);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && man.playerManager != null && man.playerManager.SoundsManager != null)
        {
            man.playerManager.SoundsManager.SetCurrentFloorModifier(FloorModifierType.None);
        }
    }

    /// <summary>
    /// None is listed first, so it is also the default value of typeOfModifier.
    /// </summary>
    public enum FloorModifierType
    {
        None, Ground, Water, Stone, Wood, Dirt, TilesBig, TilesSmall, Glass, Mud, Grass, PolishedStone, Switch, Cube, Metal
    }
}
