using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cross-fades a panel's Image and one chosen child while the player is inside the trigger.
/// </summary>
public class FadeInPanelOnCanvas : MonoBehaviour
{
    public Transform targetPanel;

    /// <summary>
    /// A 1-based index: 1 picks the first child, so 0 or more than the child count throws on
    /// GetChild.
    /// </summary>
    public int childToShow; //number between 1 and n.º of childrens


    void Start()
    {
        //Sets the image alpha to default.
        targetPanel.GetComponent<Image>().GetComponent<CanvasRenderer>().SetAlpha(0.0f);
        // Sets the same child on every pass, so other children keep their alpha. With no children
        // the chosen child is never hidden.
        for (int i = 0; i < targetPanel.childCount; i++)
        {
            targetPanel.GetChild(childToShow - 1).GetComponent<CanvasRenderer>().SetAlpha(0.0f);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            //Sets the image alpha to 1.
            targetPanel.GetComponent<Image>().CrossFadeAlpha(1.0f, 1.0f, false);
            // A child with a Text is faded as text. Otherwise it is faded as an Image if it has
            // one.
            if(targetPanel.GetChild(childToShow - 1).GetComponent<Text>())
            { 
                //Sets the text alpha to 1.
                targetPanel.GetChild(childToShow - 1).GetComponent<Text>().CrossFadeAlpha(1.0f, 0.5f, false);
            }
            else if (targetPanel.GetChild(childToShow - 1).GetComponent<Image>())
            { 
                //Sets the image alpha to 1.
                targetPanel.GetChild(childToShow - 1).GetComponent<Image>().CrossFadeAlpha(1.0f, 0.5f, false);
            }
                
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            //Sets the panel alpha to 0.
            targetPanel.GetComponent<Image>().CrossFadeAlpha(0.0f, 1.0f, false);
            if (targetPanel.GetChild(childToShow - 1).GetComponent<Text>())
            {
                //Sets the text alpha to 0.
                targetPanel.GetChild(childToShow - 1).GetComponent<Text>().CrossFadeAlpha(0.0f, 0.5f, false);
            }
            else if (targetPanel.GetChild(childToShow - 1).GetComponent<Image>())
            {
                //Sets the image alpha to 0.
                targetPanel.GetChild(childToShow - 1).GetComponent<Image>().CrossFadeAlpha(0.0f, 0.5f, false);
            }
        }
    }
}
