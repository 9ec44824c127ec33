/*
 * Combat tests spawn player characters by class and fire their abilities by sending ability
 * messages to the child that holds CharacterStatsMonoBehaviour. A strike is a weapon's
 * OnTriggerEnter sent straight at a target collider, and the result is read from the target root's
 * HealthSystem. Each expected health value is the previous one minus the damage of the hit just
 * made, so the asserts trace a running total from the unharmed value. Host.Frame and Host.Run
 * advance simulated time where a camera, projectile or rigidbody must update. Most tests end by
 * asserting that Host.Errors stayed empty throughout.
 */
using System.Linq;
using Cinemachine;
using Example;
using Photon.Pun;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CombatTests : EngineTest
    {
        /// <summary>
        /// Delegates to SpawnOnFloor; each returned object is a player root, in the order of the
        /// class names given.
        /// </summary>
        private static GameObject[] Spawn(params string[] classNames) => SpawnOnFloor(classNames);

        /// <summary>
        /// The ability messages and attack managers live on this child, while the root holds
        /// HealthSystem, DamageSystem and the Rigidbody.
        /// </summary>
        private static GameObject Child(GameObject player) => player.GetComponentInChildren<CharacterStatsMonoBehaviour>().gameObject;

        /// <summary>
        /// Strikes the first MeshCollider under the target, which is how a player's body is hit
        /// here.
        /// </summary>
        private static void Touch(Component weapon, GameObject target) => Touch(weapon, target.GetComponentInChildren<MeshCollider>());

        /// <summary>
        /// Calls the weapon's OnTriggerEnter handlers directly through SendMessage, so no physics
        /// step runs between a touch and the next assert.
        /// </summary>
        private static void Touch(Component weapon, Collider target) => weapon.gameObject.SendMessage("OnTriggerEnter", target);

        private static float Health(GameObject player) => player.GetComponent<HealthSystem>().currentHealth;

        private static Projectile[] Shots() => Object.FindObjectsOfType<Projectile>();

        // A Human 2 units along x, with the EnemyManager that counts it.
        private static GameObject Human()
        {
            // The manager is built first, so it is in place when PhotonNetwork.Instantiate creates
            // the Human.
            Host.Build(() => Builders.Obj("EnemyManager").Add<EnemyManager>());
            return PhotonNetwork.Instantiate("Human", new Vector3(2, 0, 0), Quaternion.identity);
        }

        private static Vector3 CameraForward(GameObject player) => player.GetComponentInChildren<Camera>().transform.forward;

        [Fact]
        public void WarriorSwordSpinAndShieldHarmOnlyBetweenTheirEventsWithTheirMultipliers()
        {
            // p[0] attacks p[1], and both start at 100 health.
            var p = Spawn("Warrior", "Warrior");
            var warrior = Child(p[0]);
            var attacks = warrior.GetComponent<WarriorAttackManager>();
            // Sends the event, then one touch, then reads p[1]'s health, so each call shows
            // whether that event left the weapon armed.
            void Event(string name, Harmful weapon, float health)
            {
                warrior.SendMessage(name);
                Touch(weapon, p[1]);
                Assert.Equal(health, Health(p[1]));
            }

            // With no ability active, neither weapon harms, and health stays at 100.
            Touch(attacks.Sword, p[1]);
            Touch(attacks.Shield, p[1]);
            Assert.Equal(100f, Health(p[1]));
            // The primary arms the sword, so 100 − 15 = 85; deactivating disarms it, and the next
            // touch leaves 85.
            Event("ActivatePrimaryAbility", attacks.Sword, 85);
            Event("DeactivatePrimaryAbility", attacks.Sword, 85);
            // The secondary spin hits harder, so 85 − 20 = 65; it also swaps the sword's box
            // collider for a sphere until the spin ends.
            Event("ActivateSecondaryAbility", attacks.Sword, 65);
            Assert.True(attacks.Sword.GetComponent<SphereCollider>().enabled);
            Assert.False(attacks.Sword.GetComponent<BoxCollider>().enabled);
            Event("DeactivateSecondaryAbility", attacks.Sword, 65);
            Assert.False(attacks.Sword.GetComponent<SphereCollider>().enabled);
            Assert.True(attacks.Sword.GetComponent<BoxCollider>().enabled);
            // The shield harms only during the tertiary, so 65 − 10 = 55.
            Event("ActivateTertiaryAbility", attacks.Shield, 55);
            Event("DeactivateTertiaryAbility", attacks.Shield, 55);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ArcherShootsOneArrowAlongTheScreenCentreOnReleaseAndAFanOfSevenThatVanishOnAHitOrAfterFiveSeconds()
        {
            var p = Spawn("Archer", "Warrior");
            var archer = Child(p[0]);
            // A look turns the camera, and the aim with it.
            p[0].GetComponentInChildren<CinemachineFreeLook>().m_XAxis.Value = 90;
            // One frame lets the camera follow the new axis value before its forward is read; an
            // axis value of 90 turns it to +x.
            Host.Frame();
            Vector3 forward = CameraForward(p[0]);
            Assert.True(Angle(Vector3.right, forward) < 0.1f);

            // Pressing shoots nothing. The arrow leaves on release, from the ProjectileSpawner's
            // position, along the camera's forward and with damage 12.
            archer.SendMessage("ActivatePrimaryAbility");
            Assert.Empty(Shots());
            archer.SendMessage("DeactivatePrimaryAbility");
            var arrow = Assert.Single(Shots());
            Assert.Equal(archer.GetComponentInChildren<ProjectileSpawner>().transform.position, arrow.transform.position);
            Assert.True(Angle(forward, arrow.transform.forward) < 0.1f);
            Assert.True(Angle(forward, arrow.GetComponent<Rigidbody>().velocity) < 0.1f);
            Assert.Equal(12f, arrow.GetComponent<Harmful>().Damage);

            // The secondary press and release add seven shots of damage 6 each, told apart from
            // the first arrow by reference.
            archer.SendMessage("ActivateSecondaryAbility");
            archer.SendMessage("DeactivateSecondaryAbility");
            var fan = Shots().Where(s => s != arrow).ToArray();
            Assert.Equal(7, fan.Length);
            Assert.All(fan, s => Assert.Equal(6f, s.GetComponent<Harmful>().Damage));
            // Each fan angle takes the sign of its shot's z heading; with the aim along +x, that
            // sign splits the fan into its two sides. Once sorted, the seven angles must mirror in
            // pairs (0 with 6, 1 with 5, 2 with 4), with index 3 straight ahead and the positive
            // side strictly widening.
            float[] angles = fan.Select(s => Angle(forward, s.transform.forward) * System.Math.Sign(Dot(s.transform.forward, Vector3.forward))).OrderBy(a => a).ToArray();
            for (int i = 0; i < 3; i++) Assert.Equal(-angles[i], angles[6 - i], 3);
            Assert.Equal(0f, angles[3], 3);
            Assert.True(angles[4] > 0 && angles[5] > angles[4] && angles[6] > angles[5]);

            // A hit takes 100 − 12 = 88, and after a frame the arrow is gone, leaving the seven
            // fan shots.
            Touch(arrow, p[1]);
            Host.Frame();
            Assert.Equal(88f, Health(p[1]));
            Assert.Equal(7, Shots().Length);
            // Seven shots remain after 4.9 s of run time and none after 0.2 s more, so the fan
            // shots expire between 4.9 and 5.1 s.
            Host.Run(4.9f);
            Assert.Equal(7, Shots().Length);
            Host.Run(0.2f);
            Assert.Empty(Shots());
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AnArrowNeverHurtsItsShooterAndAnEnemyItHitsTurnsOnThem()
        {
            var p = Spawn("Archer");
            var enemy = Human();
            Child(p[0]).SendMessage("ActivatePrimaryAbility");
            Child(p[0]).SendMessage("DeactivatePrimaryAbility");
            var arrow = Assert.Single(Shots());
            Host.Frame();

            // The archer keeps its unharmed 80, so the arrow skips its own shooter.
            Touch(arrow, p[0]);
            Assert.Equal(80f, Health(p[0]));
            // The Human is struck through its BoxCollider, so 50 − 12 = 38, and the hit sets its
            // target to the archer's root.
            Touch(arrow, enemy.GetComponent<BoxCollider>());
            Assert.Equal(38f, Health(enemy));
            Assert.Same(p[0], enemy.GetComponent<EnemyController>().Get("target"));
        }

        [Fact]
        public void ThiefSwordsHarmInThePrimaryAndTheDashOnlyInItsSecondPhaseKnocksAKeyLooseAndTheDodgeIsInvulnerable()
        {
            var p = Spawn("Thief", "Warrior");
            var thief = Child(p[0]);
            var attacks = thief.GetComponent<TheifAttackManager>();
            var body = p[0].GetComponent<Rigidbody>();
            var keys = p[1].GetComponent<PlayerCollision>();
            // The warrior holds one key, so a dash that knocks a key loose shows as 1 becoming 0.
            keys.SetKeyCount(1);
            // Touches both swords and bumps the thief's body into the warrior, then checks the
            // warrior's health and key count.
            void Dash(float health, int keyCount)
            {
                Touch(attacks.LeftSword, p[1]);
                Touch(attacks.RightSword, p[1]);
                thief.SendMessage("OnCollisionEnter", new Collision(p[1].GetComponentInChildren<MeshCollider>()));
                Assert.Equal(health, Health(p[1]));
                Assert.Equal(keyCount, keys.keyCount);
            }

            // Together the primary swords take 100 − 82 = 18; once the primary ends, they harm no
            // more.
            thief.SendMessage("ActivatePrimaryAbility");
            Dash(82, 1);
            thief.SendMessage("DeactivatePrimaryAbility");
            Dash(82, 1);

            // Turning the camera child to 90° yaw sets the direction the dash turns toward.
            p[0].transform.Find("Camera").localRotation = Quaternion.Euler(0, 90, 0);
            thief.SendMessage("ActivateSecondaryAbility");
            // After one fixed step of phase one, the body is held still and the root has turned
            // part of the way, strictly between 1° and 89°, while nothing harms yet.
            Host.Frame(Time.fixedDeltaTime);
            Assert.Equal(Vector3.zero, body.velocity);
            Assert.InRange(p[0].transform.eulerAngles.y, 1f, 89f);
            Dash(82, 1);

            // Phase two launches the body at 24 units per second along the facing read at that
            // moment.
            thief.SendMessage("SecondaryMovePhaseTwo");
            Vector3 facing = p[0].transform.forward;
            Host.Frame(Time.fixedDeltaTime);
            Assert.True(Vector3.Distance(facing * 24, body.velocity) < 0.001f);
            // Each sword deals 6 base times the secondary multiplier 2.
            Dash(58, 0);
            // 82 − 2 × 12 = 58 empties the key count, and the knocked key is a single
            // KeyObjectCollider one unit above the thief child.
            var dropped = Assert.Single(Object.FindObjectsOfType<KeyObjectCollider>());
            Assert.Equal(thief.transform.position + Vector3.up, dropped.transform.position);

            thief.SendMessage("DeactivateSecondaryAbility");
            // With the secondary over, a fresh key stays put and health stays at 58.
            keys.SetKeyCount(1);
            Dash(58, 1);

            var sword = p[1].GetComponentInChildren<WarriorAttackManager>();
            // Now the warrior strikes the thief: during the dodge its 70 is untouched, and after
            // it 70 − 15 = 55.
            Child(p[1]).SendMessage("ActivatePrimaryAbility");
            thief.SendMessage("ActivateTertiaryAbility");
            Touch(sword.Sword, p[0]);
            Assert.Equal(70f, Health(p[0]));
            thief.SendMessage("DeactivateTertiaryAbility");
            Touch(sword.Sword, p[0]);
            Assert.Equal(55f, Health(p[0]));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AnEnemyHitByTheIceShardsParticlesTurnsOnTheWitch()
        {
            var p = Spawn("Witch");
            var enemy = Human();
            // Pressing the secondary creates the IceShard, and one frame later its particle
            // collision is faked through SendMessage.
            Child(p[0]).SendMessage("ActivateSecondaryAbility");
            Host.Frame();
            GameObject.Find("IceShard(Clone)").SendMessage("OnParticleCollision", enemy);
            // 50 − 13.5 = 36.5, the shard's damage taken from the Human's full health.
            Assert.Equal(36.5f, Health(enemy));
            Assert.Same(p[0], enemy.GetComponent<EnemyController>().Get("target"));
        }

        [Fact]
        public void WitchFiresOnReleaseHoldsAnIceShardAheadAndHidesInvulnerableDuringHerTertiary()
        {
            var p = Spawn("Witch");
            var witch = Child(p[0]);
            var attacks = witch.GetComponent<WitchAttackManager>();
            // Turning the root to 90° yaw points the shots and the held shard along +x.
            p[0].transform.rotation = Quaternion.Euler(0, 90, 0);

            witch.SendMessage("ActivatePrimaryAbility");
            Assert.Empty(Shots());
            witch.SendMessage("DeactivatePrimaryAbility");
            // The fireball appears only on release: damage 18, fire type, flying along the
            // camera's forward.
            var fireball = Assert.Single(Shots());
            Assert.Equal(18f, fireball.GetComponent<Harmful>().Damage);
            Assert.Equal(DamageType.Fire, fireball.GetComponent<Harmful>().DamageType);
            Assert.True(Angle(CameraForward(p[0]), fireball.GetComponent<Rigidbody>().velocity) < 0.1f);

            witch.SendMessage("ActivateSecondaryAbility");
            var ice = GameObject.Find("IceShard(Clone)");
            // The shard is held at (5, 0, 0) along the +x facing and is harmful from the moment of
            // the press.
            Assert.True(Vector3.Distance(new Vector3(5, 0, 0), ice.transform.position) < 0.001f);
            Assert.True(ice.GetComponent<Harmful>().CurrentlyHarmful);
            Assert.Equal(13.5f, ice.GetComponent<Harmful>().Damage);
            witch.SendMessage("DeactivateSecondaryAbility");
            // Releasing the secondary removes the shard within one frame.
            Host.Frame();
            Assert.Null(GameObject.Find("IceShard(Clone)"));

            var hidden = new Renderer[] { witch.GetComponentInChildren<SkinnedMeshRenderer>(), attacks.staff };
            // During the tertiary, the body mesh and the staff stop rendering and
            // DamageSystem.isInvul is set; releasing restores both.
            witch.SendMessage("ActivateTertiaryAbility");
            Assert.All(hidden, r => Assert.False(r.enabled));
            Assert.True(p[0].GetComponent<DamageSystem>().isInvul);
            witch.SendMessage("DeactivateTertiaryAbility");
            Assert.All(hidden, r => Assert.True(r.enabled));
            Assert.False(p[0].GetComponent<DamageSystem>().isInvul);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AHitLowersTheOthersHealthAndBarByItsDamageAndEveryChainedMessage()
        {
            var p = Spawn("Warrior", "Warrior");
            var attacks = Child(p[0]).GetComponent<WarriorAttackManager>();
            // Replaces the sword's base message with a chain of 4 then 1. The hit takes the 15 a
            // primary sword hit deals elsewhere plus both links: 100 − 15 − 4 − 1 = 80. The health
            // bar's slider shows the same 80.
            attacks.BaseMessage = new DamageCombatMessage { Damage = 4, RootMessage = new DamageCombatMessage { Damage = 1 } };
            Child(p[0]).SendMessage("ActivatePrimaryAbility");
            Touch(attacks.Sword, p[1]);
            Assert.Equal(80f, Health(p[1]));
            Assert.Equal(80f, p[1].GetComponent<HealthSystem>().healthBar.slider.value);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void HarmSkipsItsOwnerIgnoredTagsWeaponsImmuneObjectsAndInvulnerableTargets()
        {
            var p = Spawn("Warrior", "Warrior");
            var attacks = Child(p[0]).GetComponent<WarriorAttackManager>();
            Child(p[0]).SendMessage("ActivatePrimaryAbility");
            // A BoxCollider tagged Immune, parented under the target player's root.
            var shield = Builders.Obj("Shield", p[1].transform, "Immune").Add<BoxCollider>();

            // These touches must all do nothing: the sword's own owner, the immune shield, the
            // other warrior's sword collider, the target while IgnoreTag is Player, and the target
            // while invulnerable.
            Touch(attacks.Sword, p[0]);
            Touch(attacks.Sword, shield);
            Touch(attacks.Sword, p[1].GetComponentInChildren<WarriorAttackManager>().Sword.GetComponent<BoxCollider>());
            attacks.Sword.IgnoreTag = "Player";
            Touch(attacks.Sword, p[1]);
            attacks.Sword.IgnoreTag = null;
            p[1].GetComponent<DamageSystem>().isInvul = true;
            Touch(attacks.Sword, p[1]);
            Assert.Equal(100f, Health(p[0]));
            Assert.Equal(100f, Health(p[1]));
            p[1].GetComponent<DamageSystem>().isInvul = false;
            // With nothing left in the way, the same touch now takes 100 − 15 = 85.
            Touch(attacks.Sword, p[1]);
            Assert.Equal(85f, Health(p[1]));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AnEnemyHitByAPlayerTurnsOnThemAndItsBarColourFollowsTheGradient()
        {
            var p = Spawn("Warrior");
            var enemy = Human();
            // One frame sets up the enemy's bar, which is green at full health.
            Host.Frame();
            var bar = enemy.GetComponentInChildren<EnemyHealthBar>();
            Assert.Equal(Color.green, bar.fill.color);

            var attacks = Child(p[0]).GetComponent<WarriorAttackManager>();
            Child(p[0]).SendMessage("ActivatePrimaryAbility");
            Touch(attacks.Sword, enemy.GetComponent<BoxCollider>());
            // 50 − 15 = 35 leaves 35/50 = 0.7 of full health, so the fill sits 70% of the way from
            // red to green; only r and g are compared, to 3 places.
            Assert.Equal(35f, Health(enemy));
            Assert.Equal(35f, bar.slider.value);
            Color expected = Color.Lerp(Color.red, Color.green, 0.7f);
            Assert.Equal(expected.r, bar.fill.color.r, 3);
            Assert.Equal(expected.g, bar.fill.color.g, 3);
            // The hit also turns the enemy on the attacking player's root and sets the detected
            // flag on its Animator.
            Assert.Same(p[0], enemy.GetComponent<EnemyController>().Get("target"));
            Assert.True(enemy.GetComponent<Animator>().GetBool("detected"));
            // A raised maximum lets healing go up to it.
            enemy.GetComponent<HealthSystem>().SetMaxHealth(80);
            // Healing 100 from 35 would reach 135 but stops at 80, and the bar follows.
            enemy.GetComponent<HealthSystem>().Heal(100);
            Assert.Equal((80f, 80f), (Health(enemy), bar.slider.value));
            // Three more frames with the enemy now chasing must log no errors.
            Host.Frames(3);
            Assert.Empty(Host.Errors);
        }
    }
}
