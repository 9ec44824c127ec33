using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Com.MyCompany.MyGame;
using ValneTix.ModernMenu;

namespace Example
{
    public static partial class Builders
    {
        /// <summary>
        /// Each name is at once the GameObject name, the sprite asset, the prefab path under
        /// Credits/ and the key Loadscreen sets on LoadscreenManager, so a new entry needs all
        /// four.
        /// </summary>
        public static readonly string[] CreditImages = { "OSU", "CSE", "Unity", "groupLogo", "Garnono", "Tortefen", "Eltelor", "Lorbevex", "Seldador" };
        /// <summary>
        /// Order and spelling matter: the selector's models follow this order, Program matches its
        /// argument against these names, and each name must also be a class child of
        /// PlayerCharacter.
        /// </summary>
        public static readonly string[] ClassNames = { "Warrior", "Archer", "Thief", "Witch" };
        /// <summary>
        /// These become GameObject names; Program finds "name" and "description" with
        /// GameObject.Find and reads their text.
        /// </summary>
        public static readonly string[] StatsTexts = { "name", "hp", "speed", "attack", "defense", "description" };

        /// <summary>
        /// Prefabs are registered before the scenes. The class models are made before the selector
        /// because it loads them back through Resources.Load by the same paths.
        /// </summary>
        private static void RegisterMenus()
        {
            foreach (string credit in CreditImages) Prefab(Obj(credit), "Credits/" + credit).Add<Image>().sprite = Asset<Sprite>(credit);
            Prefab(Obj("IceFloor"));
            Prefab(Obj("IceWall"));
            GameObject roomListing = Prefab(Obj("RoomListing"));
            roomListing.Add<RoomListing>().Set("_text", Obj("Text", roomListing.transform).Add<TextMeshProUGUI>());
            GameObject playerListing = Prefab(Obj("PlayerListing"));
            playerListing.Add<PlayerListing>().Set("_text", Obj("Text", playerListing.transform).Add<TextMeshProUGUI>());
            foreach (string className in ClassNames) Prefab(Obj(className), "Models/" + className).Add<Animator>();
            GameObject selector = Prefab(Obj("CharacterSelector"));
            selector.Add<PhotonView>();
            var controller = selector.Add<CharacterSelectUIController>();
            Obj("Characters", selector.transform);
            controller.characterArray = System.Array.ConvertAll(ClassNames, n => Resources.Load<GameObject>("Models/" + n));
            // Both fields get the same array of the four loaded models.
            controller.characterClassArray = controller.characterArray;
            controller.btn_left = Obj("Left", selector.transform).Add<Button>();
            controller.btn_right = Obj("Right", selector.transform).Add<Button>();
            controller.btn_ready = Obj("Ready", selector.transform).Add<Button>();
            controller.btn_start = Obj("Start", selector.transform).Add<Button>();
            controller.txt_Ready = Obj("ReadyText", selector.transform, active: false).Add<TextMeshProUGUI>();
            controller.animController = Asset<RuntimeAnimatorController>("Selection");

            // These are the names that Host.LoadScene and SceneManager.LoadScene use in Program.
            Host.RegisterScene("Loadscreen", Loadscreen);
            Host.RegisterScene("MainMenu", MainMenu);
            Host.RegisterScene("CharacterSelection", CharacterSelection);
        }

        public static void Loadscreen()
        {
            var manager = Obj("LoadscreenManager").Add<LoadscreenManager>();
            Transform canvas = Obj("Canvas").Add<Canvas>().transform;
            manager.pictureObj = Obj("Picture", canvas);
            manager.loadingText = Obj("LoadingText", canvas).Add<Text>();
            manager.progressBar = Obj("ProgressBar", canvas).Add<Image>();
            manager.pictureText = Obj("PictureText", canvas).Add<Text>();
            manager.sound = manager.gameObject.Add<AudioSource>();
            manager.sound.clip = Asset<AudioClip>("LoadingMusic");
            manager.sound.clip.length = 60f;
            // Reads back the credit prefabs made in RegisterMenus, so registration must come
            // first; each credit name is also the member key passed to Set.
            foreach (string credit in CreditImages) manager.Set(credit, Resources.Load<GameObject>("Credits/" + credit).GetComponent<Image>());
        }

