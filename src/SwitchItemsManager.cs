using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks which item parts are collected in normal or plus mode and, in Center mode, spreads the
/// collected items out around the player and pulls them back in.
/// </summary>
public class SwitchItemsManager : MonoBehaviour {
    public ParticleSystem itemParticles;
    public float endTime;
    public float timeLeft;
    public bool showItems;
    public bool endShowItems;
    public bool fadingIn;
    public bool fadingOut;

    [Header("ITEMS:")]
    public bool reparentItemsIntoSwitches;
	public Transform itemPartsParent = null;
    public Transform itemPartsPlusParent = null;

    // Plus and non plus stuff
    public GameObject[] itemParts = null;
    public GameObject[] itemPartsPlus = null;
    bool[] collectedItemParts;
	
    public List<GameObject> collectedItemPartsGO;
    Material[] itemPartMaterials;

    int numberOfItemParts;
	float ti;

	[Header("")]
	public bool showTransparentItems;

	[Header("VISUALIZATION PARAMS.:")]
	public float itemButtonTimer = 1f;
	public float fadeSpeed = 10f;

	[Header("New Item System")]
	public Transform itemPositionsGO;
	[HideInInspector] public bool triggerItemVisualization;
    public enum AnimationType {Center, Follow }
    [Tooltip("Center of player / surrounding player")] public AnimationType animationType;
    public bool getItems;
    Coroutine spreadItems;
    public bool itemsAreDisplayed;
    public bool userAskedForDisplay;
    public bool lerping;
    public bool cancelCollectIn;

    public float fadeOutTimer = 0.4f;
    public AnimationCurve collectItemScaleCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    public float followScale = 0.2f;
    Vector3[] itemsOriginalPositions;
    Transform[] itemsPositions;
    bool initialized;

    [Header("Debug")]
    public int numberOfItemsToGet = 1;

    private void Awake() {
        if (itemParticles == null)
            itemParticles = transform.Find("Item Particle System").GetComponent<ParticleSystem>();

        if (itemPartsParent == null)
            itemPartsParent = transform.Find("Items");

        if (itemPartsPlusParent == null)
            itemPartsPlusParent = transform.Find("Items Plus");
    }
    
    void Start() {
        Initialize();

		if (itemPositionsGO == null)
			itemPositionsGO = man.player.transform.Find("Item Positions").transform;

		//Find all items (child of item positions gameobject)
		itemsOriginalPositions = new Vector3[itemPositionsGO.childCount];
		itemsPositions = new Transform[itemPositionsGO.childCount];
		for (int i = 0; i < itemPositionsGO.childCount; i++) {
			itemsPositions[i] = itemPositionsGO.GetChild(i);
			itemsOriginalPositions[i] = itemsPositions[i].localPosition;

			// In Center mode the slots start collapsed at the origin and SpreadItemsOut moves them
			// outward; in Follow mode they stay where they are.
			if (animationType.Equals(AnimationType.Center)) {
				itemsPositions[i].localPosition = Vector3.zero;
			} else {
				itemsPositions[i].localPosition = itemsOriginalPositions[i];
			}
		}
	}

    void Update() {
        //DEBUG
        //Get all Items
        if (getItems) {
            GetItems(numberOfItemsToGet);
            getItems = false;
        }

        //Trigger animation and HUD
        if (animationType.Equals(AnimationType.Center)) {
            if (triggerItemVisualization || man.inputManager.GetItemButtonDown()) {
                triggerItemVisualization = false;
                // Pressing the button again during a display restarts it, and any spread or
                // collect coroutine running at that moment is stopped halfway.
                StopAllCoroutines();
                userAskedForDisplay = false;
                StartCoroutine(TriggerVisualization(2f));
            }
        }
    }

