/*
 * A pickup: when a collider tagged Player touches it, it hands its item id to both the inventory
 * and the passive bar found under that collider's parent, then deactivates itself.
 */
using UnityEngine;

public class PassiveItemCollision : MonoBehaviour
{

    public InventoryManager inventoryManager;
    public PassiveManager passiveManager;
    public int item_ID; 

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {

        if (collision.collider.tag.Equals("Player"))
        {

            // The tagged collider is a child of the player object, so both managers are looked up
            // from its parent.
            GameObject other = collision.collider.transform.parent.gameObject;

            inventoryManager = other.GetComponentInChildren<InventoryManager>();
            passiveManager = other.GetComponentInChildren<PassiveManager>();

            inventoryManager.pickUpItem(item_ID);
            passiveManager.pickUpItem(item_ID);

            // Once it is inactive, the pickup can't collide again.
            gameObject.SetActive(false);
        }
    }

    
}
