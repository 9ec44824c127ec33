/*
 * Drives one offline run of the game from the console by stepping Host frames and calling scene
 * objects directly. Main frames the Loadscreen until another scene is active and fills the
 * nickname and map-size fields through Type. It then switches Photon to offline mode, loads
 * CharacterSelection, steps the selector to the chosen class and starts the game. Once the maze is
 * built it prints it with DrawMaze, feeds move, jump and primary-attack input to the local player
 * and prints what changed. The exit code is 0 when Host.Errors is empty and 1 otherwise.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Example
{
    // Plays one offline session in the console: Loadscreen, MainMenu, CharacterSelection, the maze.
    // Usage: dotnet run --project example [-- CLASS [SIZE]]  (CLASS: Warrior, Archer, Thief, Witch)
    public static class Program
    {
        public static int Main(string[] args)
        {
            // args[0] is matched case-insensitively against Builders.ClassNames, so "archer" picks
            // Archer; with no arguments or no match the predicate finds nothing and Warrior is
            // used.
            string chosen = Array.Find(Builders.ClassNames, n => args.Length > 0 && n.Equals(args[0], StringComparison.OrdinalIgnoreCase)) ?? "Warrior";
            // The size stays a string because it is typed into the map-size field as text.
            string size = args.Length > 1 ? args[1] : "9";
            // Host's log goes to a writer that discards everything, leaving the console to the
            // lines printed here.
            Host.Log = TextWriter.Null;
            Builders.RegisterAll();

            Host.LoadScene("Loadscreen");
            var loading = UnityEngine.Object.FindObjectOfType<LoadscreenManager>();
            string caption = "";
            while (Host.ActiveScene == "Loadscreen")
            {
                Host.Frame();
                // Unity's bool conversion makes a missing or destroyed LoadscreenManager skip
                // printing while frames keep running; only a changed caption prints, and since
                // caption starts empty, the first non-empty one prints.
                if (loading && loading.pictureText.text != caption)
                {
                    caption = loading.pictureText.text;
                    Console.WriteLine("Loadscreen: " + caption + " (" + loading.loadingText.text + ")");
                }
            }

            Console.WriteLine("Scene: " + Host.ActiveScene);
            Host.Frame();
            // Type writes each value into its input field and then calls the change handler
            // itself; the next print shows what the handlers stored in PhotonNetwork.NickName and
            // PlayerPrefs.
            Type(UnityEngine.Object.FindObjectOfType<EnterNickname>(), "NicknameField", "Player1", n => n.OnNicknameChanged());
            Type(UnityEngine.Object.FindObjectOfType<EnterMapSize>(), "MapSizeField", size, m => m.OnMapSizeChanged());
            Console.WriteLine("Nickname " + PhotonNetwork.NickName + ", map size " + PlayerPrefs.GetString("mapSize"));
            PlayerPrefs.SetString("mapType", Builders.MazeScene);
            // In the Photon stub, turning offline mode on makes the local actor number 1 and
            // queues OnConnectedToMaster for the next frame.
            PhotonNetwork.OfflineMode = true;
            UnityEngine.SceneManagement.SceneManager.LoadScene("CharacterSelection");
            Host.Frames(3);

            Console.WriteLine("Scene: " + Host.ActiveScene);
            var selector = UnityEngine.Object.FindObjectOfType<CharacterSelectUIController>();
            // StatsName maps Thief to Assassin and Witch to Mage, so choosing Witch steps right
            // until the panel reads "Mage"; thirty frames pass after each step before the panel is
            // read again.
            while (GameObject.Find("name").GetComponent<TextMeshProUGUI>().text != StatsName(chosen))
            {
                selector.moveSelectorRight();
                Host.Frames(30);
            }
            Console.WriteLine("Selected " + GameObject.Find("name").GetComponent<TextMeshProUGUI>().text + ": " + GameObject.Find("description").GetComponent<TextMeshProUGUI>().text);
            selector.playerReady();
            selector.startGame();
            Host.Frame();

            Console.WriteLine("Scene: " + Host.ActiveScene);
            var maze = UnityEngine.Object.FindObjectOfType<MazeScript>();
            // Instantiated copies carry Unity's "(Clone)" suffix, so this waits, for at most 2000
            // frames, until the end tile has been placed.
            for (int i = 0; i < 2000 && GameObject.Find(maze.EndTile.name + "(Clone)") == null; i++) Host.Frame();
            Host.Frames(2);
            Console.WriteLine(DrawMaze(maze));

            GameObject player = PlayerManager.LocalPlayerInstance;
            var abilities = player.GetComponent<AbilityManager>();
            var body = player.GetComponent<Rigidbody>();
            GameObject character = player.transform.Find(chosen).gameObject;
            Console.WriteLine("Player at " + player.transform.position + ", grounded " + abilities.isGrounded);

            abilities.OnMove(new InputAction.CallbackContext(new Vector2(1, 0), InputActionPhase.Performed));
            // A frame as long as Time.fixedDeltaTime, so the printed velocity reflects one physics
            // step of the move input.
            Host.Frame(Time.fixedDeltaTime);
            Console.WriteLine("Move right, one physics step: velocity " + body.velocity + ", facing " + player.transform.eulerAngles);
            abilities.OnMove(new InputAction.CallbackContext(Vector2.zero, InputActionPhase.Canceled));
            Host.Frames(2);
            // The velocity is printed directly after OnJump, with no frame in between.
            abilities.OnJump(new InputAction.CallbackContext(1f, InputActionPhase.Performed));
            Console.WriteLine("Jump: velocity " + body.velocity);

            abilities.OnPrimaryAttack(new InputAction.CallbackContext(1f, InputActionPhase.Performed));
            var animator = character.GetComponent<Animator>();
            Console.WriteLine("Primary attack: trigger 'attacking' " + animator.GetBool("attacking"));
            // The ability is switched on by hand: the animator is put in Attack on layer 1 and
            // ActivatePrimaryAbility is sent, then both are undone in reverse order, with one
            // frame each time before weapons and projectiles are read.
            animator.SetState(1, "Attack");
            character.SendMessage("ActivatePrimaryAbility");
            Host.Frame();
            foreach (Harmful weapon in character.GetComponentsInChildren<Harmful>()) Console.WriteLine("  " + weapon.name + ": harmful " + weapon.CurrentlyHarmful + ", damage " + weapon.Damage);
            character.SendMessage("DeactivatePrimaryAbility");
            animator.SetState(1, "Idle");
            Host.Frame();
            Console.WriteLine("  projectiles in flight: " + UnityEngine.Object.FindObjectsOfType<Projectile>().Length);
            Console.WriteLine("  primary cooldown shows " + player.GetComponent<CoolDownManager>().PrimaryAbilityCooldown.GetComponent<Text>().text);
            Console.WriteLine("Errors: " + Host.Errors.Count);
            return Host.Errors.Count == 0 ? 0 : 1;
        }

        // The name the stats panel shows for a class child of PlayerCharacter.
        private static string StatsName(string className)
            => className == "Thief" ? "Assassin" : className == "Witch" ? "Mage" : className;

        // The maze as text, north up: walls, portals (P), pedestals (K), end tile (E), player (@),
        // items (i, left of a cell) and enemies (e, right of a cell).
        private static string DrawMaze(MazeScript maze)
        {
            int w = maze.MazeWidth;
            var marks = new System.Collections.Generic.Dictionary<(int, int), char[]>();
            // Maps a world position to a (row, column) key, row from z and column from x, each
            // offset by w / 2 in integer division, divided by WallLength and rounded; with w = 9,
            // WallLength 4 and z = 12 the row is (12 + 4) / 4 = 4. Each key holds three characters
            // (item, marker, enemy), blank on first use.
            char[] Cell(Vector3 p)
            {
                var key = ((int)Math.Round((p.z + w / 2) / maze.WallLength), (int)Math.Round((p.x + w / 2) / maze.WallLength));
                if (!marks.TryGetValue(key, out char[] c)) marks[key] = c = "   ".ToCharArray();
                return c;
            }
            // Marks are written in this order, so a later middle mark wins a shared cell: the
            // player's @ covers P, K or E.
            foreach (int node in maze.portals.MainPortals.Keys) Cell(maze.TileList[node].transform.position)[1] = 'P';
            // Pedestal tiles follow the w * w maze tiles in TileList; the end tile is taken at
            // index w * w / 2, which is 40 for w = 9.
            for (int i = 0; i < maze.PedestalSize; i++) Cell(maze.TileList[w * w + i].transform.position)[1] = 'K';
            Cell(maze.TileList[w * w / 2].transform.position)[1] = 'E';
            foreach (GameObject item in maze.itemSpawner.getItems()) Cell(item.transform.position)[0] = 'i';
            // Unity's null comparison also drops enemies that have been destroyed.
            foreach (GameObject enemy in maze.enemySpawner.GetEnemies().Where(e => e != null)) Cell(enemy.transform.position)[2] = 'e';
            Cell(PlayerManager.LocalPlayerInstance.transform.position)[1] = '@';

            bool Inside(int a, int b) => a >= 0 && a < w && b >= 0 && b < w;
            // A side value of 0 means a wall. As the tests below pair neighbours, side 2 faces row
            // a + 1, side 0 row a - 1, side 1 column b - 1 and side 3 column b + 1, so each wall
            // is read from whichever of its two cells is inside.
            bool Closed(int a, int b, int side) => maze.MazeRep[a * w + b, side] == 0;
            var text = new StringBuilder();
            // Rows run from w + 1 down to -2 and columns from -2 to w + 1, a two-cell margin so
            // marks outside the grid still print; row a + 1 is drawn above row a, giving north up.
            for (int a = w + 1; a >= -2; a--)
            {
                var line = new StringBuilder();
                var cells = new StringBuilder();
                for (int b = -2; b <= w + 1; b++)
                {
                    // Each column adds four characters to the border line and four to the cell
                    // line; a corner gets + when any of the four cells meeting there is inside.
                    bool corner = Inside(a, b) || Inside(a + 1, b) || Inside(a, b - 1) || Inside(a + 1, b - 1);
                    bool wallAbove = Inside(a, b) ? Closed(a, b, 2) : Inside(a + 1, b) && Closed(a + 1, b, 0);
                    bool wallLeft = Inside(a, b) ? Closed(a, b, 1) : Inside(a, b - 1) && Closed(a, b - 1, 3);
                    line.Append(corner ? "+" : " ").Append(wallAbove ? "---" : "   ");
                    cells.Append(wallLeft ? "|" : " ").Append(marks.TryGetValue((a, b), out char[] c) ? new string(c) : "   ");
                }
                // All-blank border lines, as in the margin, are dropped, but every cell line is
                // kept so margin marks still show.
                if (line.ToString().Trim().Length > 0) text.AppendLine(line.ToString().TrimEnd());
                text.AppendLine(cells.ToString().TrimEnd());
            }
            text.Append("P portal, K pedestal with its key and elite, E end tile with the lock, @ player, i item, e enemy");
            return text.ToString();
        }

        /// <summary>
        /// script.Get(field) must yield the TMP_InputField held under that field name, or the cast
        /// or the text assignment throws.
        /// </summary>
        private static void Type<T>(T script, string field, string text, Action<T> onChanged)
        {
            ((TMP_InputField)script.Get(field)).text = text;
            onChanged(script);
        }
    }
}
