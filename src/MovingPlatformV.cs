using System.Collections.Generic;
using UnityEngine;

// Class that updates the behavior of a moving platform which has a constant velocity
public class MovingPlatformV : MonoBehaviour
{
	//VARIABLES
	public Transform platform;

	public float platformSpeed = 2f;	public Transform TransformOne;
	public Transform TransformTwo;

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
	}

	//Establece la posición de destino.
	private void SetDestination(Transform dest)
	{
		destination = dest;

		// The direction is fixed here, and the arrival tolerance in FixedUpdate absorbs any drift.
		direction = (destination.position - platform.position).normalized;
	}
	//Inicializa las posiciones en las que se moverá.
	void Start()
	{
		positions.Add(TransformOne);
		positions.Add(TransformTwo);
		// This overrides any inspector value for offset.
		offset = 0.1f;

		i = 0;

		destination = positions[i];

		SetDestination(destination);
	}

	//Actualiza el movimiento de la placa.
	void FixedUpdate()
	{
		// Rigidbody MovePosition moves the platform through physics so contacts carry along. A
		// Rigidbody is required.
		platform.GetComponent<Rigidbody>().MovePosition(platform.position + direction * platformSpeed * Time.fixedDeltaTime);

		// The tolerance equals one step plus offset, so the platform cannot step over the point it
		// is heading to.
		if (Vector3.Distance(platform.position, destination.position) < (platformSpeed * Time.fixedDeltaTime + offset))
		{
			//Cambia la posición actual dentro de la lista
			i++;

			// With two points, the platform shuttles back and forth between TransformOne and
			// TransformTwo.
			if (i >= positions.Count)
			{
				i = 0;

			}

			destination = positions[i];

			SetDestination(destination);
		}
	}
}
