/*
 * Starts the cube pyramid animation by setting its triggerAnimation flag when the object named
 * Player enters this trigger, but only while CubePyramidAnimation reports state 0.
 */
using UnityEngine;

public class FinalBridgeEvents : MonoBehaviour
{
    public GameObject pyramid;

    void Awake()
    {
        if (pyramid == null)
        {
            pyramid = GameObject.Find("CubePyramid");
        }
    }

    void OnTriggerEnter(Collider other) //Start Cubes union event
    {
        if (other.name == "Player" && pyramid.GetComponent<CubePyramidAnimation>().GetState() == 0)
        {
            pyramid.GetComponent<CubePyramidAnimation>().triggerAnimation = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
