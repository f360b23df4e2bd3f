/*
 * Every frame places this object at its start offset from the followed transform plus the
 * adjustable extra offset, with no smoothing.
 */
using UnityEngine;

public class SIMPLECAMERA : MonoBehaviour
{
    public Transform followObject;
    public Vector3 offset;
    private Vector3 initialOffset;

    void Start()
    {
        initialOffset = transform.position - followObject.position;
    }

    void Update()
    {
        transform.position = followObject.position + initialOffset + offset;
    }
}