    //Initialize the array with number of items
    private void Initialize() {
        // Runs only once, so a later change of playingGamePlus does not resize collectedItemParts.
        if (!initialized) {
            //Are we in normal or plus mode?
            if (man.gameDataManager.playingGamePlus) {
                // When plus mode has no plus items, numberOfItemParts keeps its previous value,
                // which is 0 on first use, and the flag array is empty.
                if (itemPartsPlus != null && itemPartsPlus.Length > 0) {
                    numberOfItemParts = itemPartsPlus.Length;
                }
            } else {
                numberOfItemParts = itemParts.Length;
            }

            //Create aray of item flags
            collectedItemParts = new bool[numberOfItemParts];

            //Inserts false's in all positions
            for (int i = 0; i < numberOfItemParts; i++) {
                collectedItemParts[i] = false;
            }

            //Array of collected game objects (empty for now)
            collectedItemPartsGO = new List<GameObject>();

            initialized = true;
        }
    }

    //Resets the manager and unticks the items
    void ResetManager() {
        //Create aray of item flags
        collectedItemParts = new bool[numberOfItemParts];

        //Inserts false's in all positions
        for (int i = 0; i < numberOfItemParts; i++) {
            collectedItemParts[i] = false;
        }

        //Clear the array of all collected game objects
        collectedItemPartsGO.Clear();
    }

    //Is it visible?
    public void ShowItems(bool b) {
        showItems = b;
    }
    //Create the end effect and effect
    public void EndShowItems() {
        endShowItems = true;
    }

    //Collects a specific item
    public void ItemPartCollected(int itemNumber, bool taking = false) {
        //Just in case we did not initialize this...
        if (collectedItemParts == null) {
            Initialize();
        }

        //Plus or not?
        if (man.gameDataManager.playingGamePlus) {
            ProcessCollection(itemPartsPlus, itemNumber, taking);
        } else {
            ProcessCollection(itemParts, itemNumber, taking);
        }       
    }

    //Mark it as collected, insert into list of collected items and deactivate
    void ProcessCollection(GameObject[] items, int itemNumber, bool taking) {
        // Collecting an item that is already collected changes nothing, so it is never added to
        // the list twice.
        if (!items[itemNumber - 1].GetComponent<SwitchItemPart>().GetCollected()) {
            items[itemNumber - 1].GetComponent<SwitchItemPart>().SetCollected(true);
            collectedItemParts[itemNumber - 1] = true;

            collectedItemPartsGO.Add(items[itemNumber - 1]);

            // In Center mode the item is first hidden at scale 0 so SpreadItemsOut can grow it
            // from 0; any taking call skips this step.
            if (animationType.Equals(AnimationType.Center) && !taking) {
                items[itemNumber - 1].transform.localScale = Vector3.zero;
            }

            //Disable collider (in case it is back in the level)
            if (items[itemNumber - 1].GetComponent<SphereCollider>() && items[itemNumber - 1].GetComponent<SphereCollider>().isTrigger) {
                items[itemNumber - 1].GetComponent<SphereCollider>().enabled = false;
            } else if (items[itemNumber - 1].GetComponent<MeshCollider>() && items[itemNumber - 1].GetComponent<MeshCollider>().isTrigger) {
                items[itemNumber - 1].GetComponent<MeshCollider>().enabled = false;
            } else if (items[itemNumber - 1].GetComponent<SphereCollider>() && items[itemNumber - 1].GetComponent<SphereCollider>().isTrigger) {
                items[itemNumber - 1].GetComponent<SphereCollider>().enabled = false;
            }

            //Rescale right away
            Transform originalParent = items[itemNumber - 1].transform.parent;
            items[itemNumber - 1].transform.SetParent(null);
            items[itemNumber - 1].transform.localScale = new Vector3(followScale, followScale, followScale);
            items[itemNumber - 1].transform.SetParent(originalParent);
        }
    }

    //Clears the array of collected items
    public void ResetCollectedItemParts() {
        ResetManager();
    }

    //Uncheck item as collected
    public void ItemPartUncollected(int itemNumber) {
        //Just in case we did not initialize this...
        if (collectedItemParts == null) {
            Initialize();
        }
        // The flag is cleared before the item is handled, so it is false even if the item was
        // never collected.
        collectedItemParts[itemNumber - 1] = false;

        //Plus or not?
        if (man.gameDataManager.playingGamePlus) {
            ProcessUncollect(itemPartsPlus, itemNumber);
        } else {
            ProcessUncollect(itemParts, itemNumber);
        }


        //Resets the position
        for (int i = 0; i < collectedItemPartsGO.Count; i++) {
            collectedItemPartsGO[i].GetComponent<SwitchItemPart>().ResetCollectedPosition(i);
        }

    }

