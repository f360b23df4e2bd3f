using UnityEngine;
using UnityEngine.UI;
using Rewired;
using Slate;

/// <summary>
/// This controls wether we can skip a cutscene.
/// <para> -SImple press: press a button and the  section skips
/// </para>
/// -Long press: holding a button will skip the cutscene 
/// </summary>
public class SkipCutscene : MonoBehaviour
{
    /// <summary>
    /// simplePress skips one section when the button is pressed; longPress fills skipCircle and, once
    /// the button has been held buttonPressTime seconds, skips section after section while it stays held.
    /// </summary>
    public enum SkipType { simplePress, longPress }
    public SkipType skipType;
    Cutscene cutscene;
    //evaluates if skipper is hold down long enough to skip the cutscene
    bool skip;
    //counts for how long the player is holding the skip button down
    public float timer = 0;

    //click once or hold a second to skip the cutscene
    public float buttonPressTime = 1;
    //panel that gets showed when we can skip the cutscene
    public GameObject skipPanel;
    Image skipCircle;
    Text skipText;

    // You need to keep track of which player is controlling the character
    int playerId = 0; // The Rewired player id of this character

    private Player rewiredInput;

    /// <summary>
    /// Fill is the held fraction, e.g. 0.5 s held with buttonPressTime 1 gives fillAmount 0.5;
    /// clamped to 1 once reached.
    /// </summary>
    void IncreaseButtonPressTimer()
    {
        timer += Time.deltaTime;
        if (skipCircle && skipText)
        {
            skipCircle.fillAmount = timer / buttonPressTime;
            skipText.color = Color.white;
        }
        if (timer >= buttonPressTime)
        {
            if (skipCircle) skipCircle.fillAmount = 1;
            skip = true;
        }
    }
    void ResetButtonPressTimer()
    {
        timer = 0;
        if (skipCircle && skipText)
        {
            skipCircle.fillAmount = 0;
            // Alpha 0 hides the prompt text without disabling it.
            skipText.color = new Color(1, 1, 1, 0);
        }
        skip = false;
    }

    void Awake()
    {
        cutscene = GetComponent<Cutscene>();
    }

    private void Start()
    {
        rewiredInput = ReInput.players.GetPlayer(playerId);

        if (!skipPanel)
        {
            // Falls back to a scene object named exactly "Skip Panel"; without one, skipCircle and
            // skipText stay null.
            skipPanel = GameObject.Find("Skip Panel");
        }

        if (skipPanel)
        {
            skipCircle = skipPanel.GetComponent<Image>();
            // The label must be the panel's first child.
            skipText = skipPanel.transform.GetChild(0).GetComponent<Text>();
            skipCircle.fillAmount = 0;
            skipText.color = new Color(1, 1, 1, 0);
        }
    }

    void Update()
    {

        switch (skipType)
        {
            case SkipType.simplePress:

                if (rewiredInput.GetButtonDown("Jump"))
                {
                    skip = true;
                }
                else if (rewiredInput.GetButtonUp("Jump"))
                {
                    skip = false;
                }

                break;
            case SkipType.longPress:

                if (rewiredInput.GetButton("Jump"))
                {
                    IncreaseButtonPressTimer();
                }
                else if (rewiredInput.GetButtonUp("Jump"))
                {
                    ResetButtonPressTimer();
                }
                break;
            default:
                break;
        }


        // skip is cleared here, so a simple press skips one section; in longPress mode
        // IncreaseButtonPressTimer sets it again each frame the button stays held past
        // buttonPressTime.
        if (skip)
        {
            skip = false;
            cutscene.SkipCurrentSection();
            if (skipCircle && skipText)
            {
                skipCircle.fillAmount = 0;
                skipText.color = new Color(1, 1, 1, 0);
                // Hides the panel's object on skip; nothing here shows it again.
                skipCircle.gameObject.SetActive(false);
            }
        }
    }
}
