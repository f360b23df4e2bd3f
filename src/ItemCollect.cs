/*
 * When the object named Player enters the trigger, plays the item sound. If hasWireframe is set,
 * it hides the object named after this one plus a fixed suffix. Then it deactivates itself.
 */
using UnityEngine;

public class ItemCollect : MonoBehaviour
{
    public AudioSource itemSound;
    public bool hasWireframe;
    
    void Awake()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider c)
    {      
        if (c.gameObject.name == "Player")
        {
            itemSound.PlayOneShot(itemSound.clip);          
            if (hasWireframe)
            {                
                GameObject.Find(gameObject.name + " Wireframe Vectrosity Line").SetActive(false); 
            }
            gameObject.SetActive(false);
        }
    }
}
