using System.Collections.Generic;
using UnityEngine;

// Class that updates the behavior of a moving platform which moves between four positions
public class MovingPlatformH : MonoBehaviour
{
	//VARIABLES
	public Transform platform;

	public float platformSpeed = 2f;	public Transform TransformOne;
	public Transform TransformTwo;
	public Transform TransformThree;
	public Transform TransformFour;

	protected List<Transform> positions = new List<Transform>();

	private Vector3 direction;
	private Transform destination;

	// La posición actual
	protected int i;
	public float offset;

	private void OnDrawGizmos()
	{
		//Gizmos para ver la posiciones en el editor de Unity
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(TransformOne.position, platform.localScale);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireCube(TransformTwo.position, platform.localScale);
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(TransformThree.position, platform.localScale);
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(TransformFour.position, platform.localScale);
	}

	//Establece la posición de destino.
	private void SetDestination(Transform dest)
	{
		destination = dest;

		// The direction is fixed when the target is chosen and is not re-aimed each step. Drift is
		// absorbed by the arrival tolerance.
		direction = (destination.position - platform.position).normalized;
	}
	//Inicializa las posiciones en las que se moverá.
	void Start()
	{
		positions.Add(TransformOne);
		positions.Add(TransformTwo);
		positions.Add(TransformThree);
		positions.Add(TransformFour);
		// This overrides any inspector value for offset.
		offset = 0.1f;

		i = 0;

		// The first target is TransformOne, so the platform travels from where it is placed to
		// that point first.
		destination = positions[i];

		SetDestination(destination);
	}

	//Actualiza el movimiento de la placa.
	void FixedUpdate()
	{
		// MovePosition keeps the rigidbody moving through physics, so riders and collisions follow
		// it. The platform must have a Rigidbody.
		platform.GetComponent<Rigidbody>().MovePosition(platform.position + direction * platformSpeed * Time.fixedDeltaTime);

		// The tolerance is one step plus offset, so a single step can never skip past the target.
		// For example, speed 2 at 0.02 s gives 0.04 + 0.1, which is 0.14 units.
		if (Vector3.Distance(platform.position, destination.position) < (platformSpeed * Time.fixedDeltaTime + offset))
		{
			//Cambia la posición actual dentro de la lista
			i++;

			// After TransformFour, the platform goes back to TransformOne, so it runs a closed
			// loop.
			if (i >= positions.Count)
			{
				i = 0;

			}

			destination = positions[i];

			SetDestination(destination);
		}
	}
}
