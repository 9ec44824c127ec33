using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Example
{
    // The maze level: its tile, pedestal, end-tile, mountain, item, health-bar and enemy prefabs, the
    // item icons, and the scene that MazeScript builds the maze in.
    public static partial class Builders
    {
        public const float WallLength = 10f;

        // Open sides of Tiles[i], as MazeScript.GetTileNumber maps them: 0 "bottom" (row - 1, -z),
        // 1 left (column - 1, -x), 2 "top" (row + 1, +z), 3 right (column + 1, +x). Tile 13 is the
        // dead end open only at the bottom, which GetTileNumber's final else gives.
        public static readonly string[] TileOpenSides =
            { "12", "23", "01", "03", "13", "02", "123", "023", "012", "013", "0123", "1", "2", "0", "3" };

        private static readonly Vector3[] SideDirections = { Vector3.back, Vector3.left, Vector3.forward, Vector3.right };

        // ItemManager.itemPrefabs in item_ID order; 0 to 2 go to the hotbar, 3 to 5 are passive.
        public static readonly string[] ItemNames = { "Banana", "Egg", "EnergyDrink", "Meat", "Mushroom", "Onion" };

        // ItemDatabase's icon paths.
        private static readonly string[] IconPaths =
            { "Icons/banana", "Icons/eggs", "Icons/energy-drink", "Icons/meat_6", "Icons/mushroom", "Icons/Onion" };

        // EnemyManager.enemyNormPrefabs in order (index 2, the wolf, never reserves its safe point).
        public static readonly string[] NormalEnemyNames = { "Human", "Skeleton", "Wolf", "GoblinArcher" };
        public const string EliteEnemyName = "Orc";

        private static void RegisterMaze()
        {
            for (int i = 0; i < TileOpenSides.Length; i++) Tile(i);
            for (int i = 0; i < 4; i++) Pedestal("Pedestal" + i);

            var end = Obj("EndTile");
            Floor(end.transform);
            var lockCollision = end.Add<LockCollision>();
            lockCollision.animation = Obj("Lock", end.transform).Add<Animator>();
            lockCollision.winSkybox = Asset<Material>("WinSky");
            Box(end, new Vector3(2f, 3f, 2f), true, new Vector3(0f, 1.5f, 0f));
            Prefab(end);

            Prefab(Obj("Mountain"));

            for (int i = 0; i < ItemNames.Length; i++)
            {
                var item = Obj(ItemNames[i]);
                if (i < 3) item.Add<HotbarItemCollision>().item_ID = i;
                else item.Add<PassiveItemCollision>().item_ID = i;
                Box(item, new Vector3(0.5f, 0.5f, 0.5f));
                Prefab(item);
                Host.Register(IconPaths[i], Asset<Sprite>(IconPaths[i].Substring("Icons/".Length)));
            }

            var bar = Obj("EnemyHealthBar");
            bar.Add<Canvas>();
            var slider = Obj("Bar", bar.transform);
            var health = slider.Add<EnemyHealthBar>();
            health.slider = slider.Add<Slider>();
            health.fill = Obj("Fill", slider.transform).Add<Image>();
            health.gradient = new Gradient { colorKeys = new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.green, 1f) } };
            slider.Add<billboard>();
            Prefab(bar);

            Prefab(Enemy<HumanEnemyController, HumanEnemyAttackManager>("Human", bar));
            Prefab(Enemy<SkeletonEnemyController, SkeletonAttackManager>("Skeleton", bar));
            Prefab(Enemy<WolfEnemyController, WolfAttackManager>("Wolf", bar));
            Prefab(Enemy<OrcEnemyController, OrcAttackManager>(EliteEnemyName, bar));
            Prefab(GoblinArcher(bar));

            Host.RegisterScene(MazeScene, MazeLevel);
        }

        // The maze level. MazeScript builds the maze in Awake, so every field is set here.
        public static void MazeLevel()
        {
            var generator = Obj("MazeGenerator");
            generator.Add<PhotonView>();
            var portals = generator.Add<PortalManager>();
            generator.Add<NavMeshSurface>();
            var mountains = generator.Add<MountainGen>();
            mountains.mountain = Load("Mountain");
            mountains.mountainWidth = 20f;

            var enemies = Obj("EnemyManager").Add<EnemyManager>();
            enemies.enemyNormPrefabs = NormalEnemyNames.Select(Load).ToList();
            enemies.enemyElitePrefabs = new List<GameObject> { Load(EliteEnemyName) };

            var items = Obj("ItemManager").Add<ItemManager>();
            items.itemPrefabs = ItemNames.Select(Load).ToList();
            items.floatingOffset = 1f;

            Obj("ItemDatabase").Add<ItemDatabase>();

            var maze = generator.Add<MazeScript>();
            maze.Tiles = TileOpenSides.Select((_, i) => Load("Tile" + i)).ToArray();
            maze.PedestalTiles = Enumerable.Range(0, 4).Select(i => Load("Pedestal" + i)).ToArray();
            maze.EndTile = Load("EndTile");
            maze.PedestalSize = 4;
            maze.portals = portals;
            maze.mountGen = mountains;
            maze.enemySpawner = enemies;
            maze.itemSpawner = items;
            maze.WallLength = WallLength;
            maze.WaitingTimeVar = 0.01f;
            // Mountains spread across their side from this far out, so none stands on a maze cell up to width 29.
            maze.mountDistance = 160f;
            maze.pedestalDistance = 10f;
            maze.skybox = Asset<Material>("MazeSky");

            // Catches whoever falls off the maze.
            var teleport = Obj("TeleportLayer");
            teleport.transform.position = new Vector3(0f, -50f, 0f);
            teleport.Add<TeleportLayer>().maze = maze;
            Box(teleport, new Vector3(2000f, 1f, 2000f), true);

            // Sends the players back to the main menu once they leave the room.
            Obj("LeaveRoomManager").Add<LeaveRoomManager>();
        }

        private static GameObject Load(string name) => Resources.Load<GameObject>(name);

        private static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false, Vector3 center = default)
        {
            var box = go.Add<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            box.center = center;
            return box;
        }

        private static SphereCollider Sphere(GameObject go, float radius)
        {
            var sphere = go.Add<SphereCollider>();
            sphere.radius = radius;
            sphere.isTrigger = true;
            return sphere;
        }

        // The walkable floor, top at the tile's height: a tile's first child (ItemManager reads it).
        private static GameObject Floor(Transform tile)
        {
            var floor = Obj("Floor", tile);
            floor.layer = GroundLayer;
            floor.transform.localPosition = new Vector3(0f, -0.5f, 0f);
            Box(floor, new Vector3(WallLength, 1f, WallLength));
            return floor;
        }

        // Tile i: floor, a "Wall" on each closed side, two safe points, and a portal on tiles 10 to 14.
        private static GameObject Tile(int index)
        {
            var tile = Obj("Tile" + index, null, "Tile");
            Floor(tile.transform);
            for (int side = 0; side < 4; side++)
            {
                if (TileOpenSides[index].Contains((char)('0' + side))) continue;
                var wall = Obj("Wall", tile.transform);
                wall.transform.localPosition = SideDirections[side] * (WallLength / 2f) + new Vector3(0f, 2f, 0f);
                Box(wall, side % 2 == 0 ? new Vector3(WallLength, 4f, 0.5f) : new Vector3(0.5f, 4f, WallLength));
            }
            foreach (var spot in new[] { new Vector3(-2.5f, 0f, -2.5f), new Vector3(2.5f, 0f, 2.5f) })
            {
                var safePoint = Obj("SafePoint", tile.transform, "SafePoint");
                safePoint.transform.localPosition = spot;
                safePoint.Add<SafePointManager>();
            }
            if (index >= 10)
            {
                var portal = Obj("Portal", tile.transform);
                portal.Add<PortalCollider>();
                Box(portal, new Vector3(2f, 3f, 2f), true, new Vector3(0f, 1.5f, 0f));
            }
            return Prefab(tile);
        }

        // A pedestal: the floor first with the elite's spot as its first child (EnemyManager reads
        // both), the tile's enter trigger, three patrol points and the key.
        private static GameObject Pedestal(string name)
        {
            var pedestal = Obj(name);
            var spot = Obj("EliteSpot", Floor(pedestal.transform).transform);
            spot.transform.localPosition = new Vector3(0f, 0.5f, 0f);

            var enter = Obj("Enter", pedestal.transform, "Enter");
            enter.Add<EnterTrigger>();
            Box(enter, new Vector3(WallLength, 4f, WallLength), true, new Vector3(0f, 2f, 0f));

            foreach (var point in new[] { new Vector3(-3f, 0f, -3f), new Vector3(3f, 0f, -3f), new Vector3(0f, 0f, 3f) })
            {
                var standPoint = Obj("StandPoint", pedestal.transform, "StandPoint");
                standPoint.transform.localPosition = point;
                standPoint.Add<StandPointTrigger>();
                Sphere(standPoint, 0.5f);
            }

            var key = Obj("Key", pedestal.transform);
            key.transform.localPosition = new Vector3(0f, 1.5f, 0f);
            key.Add<KeyObjectCollider>();
            key.Add<KeyAnimator>();
            Sphere(key, 0.5f);
            return Prefab(pedestal);
        }

        // An enemy root. The controller comes before HealthSystem: its Start makes the bar that
        // HealthSystem.Start fills, and Start runs in component order.
        private static GameObject Enemy<TController, TAttack>(string name, GameObject bar)
            where TController : EnemyController where TAttack : EnemyAttackManager
        {
            var enemy = Obj(name, null, "Enemy");
            enemy.Add<PhotonView>();
            var controller = enemy.Add<TController>();
            controller.healthPrefab = bar;
            controller.Set("DistThresholdA", 2.5f).Set("DistThresholdL", 20f);
            enemy.Add<Animator>();
            enemy.Add<NavMeshAgent>();
            enemy.Add<Rigidbody>();
            enemy.Add<HealthSystem>().maxHealth = 50f;
            enemy.Add<DamageSystem>();
            var attack = enemy.Add<TAttack>();
            attack.baseDamage = 10f;
            attack.primaryMultiplier = 1f;
            enemy.Add<EnemyInventory>();
            Box(enemy, new Vector3(1f, 2f, 1f), false, new Vector3(0f, 1f, 0f));

            // EnemyAttackManager takes the first Harmful as the primary weapon, the second as the secondary.
            foreach (string weapon in new[] { "PrimaryWeapon", "SecondaryWeapon" })
            {
                var hitbox = Obj(weapon, enemy.transform, "Weapon");
                hitbox.transform.localPosition = new Vector3(0f, 1f, 0.8f);
                hitbox.Add<Harmful>();
                Box(hitbox, new Vector3(0.5f, 0.5f, 1f), true);
            }

            // The orc sees only through its tile's EnterTrigger.
            if (typeof(TController) == typeof(OrcEnemyController)) return enemy;
            var sight = Obj("Sight", enemy.transform);
            sight.Add<SightManager>();
            Sphere(sight, 12f);
            return enemy;
        }

        // The goblin archer: the root is the goblin that EnemyManager places and Destroying removes;
        // "Beast" is its linked part (already angry, so it pulls nothing), "Particle" follows it,
        // "AlertZone" alerts it from farther than its sight.
        private static GameObject GoblinArcher(GameObject bar)
        {
            var arrow = Obj("GoblinArrow");
            arrow.Add<ArrowController>().Set("moveSpeed", 10f);
            // Nothing turns an arrow's harm on, so the prefab starts harmful.
            var arrowHarm = arrow.Add<ArrowHarmful>();
            arrowHarm.Damage = 10f;
            arrowHarm.CurrentlyHarmful = true;
            // ArrowController pushes it with 5 for one physics step, which flies it at its moveSpeed of 10.
            arrow.Add<Rigidbody>().mass = 0.01f;
            Box(arrow, new Vector3(0.1f, 0.1f, 0.8f), true);
            Obj("Mesh", arrow.transform).Add<ArrowAnimator>();
            Prefab(arrow);

            var goblin = Enemy<ArcherEnemyController, ArcherEnemyAttackManager>("GoblinArcher", bar);
            var alert = Obj("AlertZone", goblin.transform);
            alert.Add<DominManager>();
            Sphere(alert, 25f);

            var beast = Obj("Beast", goblin.transform, "Enemy");
            var beastController = beast.Add<ArcherEnemyController>();
            beast.Add<Animator>();
            beast.Add<NavMeshAgent>();
            beast.Add<Rigidbody>();
            beast.Add<HealthSystem>().maxHealth = 50f;
            beast.Add<DamageSystem>();
            Box(beast, new Vector3(1f, 2f, 1.5f), false, new Vector3(0f, 1f, 0f));

            var particle = Obj("Particle", goblin.transform);
            particle.Add<ParticleSystem>();

            foreach (var part in new[] { goblin.GetComponent<ArcherEnemyController>(), beastController })
            {
                part.healthPrefab = bar;
                part.arrow = arrow;
                part.goblin = goblin;
                part.Set("DistThresholdA", 2.5f).Set("DistThresholdA2", 12f).Set("DistThresholdL", 20f);
            }
            goblin.GetComponent<ArcherEnemyController>().otherPart = beast;
            goblin.GetComponent<ArcherEnemyController>().particle = particle;
            beastController.otherPart = goblin;
            beastController.Set("isAngry", true);
            return goblin;
        }
    }
}
