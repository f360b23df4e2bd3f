using UnityEngine;

public class ClearSight_original : MonoBehaviour
{
    public Transform target;

    public float detectionDistance = 10f;

    /// <summary>
    /// Same layer 21 mask as ClearSight.
    /// </summary>
    int cameraTransparentLayerMask = 1 << 21;

    void Start()
    {
        if(target == null)
        {
            // Needs a GameObject named "Player" when no target is assigned.
            target = GameObject.Find("Player").transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Distance-based raycast
        float d = (transform.position - target.transform.position).magnitude;
        detectionDistance = d;

        // Raycast
        Ray ray = new Ray(target.transform.position, transform.position - target.transform.position);
        RaycastHit[] hitscan;
        // The length equals the current distance, so the ray stops at this transform.
        hitscan = Physics.RaycastAll(ray, detectionDistance, cameraTransparentLayerMask);

        if(hitscan.Length > 0)
        {
            Debug.Log("Hit something.");
        } else
        {
            Debug.Log("No hits.");
        }

        foreach(var hit in hitscan)
        {
            // Check renderer in parent and, failing that, check child
            Renderer r = hit.collider.GetComponent<Renderer>();

            // Falls back to direct children only when the collider lacks an enabled renderer.
            if(r == null || (r != null && r.enabled == false))
            {
                for(int i = 0; i < hit.transform.childCount; i++)
                {
                    var tmp = hit.transform.GetChild(i).GetComponent<Renderer>();
                    if (tmp == null)
                    {
                        continue;
                    }    

                    // Uses AutoTransparent_original, so this caster and ClearSight add separate
                    // components to the same renderers.
                    var transparentComponent = tmp.GetComponent<AutoTransparent_original>();

                    // Add transparency script to the object's renderer, if it does not exist yet
                    if (transparentComponent == null)
                    {
                        transparentComponent = tmp.gameObject.AddComponent<AutoTransparent_original>();
                    }

                    transparentComponent.BeTransparent();
                }
            } else
            {
                var transparentComponent = r.GetComponent<AutoTransparent_original>();

                // Add transparency script to the object's renderer, if it does not exist yet
                if (transparentComponent == null)
                {
                    transparentComponent = r.gameObject.AddComponent<AutoTransparent_original>();
                }

                transparentComponent.BeTransparent();
            }

            
        }
    }
}
