using UnityEngine;

// Change the material of an object based on the platform
public class MaterialSelectorByPlatform : MonoBehaviour {

    [SerializeField]
    private Material                XBOXONEMaterial;
    [SerializeField]
    private Material                PS4Material;
    [SerializeField]
    private Material                SWITCHMaterial;
    [SerializeField]
    private Material                generalMaterial;

    /// <summary>
    /// Only generalMaterial is applied. With no Renderer or no material, the object keeps what it
    /// has.
    /// </summary>
    private void Awake() {
        Renderer renderer = GetComponent<Renderer>();
        if (renderer == null) {
            return;
        }

        // If there is no specific material for one platform, use the general
        if (generalMaterial != null) {
            renderer.material = generalMaterial;
        }
    }
}
