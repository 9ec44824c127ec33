using System.Collections.Generic;
using Cinemachine;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Builders
    {
        /// <summary>
        /// Registered under the same name that SpawnPlayer instantiates.
        /// </summary>
        private static void RegisterPlayer() => Prefab(PlayerCharacter(), "PlayerCharacter");

        // The game's own path: PlayerManager.Awake activates the class child named for the owner.
        public static GameObject SpawnPlayer(string className, Vector3 position)
        {
            // The class must be stored for this actor before Instantiate, because the clone's
            // Awake already reads it.
            PlayerManager.classDict[PhotonNetwork.LocalPlayer.ActorNumber] = className;
            return PhotonNetwork.Instantiate("PlayerCharacter", position, Quaternion.identity);
        }

        public static GameObject PlayerCharacter()
        {
            var root = Obj("PlayerCharacter", null, "Player");
            var view = root.Add<PhotonView>();
            root.Add<PlayerManager>();
            var body = root.Add<Rigidbody>();
            root.Add<AudioListener>();
            // A layer mask with one bit set: a GroundLayer of 8 would give 256.
            root.Add<AbilityManager>().groundLayers = 1 << GroundLayer;
            var cooldowns = root.Add<CoolDownManager>();
            var death = root.Add<DeathSystem>();
            root.Add<RespawnSystem>().RespawnTime = 5;
            var health = root.Add<PlayerHealthSystem>();
            health.HealthPerTick = 5;
            health.TimeToWait = 3;
            health.HealthTick = 1;
            var healthView = root.Add<PhotonHealthView>();
            var damage = root.Add<DamageSystem>();
            var collision = root.Add<PlayerCollision>();
            var keys = root.Add<KeyManager>();
            // Only the health view is serialized through the root's PhotonView.
            view.ObservedComponents = new List<Component> { healthView };
            death.keyManager = keys;
            death.rBody = body;
            var key = Obj("Key");
            key.Add<KeyObjectCollider>();
            key.Add<KeyAnimator>();
            key.Add<SphereCollider>().isTrigger = true;
            keys.key = Prefab(key, "Key");
            keys.keyRespawningTime = 10;
            keys.playerCol = collision;

            // Stats: Hp, speed, damage, defense, four multipliers, jump force, four cooldowns.
            var warrior = ClassChild<WarriorPlayerMovement, WarriorAttackManager>(root, "Warrior", 100, 6, 10, 5, 1.5f, 2, 1, 1, 10, 1, 4, 6, 0);
            var wam = warrior.GetComponent<WarriorAttackManager>();
            // The sword gets a box and a disabled sphere; the shield gets a box only.
            wam.Sword = Weapon(warrior, "Sword", true, true);
            wam.Shield = Weapon(warrior, "Shield", true, false);

            var archer = ClassChild<ArcherPlayerMovement, ArcherAttackManager>(root, "Archer", 80, 7, 8, 2, 1.5f, 0.75f, 1, 1, 10, 1, 5, 4, 0);
            var aam = archer.GetComponent<ArcherAttackManager>();
            aam.arrow = Shot("Arrow").GetComponent<Projectile>();
            aam.damageSystem = damage;
            aam.projectileSpeed = 500;
            var bow = Obj("Bow", archer.transform);
            bow.transform.localPosition = new Vector3(0, 1.5f, 0.5f);
            // Bow and Wand each carry their own PhotonView, so PhotonNetwork.Instantiate gives
            // them ViewIDs of their own.
            bow.Add<PhotonView>();
            bow.Add<ProjectileSpawner>();

            var thief = ClassChild<ThiefPlayerMovement, TheifAttackManager>(root, "Thief", 70, 8, 6, 1, 1.5f, 2, 1, 1, 10, 0.5f, 5, 4, 0);
            thief.Add<KeySteal>();
            var tam = thief.GetComponent<TheifAttackManager>();
            tam.LeftSword = Weapon(thief, "LeftSword", true, true);
            tam.RightSword = Weapon(thief, "RightSword", true, true);

            var witch = ClassChild<WitchPlayerMovement, WitchAttackManager>(root, "Witch", 75, 6.5f, 9, 2, 2, 1.5f, 1, 1, 10, 1.5f, 6, 8, 0);
            witch.Add<PhotonView>();
            var wit = witch.GetComponent<WitchAttackManager>();
            wit.fireball = Shot("Fireball");
            wit.projectileSpeed = 500;
            wit.staff = Obj("Staff", witch.transform).Add<MeshRenderer>();
            // IceShard is tagged Weapon, like the hitboxes that Weapon makes.
            var ice = Obj("IceShard", witch.transform, "Weapon");
            wit.iceShard = ice.Add<ParticleSystem>();
            ice.Add<Harmful>();
            ice.Add<BoxCollider>().isTrigger = true;
            Obj("Body", witch.transform).Add<SkinnedMeshRenderer>();
            var wand = Obj("Wand", witch.transform);
            wand.transform.localPosition = new Vector3(0.3f, 1.5f, 0.5f);
            wand.Add<PhotonView>();
            wand.Add<ProjectileSpawner>();

            // AbilityManager finds the camera under the player; the free look places it each frame.
            // The enemies' health bars (billboard) face it as the camera tagged MainCamera.
            var cam = Obj("Camera", root.transform, "MainCamera");
            cam.transform.localPosition = new Vector3(0, 3, -6);
            // Adding Player3rdPersonCamera must also add a CinemachineFreeLook, or GetComponent
            // gives null here.
            var freeLook = Obj("FreeLook", root.transform).Add<Player3rdPersonCamera>().GetComponent<CinemachineFreeLook>();
            freeLook.Follow = root.transform;
            freeLook.Camera = cam.Add<Camera>();
            // Copies the position set above, (0, 3, -6), so this line must stay after it.
            freeLook.Offset = cam.transform.localPosition;

            // The HUD: PlayerManager finds it by name.
            var hud = Obj("Canvas", root.transform);
            var canvas = hud.Add<Canvas>();
            var hudGroup = hud.Add<CanvasGroup>();
            // Each cooldown object gets Text before CoolDownUI; Program reads the primary one's
            // text.
            CoolDownUI Cooldown(string name)
            {
                var go = Obj(name, hud.transform);
                go.Add<Text>();
                return go.Add<CoolDownUI>();
            }
            cooldowns.PrimaryAbilityCooldown = Cooldown("PrimaryCooldown");
            cooldowns.SecondaryAbilityCooldown = Cooldown("SecondaryCooldown");
            cooldowns.TertiaryAbilityCooldown = Cooldown("TertiaryCooldown");
            cooldowns.QuaternaryAbilityCooldown = Cooldown("QuaternaryCooldown");
            cooldowns.PortalCoolDown = Cooldown("PortalCooldown");
            var bar = Obj("HealthBar", hud.transform);
            health.healthBar = bar.Add<HealthBar>();
            health.healthBar.slider = bar.Add<Slider>();
            collision.countText = Obj("KeyCount", hud.transform).Add<Text>();
            collision.winText = Obj("WinText", hud.transform).Add<Text>();

            var inv = Obj("Inventory", hud.transform);
            var inventory = inv.Add<InventoryManager>();
            inventory.canvas = canvas;
            inventory.canvasGroup = inv.Add<CanvasGroup>();
            inventory.slotGenerator = inv.Add<SlotGenerator>();
            inventory.slotGenerator.prefabSlot = Slot<ItemSlot, ItemData>("ItemSlot");
            // The player gets twelve inventory slots, one hotbar slot and three passive slots.
            inventory.slotGenerator.slotCount = 12;
            var tips = Obj("ToolTips", inv.transform);
            inventory.toolTips = tips.Add<ToolTips>();
            inventory.toolTips.canvas = canvas;
            tips.Add<TextMeshProUGUI>();
            tips.Add<CanvasGroup>();

            // HotbarManager and PassiveManager read the root as transform.parent.parent.
            var hot = Obj("Hotbar", hud.transform);
            var hotbar = hot.Add<HotbarManager>();
            hotbar.hotbarGenerator = hot.Add<HotbarGenerator>();
            hotbar.hotbarGenerator.prefabSlot = Slot<HotbarSlot, ItemDataHotbar>("HotbarSlot");
            hotbar.hotbarGenerator.slotCount = 1;
            hotbar.inventory = inventory;
            hotbar.health = health;
            hotbar.particles = new List<GameObject>();
            // The effects hang under the root, not the HUD. They start inactive and keep this
            // order in the list.
            foreach (string name in new[] { "BananaParticles", "EggParticles", "DrinkParticles" })
            {
                var fx = Obj(name, root.transform, null, false);
                fx.Add<ParticleSystem>();
                hotbar.particles.Add(fx);
            }

            var pas = Obj("Passive", hud.transform);
            var passive = pas.Add<PassiveManager>();
            passive.passiveGenerator = pas.Add<PassiveGenerator>();
            passive.passiveGenerator.prefabSlot = Slot<PassiveSlot, ItemDataPassive>("PassiveSlot");
            passive.passiveGenerator.slotCount = 3;

            var pause = Obj("Pause", hud.transform);
            // The pause screen gets the whole HUD's CanvasGroup, not the one added to its own
            // object next.
            pause.Add<PauseScreen>().hud = hudGroup;
            pause.Add<CanvasGroup>();
            return root;
        }

        // An inactive class child: stats, movement, attacks, animation, sounds and the body collider.
        private static GameObject ClassChild<TMove, TAttack>(GameObject root, string name, params float[] s)
            where TMove : PlayerMovement where TAttack : MonoBehaviour
        {
            // Tagged Player and inactive until PlayerManager activates the owner's class. s needs
            // at least 13 values in the order given at the call sites; fewer throw
            // IndexOutOfRangeException, and extra ones are ignored.
            var go = Obj(name, root.transform, "Player", false);
            var stats = go.Add<CharacterStatsMonoBehaviour>();
            stats.Hp = s[0];
            stats.MovementSpeed = s[1];
            stats.Damage = s[2];
            stats.Defense = s[3];
            stats.PrimaryMultiplier = s[4];
            stats.SecondaryMultiplier = s[5];
            stats.TertiaryMultiplier = s[6];
            stats.QuaternaryMultiplier = s[7];
            stats.JumpForce = s[8];
            stats.PrimaryCooldown = s[9];
            stats.SecondaryCooldown = s[10];
            stats.TertiaryCooldown = s[11];
            stats.QuaternaryCooldown = s[12];
            go.Add<TMove>();
            go.Add<TAttack>();
            go.Add<PlayerAnimation>();
            go.Add<Animator>();
            var sfx = go.Add<CharacterSFX>();
            sfx.walkSound = Asset<AudioClip>(name + "Walk");
            sfx.hitSound = Asset<AudioClip>(name + "Hit");
            sfx.hurtSound = Asset<AudioClip>(name + "Hurt");
            sfx.jumpSound = Asset<AudioClip>(name + "Jump");
            sfx.skillSound = Asset<AudioClip>(name + "Skill");
            // Three primary attack clips: name plus Attack1 to Attack3.
            sfx.primaryAttackSounds = new[] { Asset<AudioClip>(name + "Attack1"), Asset<AudioClip>(name + "Attack2"), Asset<AudioClip>(name + "Attack3") };
            // Bottom at the feet, for AbilityManager's grounded check.
            var body = go.Add<MeshCollider>();
            // A height of 2 centred at y 1 spans y 0 to 2, so the bottom sits at the child's
            // origin.
            body.meshSize = new Vector3(1, 2, 1);
            body.center = new Vector3(0, 1, 0);
            return go;
        }

        // A weapon hitbox: a box and/or a sphere (the sphere starts disabled).
        private static Harmful Weapon(GameObject owner, string name, bool box, bool sphere)
        {
            var go = Obj(name, owner.transform, "Weapon");
            // Every hitbox sits 1 up and 0.5 ahead of its owner.
            go.transform.localPosition = new Vector3(0, 1, 0.5f);
            var harmful = go.Add<Harmful>();
            if (box) go.Add<BoxCollider>().isTrigger = true;
            if (sphere)
            {
                var s = go.Add<SphereCollider>();
                s.isTrigger = true;
                s.enabled = false;
            }
            return harmful;
        }

        private static GameObject Shot(string name)
        {
            var go = Obj(name);
            go.Add<Projectile>();
            go.Add<Harmful>();
            go.Add<Rigidbody>();
            go.Add<SphereCollider>().isTrigger = true;
            return Prefab(go, name);
        }

        // A slot prefab whose dataPrefab shows an icon (Image) and a count (child TMP text).
        private static GameObject Slot<TSlot, TData>(string name) where TSlot : Component where TData : Component
        {
            var data = Obj(name + "Data");
            data.Add<TData>();
            data.Add<Image>();
            Obj("Count", data.transform).Add<TextMeshProUGUI>();
            var slot = Obj(name);
            // The data prefab is registered first under name plus Data (ItemSlotData for ItemSlot)
            // and handed to the slot before the slot itself is registered.
            slot.Add<TSlot>().Set("dataPrefab", Prefab(data, name + "Data"));
            return Prefab(slot, name);
        }
    }
}
