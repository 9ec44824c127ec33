/*
 * Plays the offline flow across scenes: character selection, pause, the generated maze with its
 * portals and the recovery of a falling player. The constructor clears the static class dictionary
 * and stores map prefs for a maze scene of width 9, which the maze then reads, as the width
 * asserts show. Maze() seeds Random so the layout is fixed, spawns a Warrior and frames until an
 * end tile exists. The helpers read state as the player sees it: the carousel's front model and
 * stats panel, tile kinds parsed from clone names, and the body collider used to send trigger
 * messages.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Offline: character selection, pause, the maze, portals and falling off.
    public class LevelTests : EngineTest
    {
        public LevelTests()
        {
            // classDict is static, so entries written by earlier tests would otherwise still be
            // there.
            PlayerManager.classDict.Clear();
            PhotonNetwork.OfflineMode = true;
            PlayerPrefs.SetString("mapType", Builders.MazeScene);
            PlayerPrefs.SetString("mapSize", "9");
        }

        private static CharacterSelectUIController Selection()
        {
            Host.LoadScene("CharacterSelection");
            Host.Frames(2);
            return Object.FindObjectOfType<CharacterSelectUIController>();
        }

        // Turns the carousel; the buttons stay off until the turn is done. Returns the stats panel.
        private static string Turn(CharacterSelectUIController selector, System.Action move)
        {
            // Both arrow buttons go off as soon as a turn begins.
            move();
            Assert.False(selector.btn_left.interactable || selector.btn_right.interactable);
            // Frames until the left button is back on, with a cap of 200 frames so a turn that
            // never ends fails the caller's asserts instead of looping. The panel is joined in
            // StatsTexts order, using each entry's text or, where it has none, its child slider's
            // value.
            for (int i = 0; i < 200 && !selector.btn_left.interactable; i++) Host.Frame();
            return string.Join(" ", Builders.StatsTexts.Select(GameObject.Find)
                .Select(g => g.GetComponent<TextMeshProUGUI>()?.text ?? g.GetComponentInChildren<Slider>().value.ToString()));
        }

        /// <summary>
        /// Degrees between the ring's rotation and a pure yaw of y, so a result under 0.5 means the
        /// ring has turned to y.
        /// </summary>
        private static float RingAngle(CharacterSelectUIController selector, float y)
            => Quaternion.Angle(Quaternion.Euler(0, y, 0), selector.transform.Find("Characters").rotation);

        // The model on screen that stands in front of the ring, facing the camera.
        private static string InFront(CharacterSelectUIController selector)
        {
            // Every model must sit 8 units from the ring centre; the front one is the single model
            // within 0.05 of the point 8 units toward -z from that centre, and Single fails if
            // none or two are there.
            Transform ring = selector.transform.Find("Characters");
            Assert.All(ring.Cast<Transform>(), m => Assert.Equal(8f, m.localPosition.magnitude, 3));
            return ring.Cast<Transform>().Single(m => Vector3.Distance(ring.position + new Vector3(0, 0, -8), m.position) < 0.05f).name;
        }

        // A Warrior spawned the game's way, then the maze level, framed until the maze is placed.
        // Seed 32 gives a maze with all 15 tile kinds.
        private static MazeScript Maze()
        {
            Random.InitState(32);
            Builders.SpawnPlayer("Warrior", Vector3.zero);
            Host.LoadScene(Builders.MazeScene);
            // The cap of 2000 frames makes a maze that never places its end tile fail the later
            // asserts instead of hanging.
            for (int i = 0; i < 2000 && GameObject.Find("EndTile(Clone)") == null; i++) Host.Frame();
            Host.Frame();
            return Object.FindObjectOfType<MazeScript>();
        }

        private static Collider Body => PlayerManager.LocalPlayerInstance.transform.Find("Warrior").GetComponent<MeshCollider>();

        /// <summary>
        /// Removes the leading "Tile" and the trailing "(Clone)", 11 characters in all:
        /// "Tile10(Clone)" is 13 long, so Substring(4, 2) gives 10.
        /// </summary>
        private static int TileIndex(GameObject tile) => int.Parse(tile.name.Substring(4, tile.name.Length - 11));

        [Fact]
        public void CarouselWrapsBothWaysAndStartCreatesTheChosenClassThenLoadsTheMap()
        {
            // From the Warrior, a left turn shows the Mage stats, leaves the ring at 270 and
            // brings Witch(Clone) to the front; two right turns then pass the Warrior and reach
            // the Archer at 90, so each turn moves the ring 90 degrees and wraps past 0.
            var selector = Selection();
            Assert.Equal("Warrior(Clone)", InFront(selector));
            Assert.Equal("Mage 70 50 60 40 Magic boy", Turn(selector, selector.moveSelectorLeft));
            Assert.True(RingAngle(selector, 270) < 0.5f);
            Assert.Equal("Witch(Clone)", InFront(selector));
            Assert.Equal("Warrior 70 20 80 80 Strong boy", Turn(selector, selector.moveSelectorRight));
            Assert.Equal("Archer 60 80 40 30 Quick boy", Turn(selector, selector.moveSelectorRight));
            Assert.True(RingAngle(selector, 90) < 0.5f);
            Assert.Equal("Archer(Clone)", InFront(selector));

            // Ready marks the local Photon player and stores the class under key 1; start then
            // creates exactly one player with only the Archer model active, and a frame later the
            // maze scene is active and that player still exists.
            selector.playerReady();
            Assert.Equal(true, PhotonNetwork.LocalPlayer.CustomProperties["isReady"]);
            Assert.Equal("Archer", PlayerManager.classDict[1]);
            selector.startGame();
            GameObject player = Assert.Single(Object.FindObjectsOfType<PlayerManager>()).gameObject;
            Assert.Equal(new[] { "Archer" }, Builders.ClassNames.Where(n => player.transform.Find(n).gameObject.activeSelf));
            Host.Frame();
            Assert.Equal(Builders.MazeScene, Host.ActiveScene);
            Assert.True(player != null);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheDefaultCharacterStandsInFront()
        {
            // The prefab is changed before the scene loads, and the Archer, index 1, then stands
            // in front.
            Resources.Load<GameObject>("CharacterSelector").GetComponent<CharacterSelectUIController>().defaultCharacter = 1;
            Assert.Equal("Archer(Clone)", InFront(Selection()));
        }

        [Fact]
        public void MultiplayerFlagAddsASecondPlayerAndSplitsTheScreen()
        {
            var selector = Selection();
            // With multi set, start creates two players; ordered by x, their cameras take the left
            // and the right half of the screen.
            GameObject.Find("Multiplayer").GetComponent<MultiplayerManager>().multi = true;
            selector.playerReady();
            selector.startGame();
            var rects = Object.FindObjectsOfType<PlayerManager>().OrderBy(p => p.transform.position.x).Select(p => p.GetComponentInChildren<Camera>().rect);
            Assert.Equal(new[] { new Rect(0, 0, 0.5f, 1), new Rect(0.5f, 0, 0.5f, 1) }, rects);
        }

        [Fact]
        public void TheNextVisitReadsItsOwnMultiplayerFlag()
        {
            // The flag set on the first visit does not carry over: after the scene loads again
            // there is one manager and start makes one player.
            Selection();
            GameObject.Find("Multiplayer").GetComponent<MultiplayerManager>().multi = true;
            var selector = Selection();
            selector.playerReady();
            selector.startGame();
            Assert.Single(Object.FindObjectsOfType<MultiplayerManager>());
            Assert.Single(Object.FindObjectsOfType<PlayerManager>());
        }

        [Fact]
        public void PauseSwapsTheHudForTheMenuAndFreezesTimeOfflineUntilResumedOrQuit()
        {
            // The player is spawned before the maze scene loads, and the loaded maze hides the
            // cursor.
            var pause = Builders.SpawnPlayer("Warrior", Vector3.zero).transform.Find("Canvas/Pause").GetComponent<PauseScreen>();
            var menu = pause.GetComponent<CanvasGroup>();
            Host.LoadScene(Builders.MazeScene);
            Host.Frame();
            Assert.False(Cursor.visible);

            // Pausing hides and blocks the HUD, shows the menu and sets timeScale to 0, so the
            // next frame leaves Time.time unchanged; resuming restores each of these values and
            // hides the cursor again.
            pause.OnPause(In(1f));
            Assert.Equal((0f, false, 1f, true, 0f), (pause.hud.alpha, pause.hud.blocksRaycasts, menu.alpha, menu.blocksRaycasts, Time.timeScale));
            Assert.True(Cursor.visible);
            float time = Time.time;
            Host.Frame();
            Assert.Equal(time, Time.time);

            pause.ResumeGame();
            Assert.Equal((1f, true, 0f, false, 1f), (pause.hud.alpha, pause.hud.blocksRaycasts, menu.alpha, menu.blocksRaycasts, Time.timeScale));
            Assert.False(Cursor.visible);

            // Offline there is no room to wait for: quit goes to the main menu at once.
            pause.OnPause(In(1f));
            // Quit leaves the main menu active with the cursor shown and timeScale back at 1, and
            // no player remains.
            pause.QuitGame();
            Host.Frame();
            Assert.Equal(("MainMenu", true, 1f), (Host.ActiveScene, Cursor.visible, Time.timeScale));
            Assert.Empty(Object.FindObjectsOfType<PlayerManager>());
        }

        [Fact]
        public void MazeGivesEachCellItsTileJoinsAllCellsAndPlacesPedestalsPortalsEndAndPlayer()
        {
            // Breadth-first walk from cell 0 over MazeRep, where 1 marks an open side and
            // AdjMatrix names the neighbour on that side. Every open side must also be open from
            // the neighbour's opposite side, (side + 2) % 4. The digits of a cell's open sides,
            // such as "13", must match its tile kind, and cells sit 10 apart starting at -4, so
            // cell 10 is at (6, 0, 6).
            var maze = Maze();
            Assert.Equal(9, maze.MazeWidth);
            var reached = new HashSet<int> { 0 };
            var todo = new Queue<int>(reached);
            while (todo.Count > 0)
            {
                int node = todo.Dequeue();
                string open = "";
                for (int side = 0; side < 4; side++)
                {
                    if (maze.MazeRep[node, side] == 0) continue;
                    open += side;
                    int next = maze.AdjMatrix[node, side];
                    Assert.Equal(1, maze.MazeRep[next, (side + 2) % 4]);
                    if (reached.Add(next)) todo.Enqueue(next);
                }
                Assert.Equal(open, Builders.TileOpenSides[TileIndex(maze.TileList[node])]);
                Assert.Equal(new Vector3(node % 9 * 10 - 4, 0, node / 9 * 10 - 4), maze.TileList[node].transform.position);
            }
            // Reaching all 81 cells shows the maze is connected; TileList entries from 81 on are
            // pedestals, not cells.
            Assert.Equal(81, reached.Count);
            Assert.Equal(15, maze.TileList.Take(81).Select(TileIndex).Distinct().Count());

            // Pedestals 81 to 84 stand beyond the four sides of the cell area, each turned to its
            // listed yaw within 0.1 degrees.
            Vector3[] pedestals = { new Vector3(-24, 0, 36), new Vector3(36, 0, -24), new Vector3(96, 0, 36), new Vector3(36, 0, 96) };
            float[] turns = { -90, 180, 90, 0 };
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal("Pedestal" + i + "(Clone)", maze.TileList[81 + i].name);
                Assert.Equal(pedestals[i], maze.TileList[81 + i].transform.position);
                Assert.True(Quaternion.Angle(Quaternion.Euler(0, turns[i], 0), maze.TileList[81 + i].transform.rotation) < 0.1f);
            }
            // Four mountains a pedestal, in a row from a point beside it: offsets 0, -20, 20, -40.
            var mountains = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Mountain(Clone)").Select(t => t.position).ToList();
            // Sixteen mountains, four for each pedestal.
            Assert.Equal(16, mountains.Count);
            foreach (var (x, z, alongX) in new[] { (-14f, -124f, true), (196f, -14f, false), (86f, 196f, true), (-124f, 86f, false) })
                foreach (float d in new[] { 0f, -20f, 20f, -40f })
                    Assert.Contains(alongX ? new Vector3(x + d, 0, z) : new Vector3(x, 0, z + d), mountains);
            // None stands on a maze cell (-9 to 81 on both axes), counting its 20 wide base.
            Assert.All(mountains, m => Assert.True(m.x < -19 || m.x > 91 || m.z < -19 || m.z > 91));

            // At width 9 these are the middle cells of the four edges: row 0 column 4, row 4
            // column 0, row 4 column 8 and row 8 column 4. Each has its own tile hidden, an active
            // Tile10 in its place and a main portal at its position.
            int[] edges = { 4, 36, 44, 76 };
            Transform tiles = maze.TileList[0].transform.parent;
            foreach (int node in edges)
            {
                Vector3 at = maze.TileList[node].transform.position;
                Assert.False(maze.TileList[node].activeSelf);
                Assert.Contains(tiles.Cast<Transform>(), t => t.name == "Tile10(Clone)" && t.gameObject.activeSelf && t.position == at);
                Assert.Equal(at, maze.portals.MainPortals[node]);
            }
            // The main portals are exactly the cells whose tile kind is 10 or more plus those four
            // edge cells; the end tile takes the centre cell, 40.
            var portalNodes = Enumerable.Range(0, 81).Where(n => TileIndex(maze.TileList[n]) >= 10).Union(edges).OrderBy(n => n);
            Assert.Equal(portalNodes, maze.portals.MainPortals.Keys.OrderBy(n => n));
            Assert.Equal(maze.TileList[40].transform.position, GameObject.Find("EndTile(Clone)").transform.position);

            // The player starts on cell 0, the one cell not tagged "Tile", with the respawn point
            // set there, and no spawned item is parented to that cell.
            GameObject player = PlayerManager.LocalPlayerInstance;
            Assert.Equal(maze.TileList[0].transform.position, player.transform.position);
            Assert.Equal(player.transform.position, player.GetComponent<RespawnSystem>().RespawnLocation);
            Assert.Same(maze.TileList[0], Assert.Single(maze.TileList.Take(81), t => t.tag != "Tile"));
            Assert.NotEmpty(maze.itemSpawner.getItems());
            Assert.DoesNotContain(maze.itemSpawner.getItems(), item => item.transform.parent == maze.TileList[0].transform);

            // Four orcs and at least one enemy of another kind, each placed on the nav mesh.
            List<GameObject> enemies = maze.enemySpawner.GetEnemies();
            Assert.Equal(4, enemies.Count(e => e.name == "Orc(Clone)"));
            Assert.Contains(enemies, e => e.name != "Orc(Clone)");
            Assert.All(enemies, e => Assert.True(e.GetComponent<NavMeshAgent>().isOnNavMesh));
            Assert.Same(maze.skybox, RenderSettings.skybox);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AnEvenMazeHasItsEndTileInTheCentre()
        {
            // At width 8 the centre cell is row 4 column 4: 4 * 8 + 4 = 36.
            PlayerPrefs.SetString("mapSize", "8");
            Assert.Equal(Maze().TileList[36].transform.position, GameObject.Find("EndTile(Clone)").transform.position);
        }

        [Fact]
        public void OneSeedGivesOneMazeOnTheMasterAndOnAClientThatReceivesIt()
        {
            // The seed is the first value drawn after InitState(7); the maze built after
            // InitState(7) must match the one that CreateMaze builds from this seed.
            Random.InitState(7);
            int seed = Random.Range(int.MinValue, int.MaxValue);
            int[,] Build(int state)
            {
                Random.InitState(state);
                Host.LoadScene(Builders.MazeScene);
                // The clone keeps a copy that later builds cannot change.
                return (int[,])Object.FindObjectOfType<MazeScript>().MazeRep.Clone();
            }
            int[,] first = Build(7);
            // The same state gives the same maze and a different state a different one.
            Assert.Equal(first, Build(7));
            Assert.NotEqual(first, Build(8));

            // What the master sends the others.
            var maze = Object.FindObjectOfType<MazeScript>();
            maze.photonView.RPC("CreateMaze", RpcTarget.All, seed);
            Assert.Equal(first, maze.MazeRep);

            // Seed 78 at width 7 backs out of several dead ends in a row; a walk still reaches every cell.
            PlayerPrefs.SetString("mapSize", "7");
            int[,] rep = Build(78);
            var reached = new HashSet<int> { 0 };
            for (var todo = new Stack<int>(reached); todo.Count > 0;)
            {
                int node = todo.Pop();
                // Depth-first walk where sides 0 to 3 lead to node - 7, node - 1, node + 7 and
                // node + 1 at width 7; this Where overload passes each neighbour's position in the
                // array as the side.
                foreach (int next in new[] { node - 7, node - 1, node + 7, node + 1 }.Where((n, side) => rep[node, side] == 1))
                    if (reached.Add(next)) todo.Push(next);
            }
            Assert.Equal(49, reached.Count);
        }

        [Fact]
        public void PortalMovesThePlayerAboveAPortalOnlyWhenItsCooldownIsOver()
        {
            var maze = Maze();
            GameObject player = PlayerManager.LocalPlayerInstance;
            Text cooldown = player.GetComponent<CoolDownManager>().PortalCoolDown.GetComponent<Text>();
            GameObject portal = Object.FindObjectOfType<PortalCollider>().gameObject;
            var above = maze.portals.MainPortals.Values.Select(p => p + Vector3.up * 5).ToList();

            // A touch puts the player 5 above one of the main portals, and after a frame a 15
            // second cooldown shows; during it a touch leaves the player where it is, and once 15
            // s have run the counter reads 0 and the portal works again.
            portal.SendMessage("OnTriggerEnter", Body);
            Assert.Contains(player.transform.position, above);
            Host.Frame();
            Assert.Equal("15", cooldown.text);

            player.transform.position = Vector3.zero;
            portal.SendMessage("OnTriggerEnter", Body);
            Assert.Equal(Vector3.zero, player.transform.position);

            Host.Frame(15f);
            Assert.Equal("0", cooldown.text);
            portal.SendMessage("OnTriggerEnter", Body);
            Assert.Contains(player.transform.position, above);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void EveryPortalOfTheBuiltMazeLeadsAboveTheNextLinkedPortal()
        {
            var maze = Maze();
            GameObject player = PlayerManager.LocalPlayerInstance;
            // Links follow the order of MainPortals.Values: each portal leads 5 above the next
            // value, and the last wraps to the first. 15 s run before each touch so the cooldown
            // is always over.
            List<Vector3> linked = maze.portals.MainPortals.Values.ToList();
            PortalCollider[] portals = Object.FindObjectsOfType<PortalCollider>();
            Assert.Equal(linked.Count, portals.Length);
            foreach (PortalCollider portal in portals)
            {
                Host.Frame(15f);
                portal.gameObject.SendMessage("OnTriggerEnter", Body);
                Assert.Equal(linked[(linked.IndexOf(portal.transform.position) + 1) % linked.Count] + Vector3.up * 5, player.transform.position);
            }
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void EachPortalLeadsToTheNextInOrderAndTheLastBackToTheFirst()
        {
            PortalManager portals = null;
            Host.Build(() => portals = Builders.Obj("Portals").Add<PortalManager>());
            // With MazeLength and WallSize 10, node 23 is at (25, 0, 15). The nodes link in the
            // order they were added, 23 to 7 to 58, and 58 leads back to 23.
            portals.MazeLength = 10;
            portals.WallSize = 10;
            int[] nodes = { 23, 7, 58 };
            // Cells as MazeScript lays them: cell (0, 0) at -(MazeLength / 2).
            Vector3 At(int n) => new Vector3(n % 10 * 10 - 5, 0, n / 10 * 10 - 5);
            foreach (int n in nodes) portals.MainPortals.Add(n, At(n));
            portals.LinkMainPortals();

            for (int i = 0; i < 3; i++) Assert.Equal(At(nodes[(i + 1) % 3]) + Vector3.up * 5, portals.GiveLinkedPortalPosition(At(nodes[i])));
            // An unknown node leads to one of the portals.
            Assert.Contains(portals.GiveLinkedPortalPosition(At(99)) - Vector3.up * 5, nodes.Select(At));
        }

        [Fact]
        public void FallingPlayerIsPutAboveTheNearestTileAndOthersAreLeft()
        {
            var maze = Maze();
            GameObject player = PlayerManager.LocalPlayerInstance;
            GameObject layer = GameObject.Find("TeleportLayer");
            GameObject enemy = maze.enemySpawner.GetEnemies()[0];
            Vector3 enemyAt = enemy.transform.position;

            // The fall layer leaves an enemy where it is.
            layer.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
            Assert.Equal(enemyAt, enemy.transform.position);

            // At width 9, cell 57 is column 3, row 6, at (26, 0, 56), the cell nearest (27, 53) in
            // x and z, so the player is put 5 above it.
            player.transform.position = new Vector3(27, -50, 53);
            layer.SendMessage("OnTriggerEnter", Body);
            Assert.Equal(maze.TileList[57].transform.position + Vector3.up * 5, player.transform.position);
            Assert.Empty(Host.Errors);
        }
    }
}
