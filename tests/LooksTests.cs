/*
 * Checks the game's sound, rotation, UI and small helper components through the engine Host. Each
 * test loads a scene, spawns prefabs or builds objects inside Host.Build, and steps frames or
 * seconds. It then asserts on transforms, audio sources, volumes saved in PlayerPrefs, and
 * Host.Errors. Near, Turned, Spawn and Warrior are shared helpers. Warrior saves an SFX volume of
 * 0.6 before it spawns, so the character's sources pick that value up. Several tests also assert
 * that Host.Errors is empty, so a logged exception fails them even when every other assert passes.
 */
using System.Linq;
using Example;
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using ValneTix.ModernMenu;
using Xunit;
using static Example.Builders;

namespace Game.Tests
{
    public class LooksTests : EngineTest
    {
        /// <summary>
        /// Passes when the two points are within a thousandth of a unit; the message prints both
        /// values so a failure reads as expected vs actual.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, expected + " vs " + actual);

        /// <summary>
        /// Compares by quaternion angle rather than by eulerAngles, so equivalent rotations such as
        /// 0 and 360 degrees still match; the tolerance is 0.05 degrees.
        /// </summary>
        private static void Turned(Vector3 euler, Transform t) => Assert.True(Quaternion.Angle(Quaternion.Euler(euler), t.localRotation) < 0.05f, t.localRotation.eulerAngles + "");

        private static GameObject Spawn(string prefab) => Object.Instantiate(Resources.Load<GameObject>(prefab));

        /// <summary>
        /// Returns the CharacterSFX on the spawned player's Warrior child plus its first two
        /// AudioSources: the later asserts treat the first as the walk source and the second as the
        /// one every other clip plays on. Needs at least two sources on that child.
        /// </summary>
        private static (CharacterSFX, AudioSource walk, AudioSource other) Warrior()
        {
            PlayerPrefs.SetFloat("SFXVolume", 0.6f);
            // Offline mode lets the networked player prefab spawn without a connection.
            PhotonNetwork.OfflineMode = true;
            GameObject warrior = SpawnPlayer("Warrior", Vector3.zero).transform.Find("Warrior").gameObject;
            // One frame passes so the sources can read the saved 0.6 before the caller inspects
            // them.
            Host.Frame();
            AudioSource[] sources = warrior.GetComponents<AudioSource>();
            return (warrior.GetComponent<CharacterSFX>(), sources[0], sources[1]);
        }

