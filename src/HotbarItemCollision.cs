/*
 * A pickup that hands its item id to whatever touches it. A player gets the item in both inventory
 * and hotbar, and an enemy with an EnemyInventory gets it there. The pickup is then deactivated
 * rather than destroyed.
 */
using UnityEngine;

public class HotbarItemCollision : MonoBehaviour
{
    public int item_ID;
    public InventoryManager inventoryManager;
    public HotbarManager hotbarManager;
    public EnemyInventory enemyInventory;

    // Start is called before the first frame update
    void Start()
    {

    }

    void Update()
    {

    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag.Equals("Player"))
        {
            // The player's collider is expected on a child of the character root, and both
            // managers are found below that root.
            GameObject character = collision.collider.transform.parent.gameObject;
            inventoryManager = character.GetComponentInChildren<InventoryManager>();
            hotbarManager = character.GetComponentInChildren<HotbarManager>();

            // A player whose hotbar already holds an item cannot pick this up, and the pickup
            // stays in place.
            if (hotbarManager.hasItem == false)
            {
                inventoryManager.pickUpItem(item_ID);
                hotbarManager.pickUpItem(item_ID);
                this.gameObject.SetActive(false);
            }
        }
        else if (collision.collider.tag.Equals("Enemy"))
        {
            // An enemy without an EnemyInventory leaves the pickup in place.
            enemyInventory = collision.collider.GetComponent<EnemyInventory>();
            if (enemyInventory != null)
            {
                enemyInventory.pickUpItem(item_ID);
                this.gameObject.SetActive(false);
            }
        }
    }

}
