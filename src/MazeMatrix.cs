/*
 * Moves maze cubes by a fixed offset while the player is close to them. Awake collects every cube,
 * meaning each child of each row child, with its world position. Each Update, while the player is
 * within distanciaCercaMaze of this object, each cube near the player eases toward its offset
 * position and plays the sound once, and every other cube eases back. isNear measures distance in
 * the plane across this object's up axis.
 */
using UnityEngine;

public class MazeMatrix : MonoBehaviour
{
    int rows; //Filas
    int numberOfCubes; //Cubos
    Transform[] cubes;
    Vector3[] originalPositions;

    bool[] audioHasPlayed;

    public float distanciaCerca =0.0f;
    public float distanciaCercaMaze = 0.0f;
    public Vector3 offsetCerca = new Vector3(0,0,0);
    Vector3 targetPosition;
    public float positionLerpSpeedNear;
    public float positionLerpSpeedFar;
    float positionLerpSpeed;

    AudioSource au;

    void Awake()
    {
        au = GetComponent<AudioSource>();

        rows = transform.childCount;

        for (int i = 0; i < rows; i++)
        {
            numberOfCubes += transform.GetChild(i).childCount;
        }

        cubes = new Transform[numberOfCubes];

        originalPositions = new Vector3[numberOfCubes];

        audioHasPlayed = new bool[numberOfCubes];

        int index = 0;

        foreach (Transform row in transform) // Recorre todas las filas (Planes) de la matriz (Root)
        {
            foreach (Transform coin in row) // Recorre todos los cubos
            {
                cubes[index] = coin;
                originalPositions[index] = coin.transform.position;

                audioHasPlayed[index] = false;
                index++;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While the player is outside the maze range nothing is updated, so cubes stay where they
        // last were.
        if (isNear(transform, distanciaCercaMaze))
        {
            for (int i = 0; i < numberOfCubes; i++)
            {
                if (isNear(cubes[i], distanciaCerca))
                {
                    // El cubo se mueve cuando el personaje está cerca
                    targetPosition = new Vector3(originalPositions[i].x, originalPositions[i].y, originalPositions[i].z) + transform.right * offsetCerca.x + transform.up*offsetCerca.y + transform.forward*offsetCerca.z;
                    // The offset is taken along this object's current right, up and forward, so it
                    // turns with the maze.
                    positionLerpSpeed = positionLerpSpeedNear;

                    // A cube that comes near while the clip is still playing does not get its flag
                    // set, so it can still sound later while near. Leaving range clears the flag.
                    if (!au.isPlaying && !audioHasPlayed[i])
                    {
                        au.PlayOneShot(au.clip, 1f);
                        audioHasPlayed[i] = true;
                    }
                }
                else
                {
                    // El cubo vuelve a su posición original
                    targetPosition = originalPositions[i];
                    positionLerpSpeed = positionLerpSpeedFar;
                    audioHasPlayed[i] = false;
                }
                cubes[i].position = Vector3.Lerp(cubes[i].position, targetPosition, positionLerpSpeed * Time.deltaTime);
            }
        }
    }

    private bool isNear(Transform obj, float distance)
    {
        bool toShow;
        Vector2 distanceVector = Vector2.zero;

        //ver con qué 2 ejes se corresponde up y asignar en distanceVector
        if (Mathf.Abs(Vector3.Angle(transform.up, Vector3.right)) < 45 || Mathf.Abs(Vector3.Angle(transform.up, Vector3.right)) > 135)
        {
            // With up along world plus or minus X, the player is compared on y and z. Plus or
            // minus Y uses x and z, so a flat maze ignores height. Plus or minus Z uses x and y.
            distanceVector = new Vector2(man.player.transform.position.y - obj.position.y, man.player.transform.position.z - obj.position.z);
        }
        else if (Mathf.Abs(Vector3.Angle(transform.up, Vector3.up)) < 45 || Mathf.Abs(Vector3.Angle(transform.up, Vector3.up)) > 135)
        {
            distanceVector = new Vector2(man.player.transform.position.x - obj.position.x, man.player.transform.position.z - obj.position.z);
        }
        else if (Mathf.Abs(Vector3.Angle(transform.up, Vector3.forward)) < 45 || Mathf.Abs(Vector3.Angle(transform.up, Vector3.forward)) > 135)
        {
            distanceVector = new Vector2(man.player.transform.position.x - obj.position.x, man.player.transform.position.y - obj.position.y);
        }

        // Squared lengths are compared, so a distance of 3 counts as near up to a squared gap of
        // 9.
        if (distanceVector.sqrMagnitude <= distance * distance)
            toShow = true;
        else
            toShow = false;

        return toShow;
    }
}