	//Uncollect action
	void ProcessUncollect(GameObject[] items, int itemNumber) {
		items[itemNumber - 1].SetActive(true);

		//Turn Spin off 
		if (items[itemNumber - 1].GetComponent<ItemFloatSpin>()) {
			items[itemNumber - 1].GetComponent<ItemFloatSpin>().enabled = false;
			items[itemNumber - 1].transform.rotation = Quaternion.identity;
		}

		//Remove it from the list
		collectedItemPartsGO.Remove(items[itemNumber - 1]);

		//Unmark it as collected
		items[itemNumber-1].GetComponent<SwitchItemPart>().SetCollected(false);
	}

	//Returns the number of collected items
	public int CheckNumberOfCollectedItemParts() {
        return collectedItemPartsGO.Count;
    }

    //Debug
    public void GetItems(int quantity) {
        //For the item system debug
        int counter = 0;
        // Collects the first quantity uncollected items in array order; a quantity of 0 or less
        // still collects one.
        for (int i = 0; i < collectedItemParts.Length; i++) {
            if (collectedItemParts[i] == false) {
                ItemPartCollected(i + 1);
                GameObject[] items = man.gameDataManager.playingGamePlus ? itemPartsPlus : itemParts;
                GameObject collectedItem = items[i];
                // Assumes every item has a SphereCollider; without one this line throws.
                collectedItem.GetComponent<SphereCollider>().enabled = false;

                for(int j = 0; j < collectedItem.transform.childCount; j++) {
                    collectedItem.transform.GetChild(j).gameObject.SetActive(false);
                }

                counter += 1;
                if (counter >= quantity)
                    break;
            }
        }
    }

    /// <summary>
    /// Runs only in Center mode with at least one collected item; otherwise it waits one frame and
    /// clears spreadItems.
    /// </summary>
    IEnumerator SpreadItemsOut() {
        if (collectedItemPartsGO.Count > 0 && animationType.Equals(AnimationType.Center)) {
            itemsAreDisplayed = true;
            GameObject[] parts = man.gameDataManager.playingGamePlus ? itemPartsPlus : itemParts;

            float t = 0f;
            Vector3 startingScale = Vector3.zero;
            Vector3 endScale = new Vector3(followScale, followScale, followScale);

            lerping = true;

            //Moves all items away from center
            while (t <= 1f) {
                //All empty gameobjects
                for (int i = 0; i < itemsPositions.Length; i++) {
                    itemsPositions[i].localPosition = Vector3.Lerp(Vector3.zero, itemsOriginalPositions[i], t);
                }
                    
                //All collected items
                for (int i = 0; i < parts.Length; i++) {
                    if (parts[i].GetComponent<SwitchItemPart>().GetCollected()) {
                        // startingScale is read only on the first step, from the last collected
                        // item, and that scale is shared by all of them.
                        if (t == 0f) {
                            startingScale = parts[i].transform.localScale;
                        }

                        parts[i].transform.localScale = Vector3.Lerp(startingScale, endScale, t);
                    }
                }

                //For normal speed
                t += 3f * Time.deltaTime;

                yield return null;
            }

            //All empty gameobjects
            for (int i = 0; i < itemsPositions.Length; i++) {
                itemsPositions[i].localPosition = itemsOriginalPositions[i];
            }

            //All collected items
            for (int i = 0; i < parts.Length; i++) {
                if (parts[i].GetComponent<SwitchItemPart>().GetCollected()) {
                    parts[i].transform.localScale = endScale;
                }
            }

            lerping = false;
            spreadItems = null;
        } else {
            yield return null;
            spreadItems = null;
        }
    }

