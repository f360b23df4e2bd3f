using UnityEngine;

[SelectionBase]
public class TwoPositionMovementCubes_Scale : MonoBehaviour
{
    public Transform cubes;

    private Transform[] cubesArray;
    public float scaleSpeed;

    public Vector3 originalScale = Vector3.one;
    public Vector3 endScale = Vector3.zero;

    Vector3 start;
    Vector3 end;


    int numberOfCubes;

    int a, b;

    int state; //0 es el estado 1 y 1 es el estado 2

    float t; // 0 a 1
    public AnimationCurve scaleCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    [Header("DEBUG:")]
    public bool showPositionGizmos = true;
    public bool onlyShowGizmosOnSelected = true;

    private void OnDrawGizmos()
    {
        // Obligatoriamente en OnDrawGizmos o en OnDrawGizmosSelected

        if (showPositionGizmos && !onlyShowGizmosOnSelected)
        {
            Gizmos.matrix = Matrix4x4.TRS(cubes.position, cubes.rotation, cubes.lossyScale);

            for (int c = 0; c < cubes.childCount; c++)
            {
                Gizmos.color = Color.green;

                // The box takes the parent's local scale, not the child's current scale.
                Gizmos.DrawWireCube(cubes.GetChild(c).localPosition, cubes.localScale);
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        // Obligatoriamente en OnDrawGizmos o en OnDrawGizmosSelected

        if (showPositionGizmos && onlyShowGizmosOnSelected)
        {
            Gizmos.matrix = Matrix4x4.TRS(cubes.position, cubes.rotation, cubes.lossyScale);

            for (int c = 0; c < cubes.childCount; c++)
            {
                Gizmos.color = Color.green;

                Gizmos.DrawWireCube(cubes.GetChild(c).localPosition, cubes.localScale);
            }
        }
    }

    void Awake()
    {
        numberOfCubes = cubes.childCount;
        t = 0;
        state = 0;

        cubesArray = new Transform[numberOfCubes];

        for (int c = 0; c < numberOfCubes; c++)
        {
            cubesArray[c] = cubes.GetChild(c);
        }

    }

    void Update()
    {
        #region SetDirectionPoints(scaleStarts, scaleEnds)
        if (state == 0)
        {
            //Si estoy en el estado 1

            // Las escalas objetivo son los puntos 2

            start = originalScale;
            end = endScale;
        }
        else if (state == 1)
        {
            //Si estoy en el estado 2

            // Las escalas objetivo son los puntos 1

            start = endScale;
            end = originalScale;
        }
        #endregion

        #region Movement Lerp
        for (int c = 0; c < numberOfCubes; c++)
        {
            // All cubes share one scale, so they grow and shrink together.
            cubesArray[c].localScale = Vector3.Lerp(start, end, scaleCurve.Evaluate(t));

            //Para evitar oscilaciones en t == 1
            if ((cubesArray[c].localScale - end).sqrMagnitude < 0.0001)
            {
                cubesArray[c].localScale = end;
            }

            // The limit is about 0.0675, as sqrMagnitude is a sum over three axes; a uniform scale
            // of about 0.15 falls below it. Each cube needs a BoxCollider or this throws.
            if (cubesArray[c].localScale.sqrMagnitude <= 0.25 * 0.25 * 1.08)
            {
                //Si mi escala es menor o igual de lo que me interesa, desactivo el collider
                if (cubesArray[c].GetComponent<BoxCollider>().enabled == true)
                {
                    cubesArray[c].GetComponent<BoxCollider>().enabled = false;
                }
            }
            else
            {
                //Si mi escala es mayor de lo que me interesa, activo el collider
                if (cubesArray[c].GetComponent<BoxCollider>().enabled == false)
                {
                    cubesArray[c].GetComponent<BoxCollider>().enabled = true;
                }
            }
        }
        #endregion


        #region Comprobar si el ciclo de movimiento ha finalizado + Actualizar variables
        CheckAnimationEnd();

        // t grows by scaleSpeed per second, so a scaleSpeed of 2 gives half-second legs.
        t += 1 * scaleSpeed * Time.deltaTime;
        #endregion
    }

    void CheckAnimationEnd()
    {
        if (t > 1)
        {
            t = 0;

            if (state == 0)
            {
                state = 1;
            }
            else if (state == 1)
            {
                state = 0;
            }
        }
    }
}
