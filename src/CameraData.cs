/*
 * Unity component that only stores a public list of camera sets.
 */
using System.Collections.Generic;
using UnityEngine;
public class CameraData : MonoBehaviour
{
    public List<CameraMovement.CameraSet> cameraSetsList;
}
