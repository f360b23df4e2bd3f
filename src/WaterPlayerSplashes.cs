/*
 * Drives a particle splash around the player while they are inside this trigger volume. Entering
 * marks the player as in water through man.playerManager, and exiting clears that flag. Each frame
 * inside, the splash emits only when the player is grounded and either moving or standing in
 * flowing water.
 */
using UnityEngine;

public class WaterPlayerSplashes : MonoBehaviour
{
	public GameObject waterSplashPlayer;

	public bool flowingWater = false;

	public Vector3 positionOffset;

	public Vector3 rotationOffset;

	private bool playerHasGoneOutOfWater = false;

	private GameObject waterSplash;

	private ParticleSystem.EmissionModule waterSplashEmission;


	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
        {
			playerHasGoneOutOfWater = false;
			man.playerManager.SetIsInWater(!playerHasGoneOutOfWater);

			// The splash is created only on the first entry and stays parented to the player, so
			// later entries just re-enable its cached emission module.
			if (waterSplash == null)
			{
				waterSplash = Instantiate(waterSplashPlayer, other.transform.position + positionOffset, Quaternion.Euler(rotationOffset));
				waterSplash.transform.parent = other.transform;
				waterSplashEmission = waterSplash.GetComponent<ParticleSystem>().emission;
			}

			waterSplashEmission.enabled = true;
		}
	}

	void OnTriggerStay(Collider other)
    {
		if (other.CompareTag("Player"))
        {
			// If the in-water flag is false here, emission is left as it was rather than switched
			// off.
			if (man.playerManager.States.isInWater)
            {
                if (man.playerManager.States.isGrounded)
                {
                    if (man.playerManager.IsMoving() || flowingWater)
                    {
						waterSplashEmission.enabled = true;
					}
                    else
                    {
						waterSplashEmission.enabled = false;
					}
				}
                else
                {
					waterSplashEmission.enabled = false;
				}
			}
        }
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player"))
        {
			playerHasGoneOutOfWater = true;
			man.playerManager.SetIsInWater(!playerHasGoneOutOfWater);
			// Only emission stops; the splash object stays on the player for reuse on the next
			// entry.
			waterSplashEmission.enabled = false;
		}
	}
}
