/*
 * Enemy tests run against a Warrior player spawned at the origin in offline Photon mode, whose
 * Warrior child collider is what enemies see and hit. Arena builds a small level with an
 * EnemyManager, a nav mesh and optional tiles, and Maze loads the full maze scene and waits until
 * generation finishes. Both set manager, so any step that reads it needs one of them first.
 * Enemies are driven by sending trigger, collision and animation-event messages directly, and
 * their state is read back from the NavMeshAgent destination, Animator flags and fields reached
 * through Get. Many steps run a Host.Frame between a change and its assert.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Game.Tests
{
    public class EnemyTests : EngineTest
    {
        private readonly GameObject player;
        private readonly Collider body;
        private EnemyManager manager;

        public EnemyTests()
        {
            // xUnit builds a new instance for each test, so every test gets its own player;
            // OfflineMode is set before the spawn.
            PhotonNetwork.OfflineMode = true;
            player = Builders.SpawnPlayer("Warrior", Vector3.zero);
            // This collider stands for the player's body in sight, trigger and hit messages.
            body = player.transform.Find("Warrior").GetComponent<Collider>();
        }

        // A built nav mesh, the EnemyManager, and tiles (tagged Tile unless said) with their safe points.
        private void Arena(params (Vector3 at, string tag)[] tiles)
        {
            Host.Build(() =>
            {
                // Normal spawns come only from the Human prefab and elite ones only from the Orc.
                manager = Builders.Obj("EnemyManager").Add<EnemyManager>();
                manager.enemyNormPrefabs = new List<GameObject> { Resources.Load<GameObject>("Human") };
                manager.enemyElitePrefabs = new List<GameObject> { Resources.Load<GameObject>("Orc") };
                Builders.Obj("NavMesh").Add<NavMeshSurface>().BuildNavMesh();
                // Each tile is a Tile0 instance with its tag replaced, so passing "Untagged" gives
                // one that is not tagged Tile.
                foreach (var (at, tag) in tiles) ((GameObject)Object.Instantiate(Resources.Load("Tile0"), at, Quaternion.identity)).tag = tag;
            });
            Host.Frame();
        }

        private GameObject Enemy(string name, Vector3 at = default)
        {
            // Spawned through Photon outside the manager, so numEnemies does not count it; the
            // goblin's −1 after its death follows from this.
            GameObject enemy = PhotonNetwork.Instantiate(name, at, Quaternion.identity);
            Host.Frame();
            return enemy;
        }

        private void PlayerAt(float z)
        {
            // Moves the player root and steps a frame, so the enemies see the new place before the
            // next assert.
            player.transform.position = new Vector3(0, 0, z);
            Host.Frame();
        }

        private static void See(GameObject enemy, Collider seen, string zone = "Sight")
            => enemy.transform.Find(zone).gameObject.SendMessage("OnTriggerEnter", seen);

        private static Vector3 Destination(GameObject enemy) => enemy.GetComponent<NavMeshAgent>().destination;

        private static bool Flag(GameObject enemy, string name) => enemy.GetComponent<Animator>().GetBool(name);

        private static object Target(GameObject enemy) => enemy.GetComponent<EnemyController>().Get("target");

        private float Health(GameObject character) => character.GetComponent<HealthSystem>().currentHealth;

        private List<GameObject> Maze()
        {
            // Stored before LoadScene so the size is in place when the maze scene starts.
            PlayerPrefs.SetString("mapSize", "9");
            Host.LoadScene(Builders.MazeScene);
            while (GameObject.Find("EndTile(Clone)") == null) Host.Frame();
            Host.Frame();
            manager = Object.FindObjectOfType<EnemyManager>();
            // The returned list is the manager's own, so later spawns show up in it, as the
            // respawn check relies on.
            return manager.GetEnemies();
        }

        [Fact]
        public void TheMazeFillsFreeTileSafePointsUpToTheCapAndSetsAnEliteOnEachPedestal()
        {
            // The cap is 60, and numEnemies and the list agree once the maze is full.
            List<GameObject> enemies = Maze();
            Assert.Equal(60, manager.numEnemies);
            Assert.Equal(60, enemies.Count);

            var points = GameObject.FindGameObjectsWithTag("SafePoint").Select(p => p.GetComponent<SafePointManager>()).ToList();
            // Every non-elite enemy stands 1 unit above exactly one safe point on a Tile-tagged
            // tile. A wolf stands there without holding the point, while each other enemy's point
            // is occupied by that enemy.
            foreach (GameObject enemy in enemies.Where(e => e.name != "Orc(Clone)"))
            {
                SafePointManager point = points.Single(p => p.transform.position + Vector3.up == enemy.transform.position);
                Assert.Equal("Tile", point.transform.parent.tag);
                Assert.Equal(enemy.name != "Wolf(Clone)", point.isOccupied && point.enemy == enemy);
            }

            // Four pedestals each hold one Orc on Floor/EliteSpot, whose patrol list locs holds
            // that pedestal's stand points in child order.
            var pedestals = Enumerable.Range(0, 4).Select(i => GameObject.Find("Pedestal" + i + "(Clone)")).ToList();
            var orcs = enemies.Where(e => e.name == "Orc(Clone)").ToList();
            Assert.Equal(4, orcs.Count);
            foreach (GameObject pedestal in pedestals)
            {
                GameObject orc = orcs.Single(o => o.transform.position == pedestal.transform.Find("Floor/EliteSpot").position);
                Assert.Equal(pedestal.GetComponentsInChildren<StandPointTrigger>().Select(s => s.transform.position), orc.GetComponent<OrcEnemyController>().locs);
            }
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void SpawningResumesOnlyOnceTenOrFewerEnemiesAreLeft()
        {
            List<GameObject> enemies = Maze();
            // Destroying 49 non-elite enemies leaves 60 − 49 = 11 counted. With 11 left, no spawn
            // happens, and the list still holds the destroyed entries, so it stays at 60.
            foreach (GameObject enemy in enemies.Where(e => e.name != "Orc(Clone)").Take(49).ToList()) enemy.SendMessage("Destroy");
            Assert.Equal(11, manager.numEnemies);
            Host.Frames(3);
            Assert.Equal(60, enemies.Count);

            // One more loss brings the count to 10, and spawning resumes. Each spawn adds one to
            // both the count and the list, so k spawns give 10 + k and 60 + k, for example 15 and
            // 65.
            enemies.Last().SendMessage("Destroy");
            Host.Frames(3);
            Assert.InRange(manager.numEnemies, 11, 60);
            Assert.Equal(manager.numEnemies - 10, enemies.Count - 60);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void APointMarkedInTheFrameItsTileIsPlacedKeepsItsOneEnemy()
        {
            Arena();
            // The tile is created after Arena's frame, and GetSpawnLocation runs in the same
            // frame, before any frame has passed for the tile.
            var tile = (GameObject)Object.Instantiate(Resources.Load("Tile0"), new Vector3(0, 0, 20), Quaternion.identity);
            tile.tag = "Tile";
            manager.GetSpawnLocation();
            while (manager.numEnemies == 0) manager.Spawn();
            Host.Frames(60);
            Assert.Equal(2, manager.numEnemies);
            Assert.All(tile.GetComponentsInChildren<SafePointManager>(), p => Assert.True(p.isOccupied));
        }

        [Fact]
        public void AKilledEnemySinksIsRemovedAndItsSafePointIsRefilled()
        {
            // One Tile-tagged tile and one untagged: only the first gets enemies, so just two of
            // the four safe points are occupied.
            Arena((new Vector3(0, 0, 20), "Tile"), (new Vector3(20, 0, 20), "Untagged"));
            manager.GetSpawnLocation();
            Host.Frames(60);
            var points = GameObject.FindGameObjectsWithTag("SafePoint").Select(p => p.GetComponent<SafePointManager>()).ToArray();
            Assert.Equal(2, manager.numEnemies);
            Assert.Equal(new[] { true, true, false, false }, points.Select(p => p.isOccupied));

            GameObject human = points[0].enemy;
            // 50 damage empties a Human's 50 health, and killed is set on the next frame; the
            // Destroy event then drops numEnemies to 1 at once.
            human.GetComponent<HealthSystem>().TakeDamage(50, null);
            Host.Frame();
            Assert.True(Flag(human, "killed"));
            human.SendMessage("Destroy");
            Assert.Equal(1, manager.numEnemies);
            // The body sinks from y = 1 to −1.5 in 0.5 s and is destroyed by 1.05 s.
            Host.Run(0.5f);
            Assert.Equal(1f - 2.5f, human.transform.position.y, 3);
            Host.Run(0.55f);
            Assert.True(human == null);
            // The freed point is refilled within 60 frames, bringing the count back to 2.
            Host.Frames(60);
            Assert.Equal(2, manager.numEnemies);
            Assert.True(points[0].enemy != null);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AnEnemyTurnsWhenIdleChasesThePlayerItSeesAttacksUpCloseAndLosesItFarAway()
        {
            Arena();
            GameObject human = Enemy("Human", Vector3.right);
            // Frames(n − Time.frameCount) runs up to absolute frame n, whatever frames setup used.
            // The idle Human keeps its facing until frame 240, has turned to 181.5° by frame 361
            // and holds that to frame 601.
            Host.Frames(240 - Time.frameCount);
            Assert.Equal(0f, human.transform.eulerAngles.y, 3);
            Host.Frames(361 - Time.frameCount);
            Assert.Equal(181.5f, human.transform.eulerAngles.y, 1);
            Host.Frames(601 - Time.frameCount);
            Assert.Equal(181.5f, human.transform.eulerAngles.y, 1);

            // With the player at z 10 and seen, the target is the body's object. The destination
            // stays the Human's own spot until the animator is in Run, and then becomes (0, −0.5,
            // 10).
            PlayerAt(10);
            See(human, body);
            Assert.Same(body.gameObject, Target(human));
            Host.Frame();
            Assert.Equal(Vector3.right, Destination(human));
            human.GetComponent<Animator>().SetState(0, "Run", "Run");
            Host.Frame();
            Assert.Equal(new Vector3(0, -0.5f, 10), Destination(human));
            Assert.False(Flag(human, "attack"));

            // At z 2 the Human attacks, and its destination is set back to its own spot.
            PlayerAt(2);
            Assert.True(Flag(human, "attack"));
            Assert.Equal(Vector3.right, Destination(human));

            // At z 25 it loses the player: detected is off and the target is null.
            PlayerAt(25);
            Assert.False(Flag(human, "detected"));
            Assert.Null(Target(human));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void OnlyAPlayersHitTurnsAnIdleEnemyOnThatPlayer()
        {
            Arena();
            GameObject skeleton = Enemy("Skeleton", new Vector3(0, 0, 1));
            var damage = skeleton.GetComponent<DamageSystem>();
            // A hit from a non-player attacker, here the manager's object, sets no target.
            damage.AddDammage(new DamageCombatMessage { Damage = 5, Attacker = manager.gameObject });
            Assert.Null(Target(skeleton));

            GameObject warrior = body.gameObject;
            warrior.SendMessage("ActivatePrimaryAbility");
            // The sword, armed by the primary, hits the skeleton for 50 − 5 − 15 = 30. The hit
            // flag is set, and the target is the player root rather than the body child.
            warrior.transform.Find("Sword").gameObject.SendMessage("OnTriggerEnter", skeleton.GetComponent<Collider>());
            Assert.Equal(30f, Health(skeleton));
            Assert.True(Flag(skeleton, "hit"));
            Assert.Same(player, Target(skeleton));

            // A second Player-tagged attacker does not take over the target.
            damage.AddDammage(new DamageCombatMessage { Damage = 5, Attacker = Builders.Obj("Other", null, "Player") });
            Assert.Same(player, Target(skeleton));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void EnemyWeaponsHarmOnlyBetweenItsAttackEventsAndNeverOtherEnemies()
        {
            Arena();
            GameObject human = Enemy("Human", new Vector3(0, 0, 1));
            GameObject other = Enemy("Skeleton", new Vector3(1, 0, 1));
            var weapon = human.transform.Find("PrimaryWeapon").gameObject;
            void Swing()
            {
                weapon.SendMessage("OnTriggerEnter", body);
                weapon.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
            }

            // Only the swing between the attack events lands: the player loses 10 once, 100 − 10 =
            // 90, and the skeleton keeps all 50.
            Swing();
            human.SendMessage("ActivatePrimaryAbility");
            Swing();
            human.SendMessage("DeactivatePrimaryAbility");
            Swing();
            Assert.Equal(90f, Health(player));
            Assert.Equal(50f, Health(other));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheWolfRoamsBetweenSafePointsAndSprintsAtItsTarget()
        {
            Arena((new Vector3(-30, 0, 0), "Tile"), (new Vector3(30, 0, 0), "Tile"));
            GameObject wolf = Enemy("Wolf", Vector3.forward);
            var agent = wolf.GetComponent<NavMeshAgent>();
            // While roaming: speed 3, acceleration 1 and walk on, with tarLoc at one of the safe
            // points.
            Assert.Equal((3f, 1f), (agent.speed, agent.acceleration));
            Assert.True(Flag(wolf, "walk"));
            Vector3 goal = (Vector3)wolf.GetComponent<WolfEnemyController>().Get("tarLoc");
            Assert.Contains(goal, GameObject.FindGameObjectsWithTag("SafePoint").Select(p => p.transform.position));
            // The destination stays at the spawn spot until the animator is in Walk, and then
            // moves to tarLoc.
            Host.Frame();
            Assert.Equal(Vector3.forward, Destination(wolf));
            wolf.GetComponent<Animator>().SetState(0, "Walk", "Walk");
            Host.Frame();
            Assert.Equal(goal, Destination(wolf));

            // Seeing the player makes the wolf sprint at speed 8 with acceleration 10, and walk
            // turns off.
            PlayerAt(10);
            See(wolf, body);
            Host.Frame();
            Assert.Equal((8f, 10f), (agent.speed, agent.acceleration));
            Assert.False(Flag(wolf, "walk"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheOrcPatrolsItsStandPointsChasesInItsTileAndGoesBackWhenThePlayerLeaves()
        {
            Arena();
            GameObject pedestal = (GameObject)Object.Instantiate(Resources.Load("Pedestal0"), new Vector3(0, 0, 20), Quaternion.identity);
            manager.InitializeEliteRand(pedestal);
            GameObject orc = manager.GetEnemies().Single();
            Host.Frame();
            var locs = orc.GetComponent<OrcEnemyController>().locs;
            var stands = pedestal.GetComponentsInChildren<StandPointTrigger>().Select(s => s.gameObject).ToArray();
            var animator = orc.GetComponent<Animator>();
            Collider orcBody = orc.GetComponent<Collider>();

            Assert.True(Flag(orc, "forward"));
            // The Walk event sets speed 4 and heads for locs[0].
            orc.SendMessage("Walk");
            Assert.Equal(4f, orc.GetComponent<NavMeshAgent>().speed);
            Assert.Equal(locs[0], Destination(orc));
            animator.SetState(0, "Walk", "Walk");
            var visited = new List<Vector3>();
            // In the Walk state, each stand trigger the orc enters sends it to the next entry of
            // locs, wrapping from the last to the first.
            for (int i = 0; i < 3; i++)
            {
                stands[i].SendMessage("OnTriggerEnter", orcBody);
                visited.Add(Destination(orc));
            }
            Assert.Equal(new[] { locs[1], locs[2], locs[0] }, visited);
            // In Idle, a stand trigger leaves the destination as it was.
            animator.SetState(0, "Idle");
            stands[0].SendMessage("OnTriggerEnter", orcBody);
            Assert.Equal(locs[0], Destination(orc));

            // The orc sees only through its tile; another enemy walking in leaves it the chaser.
            // A player there before the orc alerts nothing.
            Assert.Null(orc.GetComponentInChildren<SightManager>());
            var enter = pedestal.transform.Find("Enter").gameObject;
            enter.SendMessage("OnTriggerEnter", body);
            enter.SendMessage("OnTriggerExit", body);
            enter.SendMessage("OnTriggerEnter", orcBody);
            enter.SendMessage("OnTriggerEnter", Enemy("Human", new Vector3(0, 0, 30)).GetComponent<Collider>());
            animator.SetState(0, "Run", "Run");
            // Even at z 150, a player who enters the tile is chased: the destination becomes (0,
            // −0.5, 150) and forward turns off.
            player.transform.position = new Vector3(0, 0, 150);
            enter.SendMessage("OnTriggerEnter", body);
            Host.Frame();
            Assert.Equal(new Vector3(0, -0.5f, 150), Destination(orc));
            Assert.False(Flag(orc, "forward"));

            // Leaving the tile sends the orc back to locs[1], and forward is set again a frame
            // later.
            enter.SendMessage("OnTriggerExit", body);
            Assert.Equal(locs[1], Destination(orc));
            Host.Frame();
            Assert.True(Flag(orc, "forward"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AnAlertedGoblinWalksSlowlyToTheSightingThenShootsOrStrikesByDistance()
        {
            Arena();
            GameObject goblin = Enemy("GoblinArcher");
            var agent = goblin.GetComponent<NavMeshAgent>();
            // The alert zone sends the goblin walking slowly, with speed and acceleration 1, to
            // the sighting at z 20.
            PlayerAt(20);
            See(goblin, body, "AlertZone");
            Host.Frame();
            Assert.Equal((1f, 1f), (agent.speed, agent.acceleration));
            Assert.Equal(new Vector3(0, 0, 20), Destination(goblin));
            Assert.True(Flag(goblin, "alert"));

            // 0.2 units from the sighting, it ends the alert walk: speed 3.5, acceleration 8,
            // alert off.
            goblin.transform.position = new Vector3(0, 0, 19.8f);
            Host.Frame();
            Assert.Equal((3.5f, 8f), (agent.speed, agent.acceleration));
            Assert.False(Flag(goblin, "alert"));

            See(goblin, body);
            var animator = goblin.GetComponent<Animator>();
            // From the goblin at z 19.8, a player 1.2 away is struck (dist 0) and one 5.2 away is
            // shot (dist 1). At 15.2 away there is no attack, with dist still 1, and at 25.2 the
            // goblin loses the player.
            foreach (var (z, attack, dist) in new[] { (21f, true, 0f), (25f, true, 1f), (35f, false, 1f) })
            {
                PlayerAt(z);
                Assert.Equal((attack, dist), (animator.GetBool("attack"), animator.GetFloat("dist")));
            }
            PlayerAt(45);
            Assert.False(Flag(goblin, "detected"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheGoblinsArrowFliesFromItFallsAndCannotHurtIt()
        {
            Arena();
            GameObject goblin = Enemy("GoblinArcher");
            // Facing +x, the goblin launches the arrow unparented from its own position.
            goblin.transform.rotation = Quaternion.Euler(0, 90, 0);
            goblin.SendMessage("Shoot");
            GameObject arrow = GameObject.Find("GoblinArrow(Clone)");
            Assert.Null(arrow.transform.parent);
            Assert.Equal(goblin.transform.position, arrow.transform.position);
            Host.Frame();
            var rb = arrow.GetComponent<Rigidbody>();
            // After a frame, the arrow flies at 10 units per second along x with an upward lift.
            Assert.Equal(10f, rb.velocity.x, 3);
            Assert.True(rb.velocity.y > 0);
            float rise = rb.velocity.y;
            // It lives 1200 physics steps (24 s), at 30 frames a second too.
            Host.Run(12.1f, 1f / 30);
            // 12.1 s later it points down, and its vertical speed has dropped below the launch
            // value.
            Assert.True(arrow.transform.forward.y < 0 && rb.velocity.y < rise);

            // The goblin and its Beast keep their 50 health, while the player loses 10.
            arrow.SendMessage("OnTriggerEnter", goblin.GetComponent<Collider>());
            arrow.SendMessage("OnTriggerEnter", goblin.transform.Find("Beast").GetComponent<Collider>());
            arrow.SendMessage("OnTriggerEnter", body);
            Assert.Equal((50f, 50f), (Health(goblin), Health(goblin.transform.Find("Beast").gameObject)));
            Assert.Equal(90f, Health(player));
            // 12.1 + 11.8 = 23.9 s keeps the arrow alive; 0.2 s more passes 24 s, and it is gone.
            Host.Run(11.8f, 1f / 30);
            Assert.True(arrow != null);
            Host.Run(0.2f);
            Assert.True(arrow == null);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AnAngryGoblinPassesItsTargetToItsBeastAndItsDeathRemovesTheGoblin()
        {
            Arena();
            GameObject goblin = Enemy("GoblinArcher");
            GameObject beast = goblin.transform.Find("Beast").gameObject;
            PlayerAt(5);
            See(goblin, body);
            // The GettingAngry event sets angry and hands the goblin's target and detected state
            // to the Beast.
            goblin.SendMessage("GettingAngry");
            Assert.True(Flag(goblin, "angry"));
            Assert.True(Flag(beast, "detected"));
            Assert.Same(body.gameObject, Target(beast));
            Assert.True((bool)beast.GetComponent<ArcherEnemyController>().Get("detected"));
            // Once angry, the beast is free to chase on its own.
            beast.transform.position = new Vector3(3, 0, 3);
            Host.Frame();
            Assert.Equal(new Vector3(3, 0, 3), beast.transform.position);

            // 60 damage kills the goblin. The Destroy event takes numEnemies from 0 to −1, as the
            // goblin was never counted.
            goblin.GetComponent<HealthSystem>().TakeDamage(60, null);
            Host.Frame();
            Assert.True(Flag(goblin, "killed"));
            goblin.SendMessage("Destroy");
            Assert.Equal(-1, manager.numEnemies);
            Host.Run(0.5f);
            // It sinks 2.5 units in 0.5 s, and the goblin and its Beast are both destroyed by 1.05
            // s.
            Assert.Equal(-2.5f, goblin.transform.position.y, 3);
            Host.Run(0.55f);
            Assert.True(goblin == null && beast == null);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AnEnemyCountsTheItemsItTouches()
        {
            Arena();
            GameObject human = Enemy("Human");
            GameObject egg = (GameObject)Object.Instantiate(Resources.Load("Egg"));
            Host.Frame();
            // The egg is deactivated on contact and counted in the Human's inventory; the
            // dictionary read through Get is the live one, so later asserts see what useItem
            // changes.
            egg.SendMessage("OnCollisionEnter", new Collision(human.GetComponent<Collider>()));
            Assert.False(egg.activeSelf);
            var enemyInventory = human.GetComponent<EnemyInventory>();
            var counts = (Dictionary<int, int>)enemyInventory.Get("inventory");
            // useItem(0) leaves every count as shown, with the egg at key 1, and useItem(1) spends
            // it.
            enemyInventory.useItem(0);
            Assert.Equal(new[] { 0, 1, 0, 0, 0, 0 }, counts.OrderBy(c => c.Key).Select(c => c.Value));
            enemyInventory.useItem(1);
            Assert.Equal(0, counts[1]);
            Assert.Empty(Host.Errors);
        }
    }
}
