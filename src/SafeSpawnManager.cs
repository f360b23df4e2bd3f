/*
 * Keeps a short trail of grounded player poses and parks a spawn-point marker on the oldest one,
 * so a respawn lands a few steps behind where the player last stood. Update records a pose only
 * while grounded and far enough from the newest entry; SafeSpawn moves the player to the marker
 * and empties the trail.
 */
using System.Collections.Generic;
using UnityEngine;

public class SafeSpawnManager : MonoBehaviour
{
    [Header("DEBUG:")] 
    public int maxNumberOfPositions = 5;
    public float checkDistance = 1f;

    public Transform spawnPoint;

    public List<SafePosition> lastSafePositions;
    public bool resetList;
    
    [System.Serializable]
    public struct SafePosition
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    private void Start()
    {
        if (!spawnPoint)
        {
            spawnPoint = GameObject.Find("Safe Spawn Point").transform;
        }

        MeshRenderer meshRenderer = spawnPoint.GetComponent<MeshRenderer>();
        meshRenderer.enabled = false;
    }

    private void Update()
    {
        // Inspector toggle: ticking resetList clears the trail once on the next frame and then
        // unticks itself.
        if (resetList)
        {
            ResetLastSafePositionsList();
            resetList = false;
        }

        if (man.playerManager.States.isGrounded)
        {
            if (lastSafePositions.Count > 0)
            {
                // The squared distance is compared with checkDistance: with the default 1, a move
                // of 1.5 units (2.25) records a pose, a move of 0.9 (0.81) does not.
                if ((man.playerManager.transform.position - lastSafePositions[lastSafePositions.Count - 1].position).sqrMagnitude > checkDistance)
                {
                    SafePosition newPosition;
                    newPosition.position = man.playerManager.transform.position;
                    newPosition.rotation = man.playerManager.transform.rotation;

                    // Dropping the oldest entry first keeps the list at maxNumberOfPositions at
                    // most.
                    if (lastSafePositions.Count >= maxNumberOfPositions)
                    {
                        lastSafePositions.RemoveAt(0);
                    }
                    
                    lastSafePositions.Add(newPosition);
                }
            }
            else
            {
                SafePosition newPosition;
                newPosition.position = man.playerManager.transform.position;
                newPosition.rotation = man.playerManager.transform.rotation;
                
                lastSafePositions.Add(newPosition);
            }
        }

        if (lastSafePositions.Count > 0)
        {
            // Index 0 is the oldest pose, so the marker trails the player rather than following
            // the latest step.
            spawnPoint.position = lastSafePositions[0].position;
            spawnPoint.rotation = lastSafePositions[0].rotation;
        }
    }

    public void SafeSpawn()
    {
        man.playerManager.ResetPlayerAndProperties(spawnPoint.position,
            spawnPoint.rotation, spawnPoint.up);
        
        ResetLastSafePositionsList();
    }

    private void ResetLastSafePositionsList()
    {
        lastSafePositions.Clear();
    }
}