        [Fact]
        public void MenuSoundsTakeTheSavedVolumesAndThePreviewPlaysOncePerChange()
        {
            // Nothing saved yet: full volume.
            Host.LoadScene("MainMenu");
            Host.Frame();
            // With no volumes saved yet, both sources default to 1.
            Assert.Equal((1f, 1f), (GameObject.Find("MenuMusic").GetComponent<AudioSource>().volume, GameObject.Find("ButtonSounds").GetComponent<AudioSource>().volume));
            PlayerPrefs.SetFloat("MusicVolume", 0.4f);
            PlayerPrefs.SetFloat("SFXVolume", 0.7f);
            // Reloading the scene makes the menu read the newly saved 0.4 and 0.7.
            Host.LoadScene("MainMenu");
            Host.Frame();
            GameObject menuMusic = GameObject.Find("MenuMusic");
            AudioSource[] music = menuMusic.GetComponents<AudioSource>();
            AudioSource click = GameObject.Find("ButtonSounds").GetComponent<AudioSource>();
            var check = menuMusic.GetComponent<CheckMusicVolume>();
            var manager = menuMusic.GetComponent<MusicManager>();
            // music[0] is the 2D music source; music[1] is the SFX preview, which stays idle and
            // non-looping until a volume change.
            Assert.Equal((0.4f, 0f), (music[0].volume, music[0].spatialBlend));
            Assert.False(music[1].loop || music[1].isPlaying);
            Assert.Equal(0.7f, click.volume);

            PlayerPrefs.SetFloat("MusicVolume", 0.2f);
            // Both CheckMusicVolume and MusicManager reread MusicVolume from PlayerPrefs on
            // demand, so either call updates the same source.
            check.UpdateMusicVolume();
            Assert.Equal(0.2f, music[0].volume);
            PlayerPrefs.SetFloat("MusicVolume", 0.1f);
            manager.UpdateVolume();
            Assert.Equal(0.1f, music[0].volume);

            PlayerPrefs.SetFloat("SFXVolume", 0.5f);
            // Two changes in a row still give one preview play, because the first play has not
            // finished.
            check.UpdateSFXVolume();
            check.UpdateSFXVolume();
            click.GetComponent<CheckSFXVolume>().UpdateVolume();
            Assert.Equal((0.5f, 0.5f), (music[1].volume, click.volume));
            Assert.Single(music[1].played);
            // The preview has played through (1 s), so the next change plays it again.
            Host.Run(3f);
            check.UpdateSFXVolume();
            Assert.Equal(2, music[1].played.Count);

            // ChangeSong swaps the clip on the music source itself.
            var song = Asset<AudioClip>("Battle");
            manager.ChangeSong(song);
            Assert.Same(song, music[0].clip);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void QuitButtonAsksToEndAndTheQuitStateUnloadsUnusedAssetsOnStart()
        {
            Host.LoadScene("MainMenu");
            // The unload happens on the first frame after the load, not inside LoadScene, so the
            // count goes from 0 to 1.
            Assert.Equal(0, Host.UnloadUnusedAssetsCalls);
            Host.Frame();
            Assert.Equal(1, Host.UnloadUnusedAssetsCalls);
            Assert.False(Host.QuitRequested);
            // Quit only sets the host's quit request; the test checks nothing else changes.
            Object.FindObjectOfType<QuitButton>().Quit();
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void CharacterSoundsPlayAtTheSavedVolumeWithAttackClipsInTurn()
        {
            var (sfx, walk, other) = Warrior();
            GameObject character = sfx.gameObject;
            // Both sources took the 0.6 that Warrior saved.
            Assert.Equal((0.6f, 0.6f), (walk.volume, other.volume));
            character.SendMessage("PlayWalkSound");
            Assert.True(walk.isPlaying && walk.loop);
            Assert.Same(sfx.walkSound, walk.clip);
            character.SendMessage("StopWalkSound");
            Assert.False(walk.isPlaying);

            // With three attack clips, four plays cycle through 0, 1, 2 and wrap back to 0; the
            // jump and skill clips then play on the same shared source in call order.
            for (int i = 0; i < 4; i++) character.SendMessage("PlayPrimaryAttackSound");
            character.SendMessage("PlayJumpSound");
            character.SendMessage("PlaySkillSound");
            AudioClip[] attacks = sfx.primaryAttackSounds;
            Assert.Equal(new[] { attacks[0], attacks[1], attacks[2], attacks[0], sfx.jumpSound, sfx.skillSound }, other.played);
            // Nothing saved yet: full volume.
            PlayerPrefs.DeleteAll();
            GameObject archer = SpawnPlayer("Archer", Vector3.one);
            Host.Frame();
            Assert.All(archer.transform.Find("Archer").GetComponents<AudioSource>(), s => Assert.Equal(1f, s.volume));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void MissingOrDestroyedCharacterClipsPlayNothing()
        {
            var (sfx, walk, other) = Warrior();
            // Unity's equality treats destroyed clips as null, so destroyed clips, a null clip and
            // an empty attack array all count as missing here.
            Object.Destroy(sfx.walkSound);
            Object.Destroy(sfx.skillSound);
            sfx.jumpSound = null;
            sfx.primaryAttackSounds = new AudioClip[0];
            // Object.Destroy takes effect at the end of the frame, so a frame passes before any
            // sound is requested.
            Host.Frame();
            // Every message, StopWalkSound included, must run with nothing playing and no error
            // logged.
            foreach (string sound in new[] { "PlayWalkSound", "PlaySkillSound", "PlayJumpSound", "PlayPrimaryAttackSound", "StopWalkSound" })
                sfx.gameObject.SendMessage(sound);
            Assert.False(walk.isPlaying);
            Assert.Empty(walk.played.Concat(other.played));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void EnemyHealthBarTurnsWithThePlayersCameraAsItLooksAround()
        {
            PhotonNetwork.OfflineMode = true;
            // The maze scene reads mapSize, so a valid size is saved before loading it.
            PlayerPrefs.SetString("mapSize", "7");
            GameObject player = SpawnPlayer("Warrior", Vector3.zero);
            Host.LoadScene(MazeScene);
            Transform bar = Spawn("EnemyHealthBar").transform.Find("Bar");
            Host.Frame();
            Transform cam = player.GetComponentInChildren<Camera>().transform;
            Vector3 before = cam.forward;
            var look = player.GetComponentInChildren<Player3rdPersonCamera>();
            // Sixty frames of steady rightward look input turn the camera more than 30 degrees,
            // which gives the bar something to follow.
            for (int i = 0; i < 60; i++)
            {
                look.OnLook(In(new Vector2(1, 0)));
                Host.Frame();
            }
            Assert.True(Angle(before, cam.forward) > 30);
            // The bar faces the same way as the camera, to within a hundredth of a degree.
            Assert.True(Angle(cam.forward, bar.forward) < 0.01f);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void MenuCameraLooksAtTheEnemyAndMovesRight()
        {
            Host.LoadScene("MainMenu");
            Transform cam = GameObject.Find("Main Camera").transform;
            // The enemy position and the camera's start are read before the first frame moves the
            // camera.
            Vector3 enemy = GameObject.FindGameObjectWithTag("Enemy").transform.position, start = cam.position;
            Host.Frame();
            Assert.True(Angle(enemy - cam.position, cam.forward) < 0.1f);
            // After one frame the camera has moved a sixtieth of a unit along its own right axis,
            // using the rotation it has after turning to the enemy.
            Near(start + cam.rotation * Vector3.right / 60f, cam.position);
        }

        [Fact]
        public void ArrowKeysTurnThePointLightAtAHundredDegreesASecondAndCancelOut()
        {
            Transform light = null;
            Host.Build(() => light = Obj("PointLight").Add<PointLight>().transform);
            // Holding LeftArrow alone for 0.5 s at 100 degrees per second gives 50 degrees of yaw.
            Host.SetKey(KeyCode.LeftArrow, true);
            Host.Run(0.5f);
            Turned(new Vector3(0, 50, 0), light);
            // With both arrows held the turns cancel, so the yaw stays at 50.
            Host.SetKey(KeyCode.RightArrow, true);
            Host.Run(0.5f);
            Turned(new Vector3(0, 50, 0), light);
            // Right alone for 0.2 s turns back 20 degrees: 50 - 20 = 30.
            Host.SetKey(KeyCode.LeftArrow, false);
            Host.Run(0.2f);
            Turned(new Vector3(0, 30, 0), light);
        }

        [Fact]
        public void KeysAndGoblinArrowsSpinAtFortyFiveDegreesASecond()
        {
            Transform key = Spawn("Pedestal0").transform.Find("Key");
            GameObject arrow = Spawn("GoblinArrow");
            arrow.GetComponent<ArrowController>().enabled = false; // its flight also pitches the mesh
            // One second at 45 degrees per second: the key spins about x and the arrow's mesh
            // about y.
            Host.Run(1f);
            Turned(new Vector3(45, 0, 0), key);
            Turned(new Vector3(0, 45, 0), arrow.transform.Find("Mesh"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void IconPreviewMakesOneIconPerSpriteAndInactiveUiTakesNoRaycasts()
        {
            Sprite[] sprites = { Asset<Sprite>("a"), Asset<Sprite>("b"), Asset<Sprite>("c") };
            IconPreview preview = null;
            ICanvasRaycastFilter filter = null;
            Host.Build(() =>
            {
                (preview = Obj("IconPreview").Add<IconPreview>()).icons = sprites;
                // The button is a child of the preview, and the icon list below skips the first
                // child, so only the generated icons are checked.
                filter = Obj("Button", preview.transform).Add<IgnoreUiRaycastWhenInactive>();
            });
            var icons = preview.transform.Cast<Transform>().Skip(1).ToList();
            Assert.Equal(new[] { "icon0", "icon1", "icon2" }, icons.Select(t => t.name));
            Assert.All(icons, t => Assert.IsType<RectTransform>(t));
            Assert.Equal(sprites, icons.Select(t => t.GetComponent<Image>().sprite));

            // The filter accepts raycasts while its hierarchy is active and rejects them once the
            // parent preview is deactivated; the position plays no part in this.
            Assert.True(filter.IsRaycastLocationValid(Vector2.zero, null));
            preview.gameObject.SetActive(false);
            Assert.False(filter.IsRaycastLocationValid(Vector2.zero, null));
        }

        [Fact]
        public void DebugTilePlacerLaysItsTilesRowByRowInAGrid()
        {
            // Six tile prefabs fill a grid of 2 rows by 3 columns with a 10-unit wall length.
            GameObject[] tiles = Enumerable.Range(0, 6).Select(i => Resources.Load<GameObject>("Tile" + i)).ToArray();
            Host.Build(() =>
            {
                var placer = Obj("Placer").Add<DebugTilePlacer>();
                (placer.Rows, placer.Columns, placer.WallLength, placer.Tiles) = (2, 3, 10f, tiles);
            });
            Host.Frame();
            // All placed tiles share the first clone's parent, and their child order must match
            // the Tiles array.
            var placed = GameObject.Find("Tile0(Clone)").transform.parent.Cast<Transform>().ToList();
            Assert.Equal(tiles.Select(t => t.name + "(Clone)"), placed.Select(t => t.name));
            // Tile i sits in column i % 3 and row i / 3, measured from tile 0. For example, tile 4
            // is at (10, 0, 10) from tile 0, so rows advance along z.
            for (int i = 0; i < 6; i++) Near(placed[0].position + new Vector3(10 * (i % 3), 0, 10 * (i / 3)), placed[i].position);
            Assert.All(placed, t => Assert.True(t.localScale == Vector3.one));
        }

        [Fact]
        public void NavmeshGeneratorBuildsItsSurfaceOnStart()
        {
            NavMeshAgent agent = null;
            Host.Build(() =>
            {
                var ground = Obj("Ground");
                // The generator is handed the surface to build; before the first frame no NavMesh
                // exists, so the agent starts off it.
                ground.Add<NavmeshGenerator>().surface = ground.Add<NavMeshSurface>();
                agent = Obj("Agent").Add<NavMeshAgent>();
            });
            Assert.False(agent.isOnNavMesh);
            Host.Frame();
            Assert.True(agent.isOnNavMesh);
        }

        [Fact]
        public void TestBallIsPushedByMoveInputWithTheCameraFollowingOnXAndZ()
        {
            Rigidbody ball = null;
            Transform cam = null;
            Host.Build(() =>
            {
                (cam = Obj("Camera").Add<Camera>().transform).position = new Vector3(0, 10, -5);
                ball = Obj("Ball").Add<Rigidbody>();
                ball.gameObject.Add<player_test>();
            });
            // Move input (1, 0.5) maps onto x and z. After one fixed step the velocity is (0.2, 0,
            // 0.1), and after a second step it doubles to (0.4, 0, 0.2), so each physics step adds
            // to the velocity rather than setting it.
            ball.gameObject.SendMessage("OnMove", new InputValue(new Vector2(1, 0.5f)));
            Host.Frame(Time.fixedDeltaTime);
            Near(new Vector3(0.2f, 0, 0.1f), ball.velocity);
            // Moving the ball shows that the camera copies its x and z while keeping a height of
            // 10, giving (3, 10, 4) with the initial -5 z offset gone.
            ball.transform.position = new Vector3(3, 1, 4);
            Host.Frame(Time.fixedDeltaTime);
            Near(new Vector3(0.4f, 0, 0.2f), ball.velocity);
            Near(new Vector3(3, 10, 4), cam.position);
        }

        [Fact]
        public void ChannelClickShowsItInTheChatPanelAndAppIdWarningShowsUntilOneIsSet()
        {
            ChatGui chat = null;
            ChannelSelector selector = null;
            Text warning = null;
            Host.Build(() =>
            {
                (chat = Obj("ChatGui").Add<ChatGui>()).CurrentChannelText = Obj("Channel", chat.transform).Add<Text>();
                selector = Obj("Selector").Add<ChannelSelector>();
                Obj("Label", selector.transform).Add<Text>();
                Obj("Checker").Add<ChatAppIdCheckerUI>().Description = warning = Obj("Description").Add<Text>();
                Obj("CheckerWithoutText").Add<ChatAppIdCheckerUI>();
            });
            // The channel reaches the chat panel only when the selector is clicked.
            selector.SetChannel("Region");
            selector.OnPointerClick(new PointerEventData());
            Assert.Equal("Region", chat.CurrentChannelText.text);

            Host.Frame();
            // With no chat app id set, the warning shows; once one is set, the next frame clears
            // it to an empty string. The checker with no Description must update without logging
            // errors.
            Assert.StartsWith("<Color=Red>WARNING:</Color>", warning.text);
            PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat = "chat-id";
            Host.Frame();
            Assert.Equal("", warning.text);
            Assert.Empty(Host.Errors);
        }
    }
}
