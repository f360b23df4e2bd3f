/*
 * Makes a platform sink after the object named Player enters its trigger. After fallDelay it turns
 * red and moves down fallSpeed units per second. Once it is more than 5 units below its start, it
 * turns white and jumps back.
 */
using UnityEngine;

public class FallingFloorScript : MonoBehaviour
{
    private bool isFalling;
    public float fallSpeed;
    public float fallDelay;
    private Vector3 initialPosition;
    private Renderer rend;

    private void Awake()
    {
        isFalling = false;
        // These overwrite any Inspector values for fallSpeed and fallDelay at startup.
        fallSpeed = 1.0f;
        fallDelay = 0.5f;
        initialPosition = transform.position;
        rend = GetComponent<Renderer>();
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.name == "Player")
        {
            Invoke("DropPlatform", fallDelay);
        }
    }

    void Update()
    {
        if (isFalling)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y - (fallSpeed * Time.deltaTime), transform.position.z);
            // At the default speed of 1, this takes just over five seconds of falling.
            if (initialPosition.y - transform.position.y > 5f)
                ResetPlatform();
        }
    }

    void DropPlatform()
    {
        isFalling = true;
        rend.material.color = Color.red;
    }

    /*
     * Metodo para que quede lo de eliminar al acabar
     */
    void RemovePlatform()
    {
        isFalling = false;
        rend.material.color = Color.white;
        gameObject.SetActive(false);
    }

    void ResetPlatform()
    {
        isFalling = false;
        rend.material.color = Color.white;
        transform.position = initialPosition;
    }
}