        public static void MainMenu()
        {
            var environment = Obj("Environment").Add<CreateMainMenuEnvironment>();
            environment.iceFloorPrefab = Resources.Load<GameObject>("IceFloor");
            environment.iceWallPrefab = Resources.Load<GameObject>("IceWall");
            // The camera below stands 30 units along z and 10 above this enemy: (40, 10, -30)
            // minus (40, 0, -60) is (0, 10, 30).
            Obj("MenuEnemy", tag: "Enemy").transform.position = new Vector3(40, 0, -60);
            GameObject camera = Obj("Main Camera", tag: "MainCamera");
            camera.transform.position = new Vector3(40, 10, -30);
            camera.Add<Camera>();
            camera.Add<AudioListener>();
            camera.Add<CameraRotator>();

            Transform canvas = Obj("Canvas").Add<Canvas>().transform;
            // Program passes the key "NicknameField" to Get to type into this field;
            // "MapSizeField" works the same way.
            Obj("Nickname", canvas).Add<EnterNickname>().Set("NicknameField", Obj("NicknameField", canvas).Add<TMP_InputField>());
            Obj("MapSize", canvas).Add<EnterMapSize>().Set("MapSizeField", Obj("MapSizeField", canvas).Add<TMP_InputField>());
            GameObject music = Obj("MenuMusic");
            music.Add<AudioSource>().clip = Asset<AudioClip>("MenuSong");
            // MenuMusic carries two AudioSources: the menu song first, then this one-second
            // preview.
            var preview = music.Add<AudioSource>();
            preview.clip = Asset<AudioClip>("SoundPreview");
            preview.clip.length = 1f;
            music.Add<CheckMusicVolume>();
            music.Add<MusicManager>();
            GameObject buttonSounds = Obj("ButtonSounds");
            buttonSounds.Add<AudioSource>().clip = Asset<AudioClip>("Click");
            buttonSounds.Add<CheckSFXVolume>();
            var howToPlay = Obj("HowToPlay", canvas).Add<HowToPlay>();
            foreach (string page in new[] { "firstPage", "secondPage", "thirdPage", "fourthPage" }) howToPlay.Set(page, Obj(page, howToPlay.transform, active: false));
            Obj("Quit", canvas).Add<QuitButton>();
            Obj("QuitState").Add<QuitStateScript>();

            // The online menu starts inactive, and so does the current-room canvas below it.
            GameObject online = Obj("OnlineMenu", canvas, active: false);
            online.Add<OnlineMenu>();
            var rooms = Obj("Rooms", online.transform).Add<RoomsCanvases>();
            var createOrJoin = Obj("CreateOrJoinRoomCanvas", rooms.transform).Add<CreateOrJoinRoomCanvas>();
            var createRoom = Obj("CreateRoom", createOrJoin.transform).Add<CreateRoom>();
            createRoom.Set("_roomName", Obj("RoomName", createRoom.transform).Add<TextMeshProUGUI>());
            var roomList = Obj("RoomListings", createOrJoin.transform).Add<RoomListingsMenu>();
            // Set returns its target, so calls chain. The listing is the component on the
            // registered prefab, not a scene object.
            roomList.Set("_content", Obj("Content", roomList.transform).transform).Set("_roomListing", Resources.Load<GameObject>("RoomListing").GetComponent<RoomListing>());
            createOrJoin.Set("_createRoom", createRoom).Set("_roomListingsMenu", roomList);
            var currentRoom = Obj("CurrentRoomCanvas", rooms.transform, active: false).Add<CurrentRoomCanvas>();
            var playerList = Obj("PlayerListings", currentRoom.transform).Add<PlayerListingsMenu>();
            playerList.Set("_content", Obj("Content", playerList.transform).transform).Set("_playerListing", Resources.Load<GameObject>("PlayerListing").GetComponent<PlayerListing>());
            currentRoom.Set("_playerListingsMenu", playerList).Set("_leaveRoom", Obj("LeaveRoom", currentRoom.transform).Add<LeaveRoom>());
            currentRoom.Set("helpText", Obj("HelpText", currentRoom.transform).Add<TextMeshProUGUI>());
            rooms.Set("_createOrJoinRoomCanvas", createOrJoin).Set("_currentRoomCanvas", currentRoom);
            Obj("Theme").Add<FlexibleUI>().themeController = Asset<FlexibleUIData>("MenuTheme");
        }

        public static void CharacterSelection()
        {
            Obj("GameManager").Add<InstantiateCharacter>();
            Obj("Multiplayer").Add<MultiplayerManager>();
            GameObject stats = Obj("PlayerStats");
            foreach (string stat in StatsTexts)
            {
                // Each stat object is tagged StatsText. Name and description get text; the rest
                // get a slider out of 100.
                GameObject text = Obj(stat, stats.transform, "StatsText");
                if (stat == "name" || stat == "description") text.Add<TextMeshProUGUI>();
                else Obj("Slider", text.transform).Add<Slider>().maxValue = 100;
            }
            // Makes this client's own selector when the scene starts; Back leaves for MainMenu.
            Obj("GameNetworkManager").Add<GameNetworkManager>();
            Obj("LeaveRoomManager").Add<LeaveRoomManager>();
        }
    }
}
