/*
 * Shows collected items through a separate item camera whose image is faded in and out on a
 * RawImage, and tracks which main item parts and extra items are collected. Collection calls take
 * a 1-based number, reveal the matching visualizer piece at full colour and start a timed display
 * through TriggerItemVisualizer. Update runs the fades and turns the camera off when time runs
 * out. While showItems is set the camera stays on, and EndShowItems hands over to a short timed
 * display. Once every main part is collected, the target object is enabled and the cutscene plays
 * once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SonicBloom.Koreo.Demos;
using Slate;

public class ItemManager : MonoBehaviour {
    //REFERENCES
    public Camera itemCamera;
    public ParticleSystem itemParticles;
    
    /// <summary>
    /// Time.time at which the current timed display ends.
    /// </summary>
    public float endTime;
    public float timeLeft;

    public bool showItems;
    public bool endShowItems;
    public bool fadingIn;
    public bool fadingOut;

    public RawImage renderTexture;
    public Color textureColor;


    [Header ("MAIN ITEM:")]
    public GameObject[] itemParts;
    public GameObject[] visualizerItemParts;
    /// <summary>
    /// Sized from itemParts, but filled from visualizerItemParts, so that array needs at least as
    /// many entries.
    /// </summary>
    private bool[] collectedItemParts;
    /// <summary>
    /// Renderer.material gives each visualizer its own material instance, so recolouring one piece
    /// leaves the others alone.
    /// </summary>
    private Material[] itemPartMaterials;
    private int numberOfItemParts;
    private bool collectedAllItemParts;
    private bool triggerItemPartVisualizer;

    [Header ("EXTRA ITEMS:")]
    public GameObject[] extraItems;
    public GameObject[] visualizerExtraItems;
    private bool[] collectedExtraItems;
    private Material[] extraItemMaterials;
    private int numberOfExtraItems;
    private bool collectedAllExtraItems;
    private bool triggerExtraItemVisualizer;

    [Header ("ACTION:")]
    public GameObject activateTargetObject;
    public Cutscene activateCutscene;
    private bool itemCutsceneHasPlayed;
    public Transform itemForCutscene;
    /// <summary>
    /// Children of itemForCutscene, indexed like the extra items and hidden in Start until the
    /// matching item is collected.
    /// </summary>
    private Transform[] itemsToActivateForCutscene;
    

    [Header("VISUALIZATION PARAMS.:")]
    public float itemCameraTimer = 3f; //time for pos and zoom in camera to be displayed on screen
    public float itemButtonTimer = 1f; //time for item button to show (will stay on screen while holing the button)
    
    public float fadeSpeed = 10f; //fade on and off speed
    /// <summary>
    /// ti holds the start time of the current fade-in, with 0 meaning none has started.
    /// </summary>
    private float ti, to; //time calculations
    /// <summary>
    /// Overwritten with each fade-in's measured duration, so a fade-out starts about that long
    /// before endTime.
    /// </summary>
    public float fadeOutTimer = 0.4f;


    [Header("")]
    public bool showTransparentItems;

    
    Color clearColor = new Color(1, 1, 1, 0.0F);
    public Color clearMainColor = new Color(1, 1, 1, 0.0F);
    public Color fullMainColor = new Color(1, 1, 1, 1.0F);
    public Color clearExtraColor = new Color(1, 1, 1, 0.0F);
    public Color fullExtraColor = new Color(1, 1, 1, 1.0F);

    public void ShowItems(bool b) {
        showItems = b;
    }

    public void EndShowItems() {
        endShowItems = true;
    }

    /// <summary>
    /// With timer 3 at Time.time 10, endTime is 13, and the fade-out begins once fewer than
    /// fadeOutTimer seconds remain.
    /// </summary>
    public void TriggerItemVisualizer(float timer) {
        triggerItemPartVisualizer = true;
        itemCamera.enabled = true;
        endTime = Time.time + timer;
        fadingIn = true;
    }

    /// <summary>
    /// Each frame the colour covers fadeSpeed times deltaTime of the remaining gap; at 10 and 0.016
    /// s that is 16 percent, and it snaps to white at alpha 0.95.
    /// </summary>
    public void FadeIn() {
        if (ti.Equals(0f)) {
            ti = Time.time;
        }
        renderTexture.enabled = true;
        renderTexture.color = Color.Lerp(renderTexture.color, Color.white, fadeSpeed * Time.deltaTime);
        if (renderTexture.color.a >= 0.95f) {
            renderTexture.color = Color.white;
            fadingIn = false;
            fadeOutTimer = Time.time - ti;
            // A fade that finishes in the frame it began measures 0, so 0.3 is used instead.
            if (fadeOutTimer.Equals(0f)) fadeOutTimer = 0.3f;
            ti = 0f;
        }
    }

    /// <summary>
    /// Snaps to clear at alpha 0.05 and disables the image so nothing is drawn.
    /// </summary>
    public void FadeOut() {
        renderTexture.enabled = true;
        renderTexture.color = Color.Lerp(renderTexture.color, clearColor, fadeSpeed * Time.deltaTime);
        if (renderTexture.color.a <= 0.05f) {
            renderTexture.color = clearColor;
            renderTexture.enabled = false;
            fadingOut = false;
        }
    }

    /// <summary>
    /// Full and clear colours come from the first visualizer's material, and every piece starts
    /// clear because the collected flags were just reset.
    /// </summary>
    void Start () {
        if (itemCamera) itemCamera.enabled = false;
        if (itemParticles == null) {
            itemParticles = transform.Find("Item Particle System").GetComponent<ParticleSystem>();
        }

        numberOfItemParts = itemParts.Length;
        itemPartMaterials = new Material[numberOfItemParts];
        collectedItemParts = new bool[numberOfItemParts];

        for (int i = 0; i < numberOfItemParts; i++) {
            itemPartMaterials[i] = visualizerItemParts[i].GetComponent<Renderer>().material;
            collectedItemParts[i] = false;
            if (i == 0) {
                fullMainColor = itemPartMaterials[i].color;
                clearMainColor = new Color(fullMainColor.r, fullMainColor.g, fullMainColor.b, 0f);
            }

            if (!collectedItemParts[i]) {
                itemPartMaterials[i].color = clearMainColor;
            } else {
                itemPartMaterials[i].color = fullMainColor;
            }
        }

        numberOfExtraItems = extraItems.Length;
        extraItemMaterials = new Material[numberOfExtraItems];
        collectedExtraItems = new bool[numberOfExtraItems];

        for (int i = 0; i < numberOfExtraItems; i++) {
            extraItemMaterials[i] = visualizerExtraItems[i].GetComponent<Renderer>().material;
            collectedExtraItems[i] = false;
            if (i == 0) {
                fullExtraColor = extraItemMaterials[i].color;
                clearExtraColor = new Color(fullExtraColor.r, fullExtraColor.g, fullExtraColor.b, 0f);
            }

            if (!collectedExtraItems[i]) {
                extraItemMaterials[i].color = clearExtraColor;
            } else {
                extraItemMaterials[i].color = fullExtraColor;
            }
        }

        // Falls back to an object found by name, which must exist in the scene.
        if (renderTexture == null) renderTexture = GameObject.Find("Item Camera Render Texture").GetComponent<RawImage>();

        renderTexture.color = clearColor;

        if (itemForCutscene) {
            itemsToActivateForCutscene = new Transform[itemForCutscene.childCount];
            for (int i = 0; i < itemForCutscene.childCount; i++) {
                itemsToActivateForCutscene[i] = itemForCutscene.transform.GetChild(i);
                itemsToActivateForCutscene[i].gameObject.SetActive(false);

            }
        }
        
        // Without transparent items, uncollected visualizers are hidden entirely instead of drawn
        // clear.
        if (!showTransparentItems) {
            for (int i = 0; i < numberOfItemParts; i++) {
                itemPartMaterials[i].SetFloat("_Mode", 0);
                visualizerItemParts[i].SetActive(false);
            }
            for (int i = 0; i < numberOfExtraItems; i++) {
                extraItemMaterials[i].SetFloat("_Mode", 0);
                visualizerExtraItems[i].SetActive(false);
            }
        }
	}
	
	void Update () {
        // A fade-in takes priority and cancels any fade-out in the same frame.
        if (fadingIn) {
            FadeIn();
            fadingOut = false;
        }
        else if (fadingOut) {
            FadeOut();
        }


        
        if (triggerItemPartVisualizer) {
            // Setting showItems during a timed display ends the timer so the held display takes
            // over.
            if (showItems) triggerItemPartVisualizer = false;
            timeLeft = endTime - Time.time;

            if (timeLeft < fadeOutTimer) {
                fadingOut = true;
            }
            if (timeLeft < 0) {
                timeLeft = 0;
                itemCamera.enabled = false;
                triggerItemPartVisualizer = false;
            }
        } else {
            // Held display keeps the camera on and re-enters fade-in each frame; releasing through
            // EndShowItems leaves the image up for itemButtonTimer, then fades it out.
            if (showItems) {
                itemCamera.enabled = true;
                fadingIn = true;
            } else {
                itemCamera.enabled = false;
            }
            if (endShowItems) {
                endShowItems = false;
                TriggerItemVisualizer(itemButtonTimer);
            }
        }

        // Checked every frame, so the target is re-enabled each frame, while the flag lets the
        // cutscene play only once.
        if (collectedAllItemParts) {
            if (activateTargetObject) {
                activateTargetObject.SetActive(true);
            }
            if (activateCutscene && !itemCutsceneHasPlayed)
            {
                activateCutscene.Play();
                itemCutsceneHasPlayed = true;
            }
        }

        textureColor = renderTexture.color;
    }

    /// <summary>
    /// itemNumber is 1-based: 1 maps to index 0, and 0 or a number above the count throws.
    /// Collecting the same part again only repeats the display.
    /// </summary>
    public void ItemPartCollected(int itemNumber) {
        TriggerItemVisualizer(itemCameraTimer);
        collectedItemParts[itemNumber-1] = true;
        itemPartMaterials[itemNumber - 1].SetFloat("_Mode", 0);
        itemPartMaterials[itemNumber - 1].color = fullMainColor;
        visualizerItemParts[itemNumber - 1].SetActive(true);
        collectedAllItemParts = CheckIfAllItemPartsAreCollected();
    }

    public void ExtraItemCollected(int itemNumber) {
        TriggerItemVisualizer(itemCameraTimer);
        collectedExtraItems[itemNumber - 1] = true;
        extraItemMaterials[itemNumber - 1].SetFloat("_Mode", 0);
        extraItemMaterials[itemNumber - 1].color = fullExtraColor;
        visualizerExtraItems[itemNumber - 1].SetActive(true);
        collectedAllExtraItems = CheckIfAllExtraItemsAreCollected();

        // Needs itemForCutscene to have at least itemNumber children.
        if (itemForCutscene) {
            itemsToActivateForCutscene[itemNumber - 1].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns true when there are no parts, but the flag changes only inside ItemPartCollected.
    /// </summary>
    private bool CheckIfAllItemPartsAreCollected() {
        for (int i = 0; i < numberOfItemParts; i++) {
            if (!collectedItemParts[i]) {
                return false;
            }
        }
        return true;
    }

    private bool CheckIfAllExtraItemsAreCollected()
    {
        for (int i = 0; i < numberOfExtraItems; i++)
        {
            if (!collectedExtraItems[i])
            {
                return false;
            }
        }
        return true;
    }

    

}
