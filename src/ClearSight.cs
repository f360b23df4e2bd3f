/*
 * Each frame sweeps a sphere from this transform toward target and hands each collider it hits on
 * layer 21 to a CameraTransparentObject, adding that component where it is missing. Hits within
 * maxDistanceToCamera get a full fade scaled by distance, and the others get a partial fade. Two
 * public flags switch these on and off. CameraTransparentObject holds a fade only for frames in
 * which it is asked, so objects that are no longer hit return to opaque.
 */
using UnityEngine;

/// <summary>
/// Detects objects between this transform and the target and makes them transparent.
/// </summary>
public class ClearSight : MonoBehaviour
{
    public Transform target;

    public bool transparencyCloseToCamera = true;
    public bool transparencyBetweenPlayerAndCamera = true;
    public float maxDistanceToCamera = 15f;

    float detectionDistance = 10f;
    float closeDistanceOffset = 5f;

    /// <summary>
    /// The mask has only bit 21 set, so the sweep sees only colliders on layer 21.
    /// </summary>
    int cameraTransparentLayerMask = 1 << 21;

    void Start()
    {
        // When target is unassigned, a GameObject named Player must exist at Start, because Find
        // returns null otherwise.
        if(target == null)
        {
            target = GameObject.Find("Player").transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 origin = transform.position;
        Vector3 direction = target.transform.position - transform.position;
        float d = direction.magnitude;
        // The sweep length is the current distance to target, so objects beyond the target are not
        // reached. The initial value of 10 is replaced every frame.
        detectionDistance = d;

        float sphereSize = 0.25f;

        // Raycast
        RaycastHit[] hitscan;
        // A radius of 0.25 also catches colliders that pass near the line, not only those crossing
        // it exactly.
        hitscan = Physics.SphereCastAll(origin, sphereSize, direction.normalized, detectionDistance, cameraTransparentLayerMask);

        foreach(var hit in hitscan)
        {
            bool beCompletelyTransparent = false;
            float transparencyDist = 0f;

            if(transparencyCloseToCamera)
            {
                if (hit.distance <= maxDistanceToCamera)
                {
                    beCompletelyTransparent = true;

                    // hit.distance is measured from this transform along the sweep. With the
                    // defaults, a hit at 10 gives (5 + 15 - 10) / 15 ≈ 0.67. A hit at 5 or closer
                    // is clamped to 1, and a hit at 15 gives 0.33.
                    transparencyDist = (closeDistanceOffset + maxDistanceToCamera - hit.distance) / maxDistanceToCamera;

                    if (transparencyDist > 1f)
                    {
                        transparencyDist = 1f;
                    }
                    else if (transparencyDist < 0f)
                    {
                        transparencyDist = 0f;
                    }
                }
            }

            // Check renderer in parent and, failing that, check child
            Renderer r = hit.collider.GetComponent<Renderer>();

            // Without an enabled renderer on the hit object itself, the renderer on each direct
            // child is faded instead. Deeper descendants are not searched, and a child renderer is
            // used even when it is disabled.
            if (r == null || (r != null && r.enabled == false))
            {
                for (int i = 0; i < hit.transform.childCount; i++)
                {
                    var tmp = hit.transform.GetChild(i).GetComponent<Renderer>();
                    if (tmp == null)
                    {
                        continue;
                    }

                    var obj = tmp.GetComponent<CameraTransparentObject>();

                    // Add CameraTransparentObject to the object's renderer, if it does not exist yet
                    if (obj == null)
                    {
                        obj = tmp.gameObject.AddComponent<CameraTransparentObject>();
                    }

                    // Adjust transparency
                    if (beCompletelyTransparent)
                    {
                        if (transparencyCloseToCamera)
                        {
                            obj.BeCompletelyTransparent(transparencyDist);
                        }
                    }
                    else if (transparencyBetweenPlayerAndCamera)
                    {
                        // A hit beyond maxDistanceToCamera, or any hit when
                        // transparencyCloseToCamera is off, gets the fixed partial fade.
                        obj.BeTransparent();
                    }
                }
            }
            else
            {
                // Same handling as the child loop, applied to the hit object's own renderer.
                var obj = r.GetComponent<CameraTransparentObject>();

                // Add CameraTransparentObject to the object's renderer, if it does not exist yet
                if (obj == null)
                {
                    obj = r.gameObject.AddComponent<CameraTransparentObject>();
                }

                // Adjust transparency
                if (beCompletelyTransparent)
                {
                    if (transparencyCloseToCamera)
                    {
                        obj.BeCompletelyTransparent(transparencyDist);
                    }
                }
                else if (transparencyBetweenPlayerAndCamera)
                {
                    obj.BeTransparent();
                }
            }
        }
    }
}
