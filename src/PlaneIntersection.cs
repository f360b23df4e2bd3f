using UnityEngine;

/// <summary>
/// Gizmo for the intersection line of two planes, taking each plane's up vector as its normal.
/// Recomputed every frame.
/// </summary>
public class PlaneIntersection : MonoBehaviour {

    public GameObject plane1;
    public GameObject plane2;

    public GameObject playerSphere;

    public Vector3 linePoint;
    public Vector3 lineVec;

    public Color intersectionColor = Color.white;

    void planePlaneIntersection(out Vector3 linePoint, out Vector3 lineVec, GameObject plane1, GameObject plane2) {
        //For checking if planes are parallel
        const float epsilon = 0.000001f;

        //Initialize the output var
        linePoint = Vector3.zero;
        lineVec = Vector3.zero;

        //Get the normals of the planes
        Vector3 planeNormal1 = plane1.transform.up;
        Vector3 planeNormal2 = plane2.transform.up;

        //We can get the direction of the line of intersection of the two planes by calculating the
        //cross product of the normals of the two planes. Note that this is just a direction and the line
        //is not fixed in space yet.
        lineVec = Vector3.Cross(planeNormal1, planeNormal2);

        //Next is to calculate a point on the line to fix its position. This is done by finding a vector from
        //the plane2 location, moving parallel to it's plane, and intersecting plane1. To prevent rounding
        //errors, this vector also has to be perpendicular to lineDirection. To get this vector, calculate
        //the cross product of the normal of plane2 and the lineDirection.        
        Vector3 ldir = Vector3.Cross(planeNormal2, lineVec);

        // With normals (0,1,0) and (1,0,0): lineVec = (0,0,-1), ldir = (0,1,0), denominator = 1.
        // Parallel normals make both vectors zero, so no point is solved.
        float denominator = Vector3.Dot(planeNormal1, ldir);

        //Check if the line and plane are not parallel
        if (Mathf.Abs(denominator) > epsilon) {
            Vector3 plane1ToPlane2 = plane1.transform.position - plane2.transform.position;
            float t = Vector3.Dot(planeNormal1, plane1ToPlane2) / denominator;
            linePoint = plane2.transform.position + t * ldir;
        }

        linePoint = playerSphere.transform.position;
    }

    private void OnDrawGizmos() {
        // Render intersection
        Gizmos.color = intersectionColor;
        Gizmos.DrawSphere(linePoint, 1);
        // lineVec is not normalised; its length is the sine of the angle between the normals, so
        // the drawn line shrinks as the planes approach parallel.
        Gizmos.DrawLine(linePoint - lineVec * 100, linePoint + lineVec * 100);
    }

    private void Update() {
        planePlaneIntersection(out linePoint, out lineVec, plane1, plane2);
	}
}
