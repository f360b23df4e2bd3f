/*
 * Marks a trigger volume as a checkpoint: while the player stays inside it, its spawn number
 * becomes the last safe spawn. Start hides the mesh and turns six Inspector flags into the list of
 * player gravity directions the trigger reacts to, and the gizmos draw the box collider so the
 * hidden volume stays visible in the editor. SpawnManager re-parents the object to
 * parentAfterStart when it builds its index.
 */
using System.Collections.Generic;
using UnityEngine;
using static EtherbornUtils;

public class SpawnPointManager : MonoBehaviour
{
    /// <summary>
    /// SpawnManager uses this as an index into its child-ordered array, so it has to match this
    /// object's place under Spawn Points for a respawn to land here.
    /// </summary>
    public int spawnNumber;
    public Transform parentAfterStart;

    [Header("React only on these Player gravities:")]
    public bool xPositive = true;
    public bool yPositive = true;
    public bool zPositive = true;
    public bool xNegative = true;
    public bool yNegative = true;
    public bool zNegative = true;

    private List<Direction> checkedGravities = new List<Direction>();

    [Header("Gizmo options:")] public bool solidColor = true;
    private Color bodyColor = new Color(1f, 0f, 0.55f, 0.3f);
    private Color outlineColor = new Color(1f, 0f, 0.55f, 1f);
    private void OnDrawGizmos()
    {
        if (TryGetComponent(out BoxCollider bCol))
        {
            // Drawing in the object's local space makes the box follow its position, rotation and
            // scale.
            Gizmos.matrix = transform.localToWorldMatrix;

            if (solidColor)
            {
                Gizmos.color = bodyColor;
                Gizmos.DrawCube(bCol.center, bCol.size);
            }

            Gizmos.color = outlineColor;
            Gizmos.DrawWireCube(bCol.center, bCol.size);
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (TryGetComponent(out BoxCollider bCol))
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = Color.white;
            Gizmos.DrawWireCube(bCol.center, bCol.size);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Runs every physics step while something overlaps; every guard below must pass, ending
        // with the player not falling, falling to death, dead or in danger, so a checkpoint is not
        // taken mid-fall.
        if (!LevelsManager.loadingScene && !man.gameDataManager.loadingLevelGameState)
        {
            if (other.CompareTag("Player"))
            {
                if (man.levelsManager.IsInPlayableScene(man.levelsManager.GetActiveSceneIndex()))
                {
                    if (IsPlayerInGravities(checkedGravities, false))
                    {
                        // Skips the write when this point is already the stored one, so standing
                        // inside does not rewrite the saved value every step.
                        if (man.gameDataManager.GetLastSafeSpawner(false) != spawnNumber)
                        {
                            if (!man.playerManager.States.isFalling)
                            {
                                if (!man.playerManager.States.isFallingToDeath)
                                {
                                    if (!man.playerManager.States.isDead)
                                    {
                                        if (!man.playerManager.States.isInDanger)
                                        {
                                            man.spawnManager.SetLastSafeSpawn(spawnNumber);
                                        }
                                    }
                                }
                            }
                        }   
                    }
                }
            }
        }
    }

    private void Start()
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        meshRenderer.enabled = false;

        if (xPositive)
        {
            checkedGravities.Add(Direction.X_Positive);
        }

        if (yPositive)
        {
            checkedGravities.Add(Direction.Y_Positive);
        }

        if (zPositive)
        {
            checkedGravities.Add(Direction.Z_Positive);
        }

        if (xNegative)
        {
            checkedGravities.Add(Direction.X_Negative);
        }

        if (yNegative)
        {
            checkedGravities.Add(Direction.Y_Negative);
        }

        if (zNegative)
        {
            checkedGravities.Add(Direction.Z_Negative);
        }
    }
}
