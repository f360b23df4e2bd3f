using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class TwoPositionNearCubes_Scale : MonoBehaviour
{
    public Transform cubes;

    private Transform[] cubesArray;
    public float scaleSpeed = 1f;

    public Vector3 originalScale = Vector3.one;
    public Vector3 endScale = Vector3.zero;

    Vector3 start;
    Vector3 end;


    int numberOfCubes;

    int state; //0 es start, 1 es end
    bool playerIsInsideVolume;
    float t; // 0 a 1
    /// <summary>
    /// A single value taken from the first cube, as all cubes are meant to share one scale.
    /// </summary>
    Vector3 interrumpedNewStart;
    bool animationIsPlaying;
    bool animationInterrumped;

    [Header("Enemy Behaviour:")]
    public bool affectedByEnemy = false;

    public AnimationCurve scaleCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    /// <summary>
    /// When false no leg runs at Start, so the cubes keep the scale set in the scene until the
    /// player first triggers them.
    /// </summary>
    public bool startScaleFromStart = true;

    //Only react on Gravities Settings
    [Header("React only on these Player gravities:")]
    public bool xPositive = true;
    public bool yPositive = true;
    public bool zPositive = true;
    public bool xNegative = true;
    public bool yNegative = true;
    public bool zNegative = true;
    List<EtherbornUtils.Direction> checkedGravities = new List<EtherbornUtils.Direction>();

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

    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            playerIsInsideVolume = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.name == "Player")
        {
            playerIsInsideVolume = false;
        }
    }

    void Start()
    {
        numberOfCubes = cubes.childCount;
        t = 0;
        state = 0;
        animationIsPlaying = false;
        animationInterrumped = false;
        playerIsInsideVolume = false;

        cubesArray = new Transform[numberOfCubes];

        for (int c = 0; c < numberOfCubes; c++)
        {
            cubesArray[c] = cubes.GetChild(c);
        }

        if (startScaleFromStart == true)
        {
            SetCubesState(state);
        }

        //Only react on Gravities Settings
        if (xPositive) { checkedGravities.Add(EtherbornUtils.Direction.X_Positive); }
        if (yPositive) { checkedGravities.Add(EtherbornUtils.Direction.Y_Positive); }
        if (zPositive) { checkedGravities.Add(EtherbornUtils.Direction.Z_Positive); }
        if (xNegative) { checkedGravities.Add(EtherbornUtils.Direction.X_Negative); }
        if (yNegative) { checkedGravities.Add(EtherbornUtils.Direction.Y_Negative); }
        if (zNegative) { checkedGravities.Add(EtherbornUtils.Direction.Z_Negative); }
    }

    void Update()
    {
        #region Trigger volume Condition
        // The gravity check comes before the guardian check here, the reverse of
        // TwoPositionNearCubes; the result is the same.
        if (state == 0)
        {
            if (playerIsInsideVolume)
            {
                //If the trigger is linked to a gravity
                if (EtherbornUtils.IsPlayerInGravities(checkedGravities, false))
                {
                    //If enemies are used, check Guardian and his volume. Else, go with normal committed behaviour
                    if (affectedByEnemy == true)
                    {
                        if (man.playerManager.States.isDisabledByEnemy == false)
                        {
                            SetCubesState(1);
                        }
                        else
                        {
                            //Si el jugador está dentro del volumen pero está inhabilitado por un guardián, no se disparará el planteamiento
                        }
                    }
                    else
                    {
                        SetCubesState(1);
                    }
                }
            }
        }
        else if (state == 1)
        {
            if (playerIsInsideVolume == false)
            {
                SetCubesState(0);
            }
            else
            {
                //If the trigger is linked to a gravity
                if (EtherbornUtils.IsPlayerInGravities(checkedGravities, false) == false)
                {
                    SetCubesState(0);
                }
                else
                {
                    if (affectedByEnemy == true)
                    {
                        if (man.playerManager.States.isDisabledByEnemy == true)
                        {
                            SetCubesState(0);
                        }
                        else
                        {
                            //Si el jugador está dentro del volumen y no está inhabilitado por un guardián, no se desactiva la animación
                        }
                    }
                }
            }
        }
        #endregion

        #region SetDirectionPoints(scaleStarts, scaleEnds)
        // state 1 shrinks or grows toward endScale and state 0 goes back to originalScale.
        if (state == 1)
        {
            //Si estoy en el estado 0

            // Las escalas objetivo son los puntos 2

            start = originalScale;
            end = endScale;
        }
        else if (state == 0)
        {
            //Si estoy en el estado 1

            // Las escalas objetivo son los puntos 1

            start = endScale;
            end = originalScale;
        }
        #endregion

        #region Movement Scale
        if (animationIsPlaying)
        {
            if (animationInterrumped == true)
            {
                // Overwrites start for the rest of this leg, so every cube grows or shrinks from
                // the first cube's saved scale.
                start = interrumpedNewStart;
            }

            for (int c = 0; c < numberOfCubes; c++)
            {
                cubesArray[c].localScale = Vector3.Lerp(start, end, scaleCurve.Evaluate(t));

                //Para evitar oscilaciones en t == 1
                if ((cubesArray[c].localScale - end).sqrMagnitude < 0.0001)
                {
                    cubesArray[c].localScale = end;
                }

                // The same size limit as the looping version, about 0.0675 in squared length; each
                // cube needs a BoxCollider.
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


            CheckAnimationEnd();

            // Grows only while a leg runs, and is reset to 0 when the leg ends or is interrupted.
            t += scaleSpeed * Time.deltaTime;
        }
        #endregion
    }

    void SetCubesState(int s)
    {
        state = s;

        //Si mi animación estaba en marcha, estoy siendo interrumpido y soy redirigido hacia una nueva escala
        if (animationIsPlaying)
        {
            animationInterrumped = true;
            t = 0;

            //Guardo la información del punto en el que me han interrumpido
            interrumpedNewStart = cubesArray[0].localScale;
        }
        else
        {
            //Lanzo mi animación desde el principio hasta el final
            TriggerAnimation();
        }
    }

    void TriggerAnimation()
    {
        animationIsPlaying = true;
    }

    void CheckAnimationEnd()
    {
        if (t > 1)
        {
            t = 0;

            animationIsPlaying = false;
            animationInterrumped = false;
        }
    }
}
