/*
 * Builds a square grid maze that every client generates the same way. The master client draws a
 * seed, runs CreateMaze with it and sends the same seed to the others by RPC. CreateMaze numbers
 * the cells row by row, records each cell's neighbors, carves passages with a randomized
 * depth-first backtracker, and then starts PlaceTiles. PlaceTiles picks a prefab for each cell
 * from its open sides and spawns it after a delay. It then adds pedestals, border portals,
 * mountains and the end tile, builds the nav meshes, and spawns enemies and players.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using Photon.Pun.UtilityScripts;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

public class MazeScript : MonoBehaviourPun
{
    /// <summary>
    /// Node number of each cell in row-major order, Grid[r, c] = r * Columns + c, so in a 9-wide
    /// maze row 2 column 3 is node 21.
    /// </summary>
    public int[,] Grid;
    /// <summary>
    /// For each node, the node in slot 0 (previous row), 1 (previous column), 2 (next row) and 3
    /// (next column), or -1 where that side lies outside the grid.
    /// </summary>
    public int[,] AdjMatrix;
    /// <summary>
    /// 1 where a passage was carved from the node toward that slot's neighbor, else 0;
    /// GetTileNumber reads it through the HasEdge helpers.
    /// </summary>
    public int[,] MazeRep;
    public BrickBox[] brickBox;
    public int MazeWidth;
    public GameObject[] Tiles;

    private int[] CurrentNeighbors;
    public GameObject playerOne;
    public EnemyManager enemySpawner;
    public ItemManager itemSpawner;
    public GameObject[] PedestalTiles;
    public GameObject EndTile;
    public int PedestalSize;

    public PortalManager portals;
    public MountainGen mountGen;

    private HashSet<int> EdgeList;
    /// <summary>
    /// Nodes the backtracker has entered; a neighbor found here is not carved into again.
    /// </summary>
    private HashSet<int> VisitedNodes;
    public float WallLength;
    private GameObject TileCollection;
    public GameObject[] TileList;
    public GameObject[] PlayerSpawningTiles;
    /// <summary>
    /// Current carving path, whose top is the node being extended; a dead end backs up through it.
    /// </summary>
    private Stack<int> NodeList;
    private NavMeshSurface[] navs;
    /// <summary>
    /// Spawn cells as (row, column): the four corners, then the corners one ring in, then two rings
    /// in, twelve in all.
    /// </summary>
    private List<Vector2> playerSpawnPositions;
    private int playerIndex;
    private int MazeSize;
    private int Rows;
    private int Columns;
    private int MainStartNode;

    /// <summary>
    /// Seconds waited before each maze tile is spawned, so the maze appears tile by tile over
    /// several frames.
    /// </summary>
    public float WaitingTimeVar;
    public float mountDistance;
    public float pedestalDistance;

    public Material skybox;

    private void Awake()
    {
        // Only the master picks the seed, and CreateMaze seeds UnityEngine.Random with it, so
        // every client draws the same sequence and carves the same maze.
        if (PhotonNetwork.IsMasterClient)
        {
            int randomSeed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            CreateMaze(randomSeed);
            photonView.RPC("CreateMaze", RpcTarget.Others, randomSeed);
        }

        RenderSettings.skybox = skybox;
    }

    [PunRPC]
    private void CreateMaze(int randomSeed)
    {
        // Seeding first makes the later Random calls repeat across clients, as long as each client
        // makes the same calls in the same order.
        UnityEngine.Random.InitState(randomSeed);
        if (PhotonNetwork.OfflineMode)
        {
            MazeWidth = Int32.Parse(PlayerPrefs.GetString("mapSize"));
        }
        else
        {
            // The room value is turned into a string by concatenation before parsing, so it can be
            // stored either as text or as a number.
            object mapSize;
            PhotonNetwork.CurrentRoom.CustomProperties.TryGetValue("mapSize", out mapSize);
            string value = mapSize + "";
            MazeWidth = Int32.Parse(value);
        }

        if (MazeWidth >= 13)
        {
            mountDistance *= 2f;
        }
        
        Rows = MazeWidth;
        Columns = MazeWidth;
        MazeSize = Rows * Columns;
        // Carving starts from a random cell, drawn after seeding so all clients agree on it.
        MainStartNode = UnityEngine.Random.Range(0, MazeSize);

        EdgeList = new HashSet<int>();
        VisitedNodes = new HashSet<int>();

        Grid = new int[Rows, Columns];
        MazeRep = new int[MazeSize, 4];
        AdjMatrix = new int[MazeSize, 4];
        NodeList = new Stack<int>();

        portals.MazeLength = MazeWidth;
        portals.WallSize = WallLength;

        navs = GetComponents<NavMeshSurface>();

        playerSpawnPositions = new List<Vector2>();
        // For width 9 the list runs (0,0), (8,0), (8,8), (0,8), (1,1), (7,1) and on to (2,6), and
        // players take entries in this order.
        for (int i = 0; i < 3; i++)
        {
            playerSpawnPositions.Add(new Vector2(i, i));
            playerSpawnPositions.Add(new Vector2(Rows - 1 - i, i));
            playerSpawnPositions.Add(new Vector2(Rows - 1 - i, Columns - 1 - i));
            playerSpawnPositions.Add(new Vector2(i, Columns - 1 - i));
        }

        int count = 0;
        for (int i = 0; i < Rows; i++)
        {
            for (int j = 0; j < Columns; j++)
            {
                Grid[i, j] = count;
                count++;
            }
        }

        // Neighbors must be set before carving, since the backtracker only walks the slots that
        // AdjMatrix fills.
        SetAdjacentNodes();
        RecursiveBacktracker(MainStartNode, -1);

        StartCoroutine("PlaceTiles");
    }

    /// <summary>
    /// Skips a Player-tagged object whose parent is also tagged Player, so each player counts once.
    /// Online, the list is ordered by owning actor number, which gives every client the same order
    /// for spawn assignment. Offline, it keeps the order that FindGameObjectsWithTag returns.
    /// </summary>
    private List<GameObject> getPlayers()
    {
        GameObject[] playerList = GameObject.FindGameObjectsWithTag("Player");
        List<GameObject> spawnedPlayers = new List<GameObject>();
        foreach (var player in playerList)
        {
            if (player.transform.parent == null || !player.transform.parent.CompareTag("Player"))
            {
                spawnedPlayers.Add(player);
            }
        }

        if (!PhotonNetwork.OfflineMode)
        {
            spawnedPlayers.Sort((x, y) => 
                x.GetPhotonView().OwnerActorNr.CompareTo(y.GetPhotonView().OwnerActorNr));
        }
        
        return spawnedPlayers;
    }

    /// <summary>
    /// Row and column come from division and remainder, which works because Rows equals Columns.
    /// For width 9, node 0 gets -1, -1, 9, 1 and node 40 gets 31, 39, 49, 41.
    /// </summary>
    private void FindAndSetAdjacentNodes(int node)
    {
        int row = node / Rows, column = node % Columns;

        int neighbor0 = -1, neighbor1 = -1, neighbor2 = -1, neighbor3 = -1;
        if (row - 1 >= 0) neighbor0 = Grid[row - 1, column];
        if (column - 1 >= 0) neighbor1 = Grid[row, column - 1];
        if (row + 1 < Rows) neighbor2 = Grid[row + 1, column];
        if (column + 1 < Columns) neighbor3 = Grid[row, column + 1];

        AdjMatrix[node, 0] = neighbor0;
        AdjMatrix[node, 1] = neighbor1;
        AdjMatrix[node, 2] = neighbor2;
        AdjMatrix[node, 3] = neighbor3;


    }

    /// <summary>
    /// Fills the neighbor table for every node and clears every passage flag, which leaves a grid
    /// with all walls standing.
    /// </summary>
    private void SetAdjacentNodes()
    {

        for (int currentNode = 0; currentNode < MazeSize; currentNode++)
        {
            FindAndSetAdjacentNodes(currentNode);

            for (int i = 0; i < 4; i++)
            {
                MazeRep[currentNode, i] = 0;
            }
        }
    }

    /// <summary>
    /// A random in-grid side is tried first, and if that neighbor is new the passage is opened both
    /// ways and the walk continues from it. If the neighbor was already visited, the
    /// highest-numbered unvisited side is used instead. If no side is left, the walk backs up one
    /// node on NodeList and continues from there.
    /// </summary>
    private void RecursiveBacktracker(int startNode, int parentNode)
    {
        int randomEdge = UnityEngine.Random.Range(0, 4);
        int neighborNode = AdjMatrix[startNode, randomEdge];
        VisitedNodes.Add(startNode);
        NodeList.Push(startNode);

        // if the current edge doesn't exist get a new edge
        while (neighborNode == -1)
        {
            randomEdge = UnityEngine.Random.Range(0, 4);
            neighborNode = AdjMatrix[startNode, randomEdge];
        }

        // numVisited counts the sides that are visited or off the grid. It reaches 4 only at a
        // dead end and stays 0 when the first random pick was unvisited.
        int numVisited = 0;
        int unvisEdge = 0;

        // if our arbitrary node has already been visited	
        if (VisitedNodes.Contains(neighborNode))
        {
            //check adjacent nodes until one has not been visited (if not, increment numVisited)
            for (int i = 0; i < 4; i++)
            {
                int adjNode = AdjMatrix[startNode, i];


                // unvisEdge keeps the last unvisited slot seen, so the fallback is the
                // highest-numbered open side rather than a random one.
                if (VisitedNodes.Contains(adjNode) || adjNode == -1)
                {
                    numVisited++;
                }
                else
                {
                    unvisEdge = i;
                }
            }

            // we haven't visited all adj nodes
            if (numVisited != 4)
            {
                neighborNode = AdjMatrix[startNode, unvisEdge];
                randomEdge = unvisEdge;
            }
            else if (numVisited == 4 && NodeList.Count >= 2)
            {
                // At a dead end, this drops the current node and the one beneath it, then resumes
                // from that one, which the call pushes back. With fewer than two entries the root
                // is done and generation ends.
                NodeList.Pop();
                int oldStartNode = NodeList.Pop();
                RecursiveBacktracker(oldStartNode, parentNode);
            }

        }

        // Maps a slot to the matching slot seen from the neighbor, swapping 0 with 2 and 1 with 3,
        // so A's side 0 toward B pairs with B's side 2 back toward A.
        int opEdge;
        if (randomEdge == 0)
        {
            opEdge = 2;
        }
        else if (randomEdge == 2)
        {
            opEdge = 0;
        }
        else if (randomEdge == 1)
        {
            opEdge = 3;
        }
        else
        {
            opEdge = 1;
        }

        // After backing up, numVisited is 4, so this call returns without carving because the
        // resumed call has done the remaining work.
        if (numVisited != 4)
        { // if there are still nodes to visit, or there are only a few nodes left
            // Both ends are marked so that each cell's tile shows the opening.
            MazeRep[startNode, randomEdge] = 1;
            MazeRep[neighborNode, opEdge] = 1;
            RecursiveBacktracker(neighborNode, startNode);
        }
    }

    /// <summary>
    /// Nav meshes, enemies and online player placement need every tile to exist, so they run at the
    /// end of this coroutine after the tile loop.
    /// </summary>
    private IEnumerator PlaceTiles()
    {
        // -Columns / 2 is integer division. For width 9 and WallLength 10 this gives (1, 0, 1),
        // and cell (row a, column b) lands at x = -4 + 10b, z = -4 + 10a, so z grows with the row.
        Vector3 beginningPos = new Vector3(-Columns / 2 + WallLength / 2, 0, -Rows / 2 + WallLength / 2);
        TileCollection = new GameObject();
        // The extra slots hold pedestal and edge-portal tiles, written at MazeSize + i and
        // MazeSize + PedestalSize + i.
        TileList = new GameObject[MazeSize + PedestalSize * 2];

        List<GameObject> players = getPlayers();
        PlayerSpawningTiles = new GameObject[players.Count];
        playerIndex = 0;

        for( int a = 0; a < Rows; a++)
        {
            for(int b = 0; b < Columns; b++)
            {
                Vector3 pos = new Vector3(beginningPos.x + b * WallLength-WallLength/2, 0, beginningPos.z + a * WallLength-WallLength/2);
                int nodeNum = a * Columns + b;
                int tileNum = GetTileNumber(nodeNum);
                
                yield return new WaitForSeconds(WaitingTimeVar);
                
                GameObject tile = Instantiate(Tiles[tileNum], pos, Tiles[tileNum].transform.rotation);
                tile.transform.parent = TileCollection.transform;
                // The TileList index equals the node number, which the later lookups by node rely
                // on.
                TileList[nodeNum] = tile;
                tile.transform.localScale = new Vector3(1,1,1);
                
                // Offline, the first players.Count spawn cells each get one player, in the order
                // the row-by-row scan reaches them. That tile is untagged and its position is sent
                // to all clients as the respawn point.
                if (PhotonNetwork.OfflineMode && playerSpawnPositions.Take(players.Count).Contains(new Vector2(a, b)) && playerIndex < players.Count)
                {
                    
                    var newPlayer = players[playerIndex];
                    
                    newPlayer.transform.SetPositionAndRotation(pos, Quaternion.identity);
                    newPlayer.GetComponent<PlayerCollision>().portals = GetComponent<PortalManager>();
                    newPlayer.GetComponent<PlayerCollision>().player = newPlayer.GetComponentInChildren<PlayerMovement>();
                    PlayerSpawningTiles[playerIndex] = tile;
                    tile.tag = "Untagged";
                    newPlayer.GetComponent<RespawnSystem>().photonView.RPC("SetRespawnLocation", RpcTarget.All, pos);
                    playerIndex++;
                }
                else if (UnityEngine.Random.Range(0, 2) != 1 && PhotonNetwork.IsMasterClient)
                {
                    itemSpawner.InitializeRand(tile);
                }



                // Indexes 10 to 14 are the four-way tile and the tiles with at most one opening;
                // those cells become portal entries keyed by node number.
                if (tileNum >= 10 && tileNum <= 14)
                {
                    portals.MainPortals.Add(nodeNum, pos);
                }
            }
        }

        // Pedestal placement reads TileList and rewrites MainPortals entries, so it must come
        // after the loop and before the portals are linked.
        PlacePedestalTiles();
        portals.LinkMainPortals();
        // Nav meshes are built after every tile, pedestal and mountain is in place.
        foreach (var nav in navs)
        {
            nav.BuildNavMesh();
        }

        if (PhotonNetwork.IsMasterClient)
        {
            enemySpawner.GetSpawnLocation();
            enemySpawner.Spawn();
        }

        if (!PhotonNetwork.OfflineMode)
        {
            StartCoroutine(SpawnOnlinePlayers());
        }
    }

    /// <summary>
    /// Polls every 0.2 seconds until every player in the room has a player object here, then places
    /// them. getPlayers returns players in actor order, so the nth player takes spawn entry n on
    /// every client. The entry's y picks the row and its x the column, so for width 9 the second
    /// entry (8, 0) gives node 0 * 9 + 8 = 8, which is row 0 column 8.
    /// </summary>
    IEnumerator SpawnOnlinePlayers()
    {
        while (PhotonNetwork.PlayerList.Length != getPlayers().Count)
        {
            yield return new WaitForSeconds(0.2f);
        }
        
        var players = getPlayers();
        PlayerSpawningTiles = new GameObject[players.Count];
        playerIndex = 0;
        foreach (var player in players)
        {
            int posx = ((int)playerSpawnPositions[playerIndex].y);
            int posy = (int)playerSpawnPositions[playerIndex].x;
            int nodeNum = posx * Columns + posy;
            GameObject tile = TileList[nodeNum];

            player.transform.SetPositionAndRotation(tile.transform.position, Quaternion.identity);
            player.GetComponent<PlayerCollision>().portals = GetComponent<PortalManager>();
            player.GetComponent<PlayerCollision>().player = player.GetComponentInChildren<PlayerMovement>();
            PlayerSpawningTiles[playerIndex] = tile;
            tile.tag = "Untagged";
            player.GetComponent<RespawnSystem>().photonView.RPC("SetRespawnLocation", RpcTarget.All, tile.transform.position);
            playerIndex++;
        }
    }

    /// <summary>
    /// Places one pedestal outside the middle of each maze edge, left, bottom, right and top for
    /// indexes 0 to 3. For width 9 and WallLength 10, intIndex is 5 and pedestal 0 sits at x = -14
    /// - pedestalDistance, z = 36, level with row 4. Each pedestal gets an extra rotation, an
    /// elite-enemy setup on the master, and a mountain offset along the named axis.
    /// </summary>
    void PlacePedestalTiles()
    {
        Vector3 beginningPos = new Vector3(-Columns / 2 + WallLength / 2, 0, -Rows / 2 + WallLength / 2);

        float x = -WallLength - pedestalDistance;
        float z = -WallLength;
        float rot = -90.0f;
        int intIndex = MazeWidth/2+1;
        // The middle cell of a border row or column: for width 9 it is node 4 here, then 36, 44
        // and 76 for indexes 1 to 3, which are row 0 column 4, row 4 column 0, row 4 column 8 and
        // row 8 column 4.
        int deadendCenter = intIndex - 1;
        float mx = mountGen.mountainWidth / 2;
        float mz = -mountDistance;
        string axis = "X";
        for (int i = 0; i < PedestalSize; i++)
        {
            float p1 = i;
            float p2 = intIndex;
            
            if (i == 1)
            {
                p1 = intIndex;
                p2 = 0;
                x = -WallLength;
                z = -WallLength - pedestalDistance;
                rot = 180.0f;
                deadendCenter = MazeWidth * (intIndex - 1);
                mx = mountDistance;
                mz = mountGen.mountainWidth / 2;
                axis = "Z";
            }else if (i == 2)
            {
                p1 = MazeWidth;
                p2 = intIndex;
                x = 0 + pedestalDistance;
                z = -WallLength; 
                rot = 90.0f;
                deadendCenter = MazeWidth * intIndex - 1;
                mx = -mountGen.mountainWidth / 2;
                mz = mountDistance;
                axis = "X";
            }else if(i == 3)
            {
                
                p1 = intIndex - 1;
                p2 = MazeWidth;
                x = 0;
                z = pedestalDistance;
                deadendCenter = MazeSize - intIndex;
                rot = 0.0f;
                mx = -mountDistance;
                mz = -mountGen.mountainWidth / 2;
                axis = "Z";
            }
          
            // Uses the PlaceTiles formula with p1 counting columns and p2 rows, so p1 = 0 with x =
            // -WallLength lands one cell left of column 0.
            Vector3 tilePos = new Vector3(beginningPos.x + x + p1 * WallLength-WallLength/2, 0, beginningPos.z + z + p2 * WallLength-WallLength/2);

            GameObject pedestalTile = Instantiate(PedestalTiles[i], tilePos, PedestalTiles[i].transform.rotation);
            pedestalTile.transform.parent = TileCollection.transform;

            TileList[MazeSize + i] = pedestalTile;


            // This yaw is added to the prefab's own rotation: -90, 180, 90 and 0 degrees for
            // indexes 0 to 3.
            pedestalTile.transform.Rotate(new Vector3(0f, rot, 0f));
            if (PhotonNetwork.IsMasterClient)
            {
                enemySpawner.InitializeEliteRand(pedestalTile);
            }

            mountGen.PlaceMountain(new Vector3(tilePos.x + mx, tilePos.y, tilePos.z + mz), axis, MazeWidth);



            // A copy of tile prefab 10 replaces the border cell's tile and goes into the second
            // block of extra TileList slots, while the old tile is deactivated but keeps its
            // TileList index.
            Vector3 deadendPos = TileList[deadendCenter].transform.position;


            GameObject portalTile = Instantiate(Tiles[10], deadendPos, Tiles[10].transform.rotation);

            portalTile.transform.parent = TileCollection.transform;

            TileList[MazeSize + PedestalSize + i] = portalTile;

            // Any entry the cell got in PlaceTiles is removed first, so the Add does not meet an
            // existing key for that node.
            if (portals.MainPortals.ContainsKey(deadendCenter))
            {
                portals.MainPortals.Remove(deadendCenter);
            }

            portals.MainPortals.Add(deadendCenter, deadendPos);

            TileList[deadendCenter].SetActive(false);
        }

        // The center cell: for width 9 node 40, for even width 8 node 36, row 4 column 4. EndTile
        // is not parented to TileCollection.
        int endIndex = MazeWidth / 2 * (MazeWidth + 1);
        Vector3 endPos = TileList[endIndex].transform.position;
        Instantiate(EndTile, endPos, EndTile.transform.rotation);
    }

     

    /// <summary>
    /// Chooses a tile prefab index from the cell's open sides, testing top, left, right and bottom
    /// in that order; for example, a cell open only at top and right gives 1. A cell whose only
    /// opening is the bottom falls through every branch to 13, the same as a cell with no openings.
    /// </summary>
    private int GetTileNumber(int nodeNum)
    {
        int tileNum;
        if (HasTopEdge(nodeNum))
        {
            if (HasLeftEdge(nodeNum))
            {
                if (HasRightEdge(nodeNum))
                {
                    if (HasBottomEdge(nodeNum))
                    { //t r b l
                        tileNum = 10;
                    }
                    else
                    { //t r l
                        tileNum = 6;
                    }

                }
                else if (HasBottomEdge(nodeNum))
                { //t b l
                    tileNum = 8;
                }
                else
                { //t l
                    tileNum = 0;
                }
            }
            else if (HasRightEdge(nodeNum))
            {
                if (HasBottomEdge(nodeNum))
                { //t r b
                    tileNum = 7;
                }
                else
                { //t r
                    tileNum = 1;
                }
            }
            else if (HasBottomEdge(nodeNum))
            { //t b
                tileNum = 5;
            }
            else
            { //t
                tileNum = 12;
            }
        }


        //no top edges
        else if (HasLeftEdge(nodeNum))
        {
            if (HasRightEdge(nodeNum))
            {
                if (HasBottomEdge(nodeNum))
                { //r b l
                    tileNum = 9;
                }
                else
                { //r l
                    tileNum = 4;
                }
            }
            else if (HasBottomEdge(nodeNum))
            { //l b
                tileNum = 2;
            }
            else
            { //l
                tileNum = 11;
            }
        }

        //no top or left
        else if (HasRightEdge(nodeNum))
        {

            if (HasBottomEdge(nodeNum))
            { //r b
                tileNum = 3;
            }
            else
            { //r
                tileNum = 14;
            }
        }
        else
        { //no direction
            tileNum = 13;
        }

        return tileNum;
    }

    #region HasEdgeFunc
    /// <summary>
    /// Slot 0 is the previous row, which PlaceTiles puts at lower z.
    /// </summary>
    private bool HasBottomEdge(int node) { 
        bool hasBottom = false;
        
        if (MazeRep[node, 0] == 1) {
            hasBottom = true;
        }

        return hasBottom; 
    }
    /// <summary>
    /// Slot 1 is the previous column, at lower x.
    /// </summary>
    private bool HasLeftEdge(int node) 
    {
        bool hasLeft = false;
        if (MazeRep[node, 1] == 1)
        {
            hasLeft = true;
        }

        return hasLeft; 
    }
    /// <summary>
    /// Slot 2 is the next row, at higher z.
    /// </summary>
    private bool HasTopEdge(int node) 
    {
        bool hasTop = false;
        if (MazeRep[node, 2] == 1)
        {
            hasTop = true;
        }

        return hasTop; 
    }
    /// <summary>
    /// Slot 3 is the next column, at higher x.
    /// </summary>
    private bool HasRightEdge(int node) 
    { 
        bool hasRight = false;
        if (MazeRep[node, 3] == 1)
        {
             hasRight = true;
        }
    
        return hasRight; 
    }

    #endregion

    public class BrickBox
    {
        public GameObject Top0;
        public GameObject Left1;
        public GameObject Bottom2;
        public GameObject Right3;
    }
}
