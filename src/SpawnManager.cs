/*
 * Indexes a scene's numbered spawn points and moves the player to one of them on request. The
 * index is built from the direct children of a scene object named Spawn Points, in child order,
 * and kept even after some points are re-parented elsewhere. The chosen spawn number is stored
 * both here and in man.gameDataManager; Next and Previous read it back from there, step it with
 * wrap-around and respawn the player at the result.
 */
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    private Transform[] allSpawnPoints;
    private int spawnCount;

    private int lastSafeSpawn;

    private bool allSpawnPointsGenerated;
    
    private void OnEnable()
    {
        if (man.levelsManager.IsInPlayableScene())
        {
            LinkSceneSpecificGameobjects(false);
        }
    }

    public void LinkSceneSpecificGameobjects(bool forceUpdate = true)
    {
        // OnEnable passes false so an existing index is reused; the default true always rebuilds
        // it.
        GlobalManagers.CheckPlayerVariables(true);
        
        if (!allSpawnPointsGenerated || forceUpdate)
        {
            GenerateAllSpawnPoints();
        }
    }

    private void GenerateAllSpawnPoints()
    {
        allSpawnPointsGenerated = false;
        allSpawnPoints = null;
        lastSafeSpawn = man.gameDataManager.GetLastSafeSpawner(false);
        if (allSpawnPoints == null)
        {
            Transform findSpawns;
            if (findSpawns = (GameObject.Find("Spawn Points")).transform)
            {
                spawnCount = findSpawns.childCount;
                allSpawnPoints = new Transform[spawnCount];

                for (int i = 0; i < spawnCount; i++)
                {
                    allSpawnPoints[i] = findSpawns.GetChild(i);
                }

                // Re-parenting happens after the index is filled, so each slot still holds its
                // transform once it has moved; GetComponentsInChildren also reaches nested points.
                SpawnPointManager[] spawnPointsWithParents = findSpawns.GetComponentsInChildren<SpawnPointManager>();

                foreach (SpawnPointManager spawnPointsManager in spawnPointsWithParents)
                {
                    if (spawnPointsManager.parentAfterStart != null)
                    {
                        spawnPointsManager.transform.SetParent(spawnPointsManager.parentAfterStart);
                    }
                }
            }
        }

        allSpawnPointsGenerated = true;
    }

    public void SetLastSafeSpawn(int sp)
    {
        lastSafeSpawn = sp;
        man.gameDataManager.SetLastSafeSpawn(lastSafeSpawn);
    }

    public int GetLastSafeSpawn()
    {
        return lastSafeSpawn;
    }

    /// <summary>
    /// Reset player to the given spawn point.
    /// </summary>
    public void SpawnComplete(int spawn)
    {
        if (allSpawnPoints == null)
        {
            GenerateAllSpawnPoints();
        }
        
        if (allSpawnPoints != null)
        {
            if (spawn < allSpawnPoints.Length)
            {
                // A slot that reads as null means its object was destroyed, so the index is
                // rebuilt once before trying again.
                if (allSpawnPoints[spawn] == null)
                {
                    LinkSceneSpecificGameobjects(true);
                }

                if (allSpawnPoints[spawn] != null)
                {
                    man.playerManager.ResetPlayerAndProperties(allSpawnPoints[spawn].position,
                        allSpawnPoints[spawn].rotation, allSpawnPoints[spawn].transform.up);

                }
            }
        }
    }

    public void NextSpawn()
    {
        int lastSpawn = man.gameDataManager.GetLastSafeSpawner(false);
        // With five points, 4 wraps to 0 and any other value advances by one.
        if (lastSpawn == spawnCount - 1)
        {
            SetLastSafeSpawn(0);
            SpawnComplete(lastSafeSpawn);
        }
        else
        {
            SetLastSafeSpawn(lastSpawn+1);
            SpawnComplete(lastSafeSpawn);
        }
    }

    public void PreviousSpawn()
    {
        int lastSpawn = man.gameDataManager.GetLastSafeSpawner(false);
        // With five points, 0 wraps to 4.
        if (lastSpawn == 0)
        {
            SetLastSafeSpawn(spawnCount - 1);
            SpawnComplete(lastSafeSpawn);
        }
        else
        {
            SetLastSafeSpawn(lastSpawn - 1);
            SpawnComplete(lastSafeSpawn);
        }
    }
}
