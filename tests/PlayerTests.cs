/*
 * Drives spawned player characters through simulated frames and checks their movement, abilities,
 * health, death, keys and the lock that ends a match. Each test spawns characters through the
 * SpawnOnFloor helper inherited from EngineTest and feeds input straight to component handlers.
 * Time advances through Host.Frame for single steps and Host.Run for spans of seconds, so the
 * cooldown, regrowth, respawn and return windows are tested by stepping just before and just after
 * each boundary. Most tests end by requiring Host.Errors to be empty.
 */
using System.Linq;
using Cinemachine;
using Example;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests share the EngineTest base, which supplies Host, In and SpawnOnFloor; each test builds
    /// its own players and scene objects.
    /// </summary>
    public class PlayerTests : EngineTest
    {
        /// <summary>
        /// SpawnOnFloor takes one or more class names and returns the spawned objects in that
        /// order, so the first element is the only player here.
        /// </summary>
        private static GameObject Spawn(string className) => SpawnOnFloor(className)[0];

        /// <summary>
        /// The child MeshCollider is the collider handed to OnTriggerEnter, which is how the tests
        /// make a player touch keys and the lock.
        /// </summary>
        private static Collider Body(GameObject player) => player.GetComponentInChildren<MeshCollider>();

        /// <summary>
        /// Damage enters through the same DamageSystem message path as combat, so health and death
        /// react as they would in a fight.
        /// </summary>
        private static void Hit(GameObject player, float damage)
            => player.GetComponent<DamageSystem>().AddDammage(new DamageCombatMessage { Damage = damage });

        /// <summary>
        /// Cooldowns are read back as the displayed string, so the checks cover the rounding shown
        /// to the player.
        /// </summary>
        private static string Text(CoolDownUI ui) => ui.GetComponent<Text>().text;

        [Fact]
        public void InputsMoveRelativeToTheCameraJumpLookAndStartAnAbilityWithItsCooldown()
        {
            // Both preferences are written before spawning so the camera reads them when it is
            // created.
            PlayerPrefs.SetFloat("Sensitivity", 0.5f);
            PlayerPrefs.SetInt("Inverted", 1);
            var player = Spawn("Warrior");
            var abilities = player.GetComponent<AbilityManager>();
            var body = player.GetComponent<Rigidbody>();
            var look = player.GetComponentInChildren<Player3rdPersonCamera>();
            var freeLook = look.GetComponent<CinemachineFreeLook>();
            look.OnLook(In(new Vector2(3, 4)));
            // 0.6 and 0.8 are the components of (3, 4) divided by its length 5. The X axis expects
            // 0.6 × 180 × sensitivity 0.5 × deltaTime, and the Y axis carries a minus sign because
            // Inverted is 1.
            Assert.Equal(0.6f * 180 * 0.5f * Time.deltaTime, freeLook.m_XAxis.Value, 4);
            Assert.Equal(-0.8f * 0.5f * Time.deltaTime, freeLook.m_YAxis.Value, 4);

            // The camera looks along +x; a held move right runs along -z while the body turns to it.
            freeLook.m_XAxis.Value = 90;
            Host.Frame();
            abilities.OnMove(In(new Vector2(1, 0)));
            // The speed check runs on every one of 50 physics steps, so the velocity has to be
            // exactly (0, 0, -6) from the first step, with no ramp while the body turns.
            for (int i = 0; i < 50; i++)
            {
                Host.Frame(Time.fixedDeltaTime);
                Assert.True(Vector3.Distance(new Vector3(0, 0, -6), body.velocity) < 0.001f);
            }
            // After turning, the body yaw should be about 180 degrees.
            Assert.InRange(player.transform.eulerAngles.y, 179f, 181f);

            // A Started phase comes before the performed press, matching the phases a real jump
            // press produces; the press should set vertical velocity to 10.
            abilities.OnJump(new InputAction.CallbackContext(1f, InputActionPhase.Started));
            abilities.OnJump(In(1f));
            Assert.Equal(10f, body.velocity.y, 3);

            var cooldowns = player.GetComponent<CoolDownManager>();
            abilities.OnPrimaryAttack(In(1f));
            Assert.True(player.GetComponentInChildren<Animator>().GetBool("attacking"));
            Host.Run(0.3f);
            // After 0.3 s the display reads 0.7, so a 1 s cooldown counts down (1.0 − 0.3 = 0.7).
            // After 1.1 s in total it reads 0 and the ability is ready.
            Assert.Equal("0.7", Text(cooldowns.PrimaryAbilityCooldown));
            Assert.False(cooldowns.PrimaryReady);
            Host.Run(0.8f);
            Assert.Equal("0", Text(cooldowns.PrimaryAbilityCooldown));
            Assert.True(cooldowns.PrimaryReady);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ACameraPitchedDownLeavesEveryClassItsFullSpeed()
        {
            foreach (GameObject player in SpawnOnFloor("Warrior", "Archer", "Thief", "Witch"))
            {
                // The camera is pitched 60 degrees down. If forward were not flattened onto the
                // ground, the z speed would drop to cos 60 = 0.5 of MovementSpeed, so the equality
                // checks that pitch is ignored.
                player.GetComponent<AbilityManager>().playerCamera.transform.rotation = Quaternion.Euler(60, 0, 0);
                player.GetComponent<AbilityManager>().OnMove(In(new Vector2(0, 1)));
                Host.Frame(Time.fixedDeltaTime);
                Assert.Equal(player.GetComponentInChildren<CharacterStatsMonoBehaviour>().MovementSpeed, player.GetComponent<Rigidbody>().velocity.z, 3);
            }
        }

        [Fact]
        public void AbilitiesWaitForTheRunningAbilityAndTheirCooldownAirborneAndDeadPlayersCannotAct()
        {
            var player = Spawn("Warrior");
            var abilities = player.GetComponent<AbilityManager>();
            var body = player.GetComponent<Rigidbody>();
            var animator = player.GetComponentInChildren<Animator>();

            // With the Attack state running on layer 1, a secondary press must set abilityLock and
            // leave the trigger unset.
            animator.SetState(1, "Attack");
            Host.Frame(Time.fixedDeltaTime);
            abilities.OnSecondaryAttack(In(1f));
            Assert.True(abilities.abilityLock);
            Assert.False(animator.GetBool("SecondaryAbility"));

            animator.SetState(1, "Idle");
            Host.Frame(Time.fixedDeltaTime);
            abilities.OnSecondaryAttack(In(1f));
            Assert.True(animator.GetBool("SecondaryAbility"));
            // The trigger is cleared by hand, so the second press only sets it again if the
            // cooldown allows; the assertion requires that it does not.
            animator.ResetTrigger("SecondaryAbility");
            Host.Frame(Time.fixedDeltaTime);
            abilities.OnSecondaryAttack(In(1f));
            Assert.False(animator.GetBool("SecondaryAbility"));

            // Placing the player 3 units up makes them airborne, and a jump there must leave
            // vertical velocity at zero.
            player.transform.position = new Vector3(0, 3, 0);
            Host.Frame(Time.fixedDeltaTime);
            abilities.OnJump(In(1f));
            Assert.Equal(0f, body.velocity.y);

            player.transform.position = Vector3.zero;
            // Once dead, move, jump and tertiary inputs must all be ignored: no velocity after a
            // physics step and no trigger.
            player.GetComponent<DeathSystem>().Die();
            abilities.OnMove(In(new Vector2(1, 0)));
            abilities.OnJump(In(1f));
            abilities.OnTertiaryAbility(In(1f));
            Host.Frame(Time.fixedDeltaTime);
            Assert.Equal(Vector3.zero, body.velocity);
            Assert.False(animator.GetBool("TertiaryAbility"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void HealthRegrowsOneTickAtATimeAfterTheQuietSpellUpToTheMaximum()
        {
            var player = Spawn("Warrior");
            var health = player.GetComponent<PlayerHealthSystem>();
            Hit(player, 30);
            // 30 damage leaves 70, and 3.5 s later nothing has regrown. Between 3.5 s and 4.5 s a
            // single tick of 5 lands, giving 75.
            Host.Run(3.5f);
            Assert.Equal(70f, health.currentHealth);
            Host.Run(1f);
            Assert.Equal(75f, health.currentHealth);
            // A new hit restarts the quiet spell: 75 − 5 = 70 holds for 3.5 s. Ten more seconds
            // fill the bar to 100 and stop there, with the slider matching.
            Hit(player, 5);
            Host.Run(3.5f);
            Assert.Equal(70f, health.currentHealth);
            Host.Run(10f);
            Assert.Equal(100f, health.currentHealth);
            Assert.Equal(100f, health.healthBar.slider.value);
        }

        [Fact]
        public void AtZeroHealthThePlayerDiesDropsOneKeyAndRespawnsHealedAtItsPoint()
        {
            var player = Spawn("Warrior");
            var body = player.GetComponent<Rigidbody>();
            var death = player.GetComponent<DeathSystem>();
            var keys = player.GetComponent<PlayerCollision>();
            var animator = player.GetComponentInChildren<Animator>();
            // Two keys are given so the death can drop one and leave one counted.
            keys.SetKeyCount(2);
            player.GetPhotonView().RPC("SetRespawnLocation", RpcTarget.All, new Vector3(3, 1, 3));
            player.transform.position = new Vector3(-2, 0, 0);

            // An overkill still comes back at full health.
            Hit(player, 400);
            Host.Frame(Time.fixedDeltaTime);
            Assert.True(death.isDead);
            Assert.False(body.useGravity);
            Assert.False(body.detectCollisions);
            Assert.False(animator.GetBool("isAlive"));
            Assert.True(animator.GetBool("Die"));
            Assert.Equal(1, keys.keyCount);
            var dropped = Assert.Single(Object.FindObjectsOfType<KeyObjectCollider>());
            // The key drops one unit above the death spot (−2, 0, 0).
            Assert.Equal(new Vector3(-2, 1, 0), dropped.transform.position);

            // The respawn lands between 4.9 s and 5.1 s after the death step, at the point set by
            // the RPC, with physics restored and full health.
            Host.Run(4.9f);
            Assert.True(death.isDead);
            Host.Run(0.2f);
            Assert.False(death.isDead);
            Assert.True(body.useGravity && body.detectCollisions);
            Assert.True(animator.GetBool("isAlive"));
            Assert.Equal(new Vector3(3, 1, 3), player.transform.position);
            Assert.Equal(100f, player.GetComponent<PlayerHealthSystem>().currentHealth);
            Assert.Equal(100f, player.GetComponent<PlayerHealthSystem>().healthBar.slider.value);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AKeyIsCountedDroppedAboveTheSpotReturnsToItsPedestalAndWinsAtTheLock()
        {
            var player = Spawn("Thief");
            // Joining a room lets the test check InRoom and later see the win sequence leave it.
            PhotonNetwork.JoinOrCreateRoom("Room", new RoomOptions(), TypedLobby.Default);
            GameObject pedestal = null, end = null;
            Host.Build(() =>
            {
                pedestal = Object.Instantiate(Resources.Load<GameObject>("Pedestal0"), new Vector3(20, 0, 0), Quaternion.identity);
                end = Object.Instantiate(Resources.Load<GameObject>("EndTile"), new Vector3(0, 0, 20), Quaternion.identity);
                Builders.Obj("LeaveRoomManager").Add<LeaveRoomManager>();
            });
            Host.Frame();
            Assert.True(PhotonNetwork.InRoom);
            var keys = player.GetComponent<PlayerCollision>();
            var pedestalKey = pedestal.transform.Find("Key").gameObject;

            // A plain box collider that is not a player's body must not take the pedestal key.
            pedestalKey.SendMessage("OnTriggerEnter", Builders.Obj("Stone").Add<BoxCollider>());
            Assert.True(pedestalKey.activeSelf);
            pedestalKey.SendMessage("OnTriggerEnter", Body(player));
            Assert.Equal("Key(s): 1", keys.countText.text);
            Assert.False(pedestalKey.activeSelf);

            player.GetPhotonView().RPC("DropKey", RpcTarget.All, new Vector3(1, 0, 2));
            var dropped = player.GetComponent<KeyManager>().eachKey;
            // A dropped key is raised one unit above the given point, so (1, 0, 2) becomes (1, 1,
            // 2).
            Assert.Equal(new Vector3(1, 1, 2), dropped.transform.position);
            Assert.Equal("Key(s): 0", keys.countText.text);
            // The dropped key returns to its pedestal between 9.9 s and 10.1 s, and the dropped
            // copy is hidden then.
            Host.Run(9.9f);
            Assert.False(pedestalKey.activeSelf);
            Host.Run(0.2f);
            Assert.True(pedestalKey.activeSelf);
            Assert.False(dropped.activeSelf);

            // A second drop before the first key is back returns the first and starts its own timer.
            pedestalKey.SendMessage("OnTriggerEnter", Body(player));
            player.GetPhotonView().RPC("DropKey", RpcTarget.All, new Vector3(1, 0, 2));
            dropped = player.GetComponent<KeyManager>().eachKey;
            // The count is restored to one so the player has a key for the second drop.
            keys.SetKeyCount(1);
            Host.Run(5f);
            player.GetPhotonView().RPC("DropKey", RpcTarget.All, new Vector3(3, 0, 4));
            var second = player.GetComponent<KeyManager>().eachKey;
            Assert.False(dropped.activeSelf);
            Assert.True(pedestalKey.activeSelf);
            Host.Run(9.9f);
            Assert.True(second.activeSelf);
            Host.Run(0.2f);
            Assert.False(second.activeSelf);

            var lockCollision = end.GetComponent<LockCollision>();
            // Touching the lock without a key must neither open it nor show a win text. A null
            // text counts as empty.
            end.SendMessage("OnTriggerEnter", Body(player));
            Host.Run(5f);
            Assert.False(lockCollision.animation.GetBool("hasKey"));
            Assert.Equal("", keys.winText.text ?? "");

            pedestalKey.SendMessage("OnTriggerEnter", Body(player));
            end.SendMessage("OnTriggerEnter", Body(player));
            // The winner stays the key holder when a keyless player touches the lock.
            GameObject other = Builders.SpawnPlayer("Warrior", new Vector3(3, 0, 0));
            Host.Frame();
            end.SendMessage("OnTriggerEnter", Body(other));
            Assert.Equal("Key(s): 0", keys.countText.text);
            Assert.True(lockCollision.animation.GetBool("hasKey"));
            Assert.Equal("WinSky", RenderSettings.skybox.name);
            // About 4 s after the win, only the key holder is lifted to y = 50, while the other
            // player stays at 0.
            Host.Run(3.9f);
            Assert.Equal(0f, player.transform.position.y);
            Host.Run(0.2f);
            Assert.Equal((50f, 0f), (player.transform.position.y, other.transform.position.y));
            Assert.Equal("YOU WON!!!", keys.winText.text);
            // Roughly 24 s after the win the room is left, MainMenu loads, and the player object
            // is destroyed, which Unity's == null reports.
            Host.Run(19.8f);
            Assert.True(PhotonNetwork.InRoom);
            Host.Run(0.2f);
            Assert.False(PhotonNetwork.InRoom);
            Assert.Equal("MainMenu", Host.ActiveScene);
            Assert.True(player == null);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheLockKicksItsWinnerOnce()
        {
            var player = Spawn("Warrior");
            GameObject end = null;
            Host.Build(() => end = Object.Instantiate(Resources.Load<GameObject>("EndTile"), new Vector3(0, 0, 20), Quaternion.identity));
            Host.Frame();
            player.GetComponent<PlayerCollision>().SetKeyCount(1);
            end.SendMessage("OnTriggerEnter", Body(player));
            // Log output is captured for 26 s after one winning touch, and the text Kicking must
            // appear exactly once.
            var log = new System.IO.StringWriter();
            Host.Log = log;
            Host.Run(26f);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "Kicking"));
        }
    }
}