    IEnumerator CollectItemsIn() {
        if (animationType.Equals(AnimationType.Center)) {
            GameObject[] parts = man.gameDataManager.playingGamePlus ? itemPartsPlus : itemParts;
            float t = 0f;
            Vector3 startingScale = new Vector3(followScale, followScale, followScale);
            Vector3 endScale = Vector3.zero;

            lerping = true;

            //Moves all items towards center
            t = 0f;
            while (t <= 1f) {
                //All empty gameobjects
                for (int i = 0; i < itemsPositions.Length; i++) {
                    itemsPositions[i].localPosition = Vector3.Lerp(itemsOriginalPositions[i], Vector3.zero, t);
                }

                //All collected items
                for (int i = 0; i < parts.Length; i++) {
                    if (parts[i].GetComponent<SwitchItemPart>().GetCollected()) {
                        // The scale at the first step is used as the start, so a collect that
                        // interrupts a spread shrinks from the current size.
                        if (t == 0f) {
                            startingScale = parts[i].transform.localScale;
                        }

                        parts[i].transform.localScale = Vector3.Lerp(startingScale, endScale, t);
                    }
                }

                //For normal speed
                t += 3f * Time.deltaTime;

                yield return null;
            }

            //All empty gameobjects
            for (int i = 0; i < itemsPositions.Length; i++) {
                itemsPositions[i].localPosition = Vector3.zero;
            }

            //All collected items
            for (int i = 0; i < parts.Length; i++) {
                if (parts[i].GetComponent<SwitchItemPart>().GetCollected()) {
                    parts[i].transform.localScale = endScale;
                }
            }

            spreadItems = null;
            lerping = false;
            itemsAreDisplayed = false;
        }
    }

    //Reveal the items, wait a certain time, cab cancelled by pressing showItems button again
    IEnumerator TriggerVisualization(float waitTime) {
        userAskedForDisplay = true;
        spreadItems = StartCoroutine(SpreadItemsOut());
        // Waits until SpreadItemsOut clears spreadItems.
        while (spreadItems != null)
            yield return null;

        yield return new WaitForSeconds(waitTime);

        // cancelCollectIn leaves the items spread out after the wait.
        if (!cancelCollectIn && animationType.Equals (AnimationType.Center)) {
            spreadItems = StartCoroutine(CollectItemsIn());
        }
        userAskedForDisplay = false;
    }

    public int GetItemPositionIndex() {
        // The next free slot index is the current number of collected items, e.g. 3 items fill
        // slots 0 to 2 and the next one goes into slot 3.
        return (collectedItemPartsGO.Count);
    }

    public void Reset(int index) {
        itemParts[index].GetComponent<SwitchItemPart>().ResetPosition();
    }

    //Function accessed externally (whle not already performing the animation). These are used by the SwitchItem to 'spread out' or 'collect' items to/from the player
    public void SpreadItemsOutFunction() {
        // Ignored while a spread or collect is running or the items are already out.
        if (spreadItems == null && !itemsAreDisplayed) {
            spreadItems = StartCoroutine(SpreadItemsOut());
        }
    }
    //Force the spreadOut to stop and performa a collect immediately
    public void CollectItemsInFunction() {
        if (animationType.Equals(AnimationType.Center) && !cancelCollectIn) {
            if (spreadItems != null) {
                StopCoroutine(spreadItems);
                spreadItems = null;
            }
            spreadItems = StartCoroutine(CollectItemsIn());
        }
    }

    //Return the current position
    public Vector3 GetItemPosition(int index) {
        return itemsPositions[index].position;
    }
    public Quaternion GetItemRotation(int index) {
        return itemsPositions[index].rotation;
    }





	//---Function with others
	//Turn trigger ON/OFF
	public void SetTriggerItemPartVisualizer(bool visualize) {
		showItems = visualize;
        if (!visualize)
            endShowItems = true;
    }

	public void PrepareItems() {
        // The loop goes by itemPartsPlus.Length, so itemParts must have at least as many entries
        // as itemPartsPlus.
        if (man.levelsManager.IsInGameLevel() >= 0) {
            bool ifPlus = man.gameDataManager.playingGamePlus;

            if (itemPartsPlusParent != null && itemPartsParent != null) {
                itemPartsPlusParent.gameObject.SetActive(ifPlus);
                itemPartsParent.gameObject.SetActive(!ifPlus);

                // child item stuff changes between Plus and not Plus
                for (int i = 0; i < itemPartsPlus.Length; i++) {
                    itemPartsPlus[i].gameObject.SetActive(ifPlus);
                    itemParts[i].SetActive(!ifPlus);
                }
            }
        }
	}
}
