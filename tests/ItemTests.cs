/*
 * Drives one offline Warrior's item interface and item effects through input callbacks, collision
 * messages and simulated time, then reads the results back from slot children, stats and
 * components. The constructor builds an item database, spawns the player and keeps handles to its
 * body collider, inventory, hotbar and stats; the base constructor resets the engine first, so
 * each test starts from an empty inventory. Touch is the only way a world item reaches the player
 * here. Shown is the only way a filled slot is read, so slot assertions compare strings of the
 * form "name xCount".
 */
using System.Linq;
using Example;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ItemTests : EngineTest
    {
        private readonly GameObject player;
        private readonly Collider body;
        private readonly InventoryManager inventory;
        private readonly HotbarManager hotbar;
        private readonly CharacterStatsMonoBehaviour stats;

        /// <summary>
        /// The database object is built before the player spawns, and one frame passes so the
        /// player's components have started before they are looked up below.
        /// </summary>
        public ItemTests()
        {
            PhotonNetwork.OfflineMode = true;
            Host.Build(() => Builders.Obj("ItemDatabase").Add<ItemDatabase>());
            player = Builders.SpawnPlayer("Warrior", Vector3.zero);
            Host.Frame();
            body = player.transform.Find("Warrior").GetComponent<Collider>();
            inventory = player.GetComponentInChildren<InventoryManager>();
            hotbar = player.GetComponentInChildren<HotbarManager>();
            stats = player.GetComponentInChildren<CharacterStatsMonoBehaviour>();
        }

        /// <summary>
        /// Loads the named prefab from Resources and lets it run one frame before the collision
        /// message, so it is set up when the Warrior's body collider touches it. Returns the item
        /// so callers can check whether pickup deactivated it.
        /// </summary>
        private GameObject Touch(string itemName)
        {
            var item = (GameObject)Object.Instantiate(Resources.Load(itemName));
            Host.Frame();
            item.SendMessage("OnCollisionEnter", new Collision(body));
            return item;
        }

        /// <summary>
        /// A filled slot holds its item as child 0, whose Image sprite names the item and whose
        /// TextMeshPro text holds the count, so a banana stack of two reads "banana x2". Empty
        /// slots are therefore checked through hasItem or childCount instead.
        /// </summary>
        private static string Shown(Component slot)
        {
            var data = slot.transform.GetChild(0);
            return data.GetComponent<Image>().sprite.name + " x" + data.GetComponentInChildren<TextMeshProUGUI>().text;
        }

        [Fact]
        public void InventoryTogglesStacksPickupsAndClearsASlotUsedUp()
        {
            // Each performed call flips the canvas group between shown and blocking (alpha 1,
            // raycasts on) and hidden (alpha 0, raycasts off); the Started phase below must not
            // count as a second press.
            inventory.onDisplayInventory(In(1f));
            Assert.Equal((1f, true), (inventory.canvasGroup.alpha, inventory.canvasGroup.blocksRaycasts));
            inventory.onDisplayInventory(In(1f));
            Assert.Equal((0f, false), (inventory.canvasGroup.alpha, inventory.canvasGroup.blocksRaycasts));
            // A key held down reports started, then performed: one toggle.
            inventory.onDisplayInventory(new InputAction.CallbackContext(1f, InputActionPhase.Started));
            inventory.onDisplayInventory(In(1f));
            Assert.Equal(1f, inventory.canvasGroup.alpha);
            inventory.onDisplayInventory(In(1f));

            // Ids 0 and 3 fill the first two slots, and the second 0 joins the banana stack
            // instead of taking a slot; id 42 leaves slot 2 empty, as the asserts below show.
            inventory.pickUpItem(0);
            inventory.pickUpItem(3);
            inventory.pickUpItem(0);
            inventory.pickUpItem(42);
            Assert.Equal(12, inventory.slots.Count);
            Assert.Equal("banana x2", Shown(inventory.slots[0]));
            Assert.Equal("meat_6 x1", Shown(inventory.slots[1]));
            Assert.False(inventory.slots[2].hasItem);

            // Using id 42 changes nothing; the banana count goes from 2 to 1, and using the last
            // banana empties slot 0.
            inventory.useItem(0);
            inventory.useItem(42);
            Assert.Equal("banana x1", Shown(inventory.slots[0]));
            inventory.useItem(0);
            // The frame lets the emptied slot's item child be removed before childCount is read;
            // the inventory list then holds only the meat, id 3.
            Host.Frame();
            Assert.False(inventory.slots[0].hasItem);
            Assert.Equal(0, inventory.slots[0].transform.childCount);
            Assert.Equal(new[] { 3 }, inventory.inven.Select(i => i.item_Id));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void PointingAtAnItemShowsItsTooltipNearTheMouseAndLeavingHidesIt()
        {
            // The drink is picked up into slot 0 so that slot's data object can be pointed at; the
            // pointer calls get no event data.
            inventory.pickUpItem(2);
            var tips = inventory.toolTips;
            // The tooltip lands at the mouse offset by (-15, +10): a mouse at (300, 200) gives a
            // local position of (285, 210).
            Mouse.current.SetPosition(new Vector2(300, 200));
            inventory.slots[0].data.OnPointerEnter(null);
            Assert.Equal("EnergyDrink", tips.GetComponent<TextMeshProUGUI>().text);
            Assert.Equal(new Vector3(285, 210, 0), tips.transform.localPosition);
            Assert.Equal((1f, true), (tips.toolTipsCanvasGroup.alpha, tips.toolTipsCanvasGroup.blocksRaycasts));

            inventory.slots[0].data.OnPointerExit(null);
            Assert.Equal((0f, false), (tips.toolTipsCanvasGroup.alpha, tips.toolTipsCanvasGroup.blocksRaycasts));
        }

        [Fact]
        public void BananaFromTheHotbarDoublesDamageForFiveSecondsWithParticles()
        {
            // Touching hides the banana but leaves the egg active, and only the banana shows in
            // hotbar slot 0 and as id 0 in the inventory list.
            GameObject banana = Touch("Banana");
            GameObject egg = Touch("Egg");
            Assert.False(banana.activeSelf);
            Assert.True(egg.activeSelf);
            Assert.Equal("banana x1", Shown(hotbar.slots[0]));
            Assert.Equal(new[] { 0 }, inventory.inven.Select(i => i.item_Id));

            // Using hotbar slot one empties both that slot and the inventory list.
            hotbar.OnUseItemOne(In(1f));
            Assert.False(hotbar.slots[0].hasItem);
            Assert.Empty(inventory.inven);
            // An egg and a second banana used while the first banana runs keep their own time.
            egg.SendMessage("OnCollisionEnter", new Collision(body));
            hotbar.OnUseItemOne(In(1f));
            Host.Run(1.4f);
            Assert.Equal(20f, stats.Damage);
            Assert.True(hotbar.particles[0].activeSelf);
            Host.Run(0.2f);
            Assert.False(hotbar.particles[0].activeSelf);
            Touch("Banana");
            hotbar.OnUseItemOne(In(1f));
            Host.Run(3.3f);
            Assert.Equal(20f, stats.Damage);
            Assert.True(player.GetComponent<DamageSystem>().isInvul);
            Host.Run(0.2f);
            Assert.Equal(10f, stats.Damage);
            Assert.False(player.GetComponent<DamageSystem>().isInvul);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void EggMakesThePlayerInvulnerableForFiveSecondsAndTheDrinkHeals()
        {
            // Egg used at t = 0: at 4.9 s a 30 point hit leaves health at 100, and at 5.1 s
            // invulnerability is off. The next hit takes health to 70, using the now empty slot
            // one leaves it there, and the drink then heals 25 to reach 95 and shows particle 2.
            var damage = player.GetComponent<DamageSystem>();
            var health = player.GetComponent<PlayerHealthSystem>();
            Touch("Egg");
            hotbar.OnUseItemOne(In(1f));
            Host.Run(4.9f);
            damage.AddDammage(new DamageCombatMessage { Damage = 30 });
            Assert.Equal(100f, health.currentHealth);
            Host.Run(0.2f);
            Assert.False(damage.isInvul);

            damage.AddDammage(new DamageCombatMessage { Damage = 30 });
            hotbar.OnUseItemOne(In(1f));
            Assert.Equal(70f, health.currentHealth);
            Touch("EnergyDrink");
            hotbar.OnUseItemOne(In(1f));
            Assert.Equal(95f, health.currentHealth);
            Assert.True(hotbar.particles[2].activeSelf);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void PassiveItemsGoToTheInventoryAndPassiveSlotsAndRaiseStats()
        {
            var passive = player.GetComponentInChildren<PassiveManager>();
            // The two meats stack to meat_6 x2, and the three kinds fill the passive slots and the
            // first three inventory slots in touch order. Stats end at 110 health, 6.25 speed and
            // 13 damage, and maxHealth follows Hp.
            GameObject meat = Touch("Meat");
            Touch("Mushroom");
            Touch("Onion");
            Touch("Meat");
            Host.Frame();
            Assert.False(meat.activeSelf);
            Assert.Equal(new[] { "meat_6 x2", "mushroom x1", "Onion x1" }, passive.slots.Select(Shown));
            Assert.Equal(new[] { "meat_6 x2", "mushroom x1", "Onion x1" }, inventory.slots.Take(3).Select(Shown));
            Assert.Equal((110f, 6.25f, 13f), (stats.Hp, stats.MovementSpeed, stats.Damage));
            Assert.Equal(110f, player.GetComponent<PlayerHealthSystem>().maxHealth);
            // A passive stack counted down to zero leaves its slot empty.
            passive.slots[1].data.ItemCount = 0;
            Host.Frame();
            Assert.Equal(0, passive.slots[1].transform.childCount);
            // The player moves at the raised speed from the next physics step on.
            player.GetComponent<AbilityManager>().OnMove(In(new Vector2(0, 1)));
            Host.Frame(Time.fixedDeltaTime);
            Host.Frame(Time.fixedDeltaTime);
            Assert.Equal(6.25f, player.GetComponent<Rigidbody>().velocity.z, 3);
            Assert.Empty(Host.Errors);
        }
    }
}
