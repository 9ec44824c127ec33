/*
 * On Start, lays out a Rows by Columns grid of tile prefabs, taking them from Tiles in order, one
 * per cell, and parents all of them under a new empty GameObject.
 */
using UnityEngine;

public class DebugTilePlacer : MonoBehaviour
{
    public int Rows;
    public int Columns;
    public float WallLength;

    public GameObject[] Tiles;

    GameObject TileCollection;

    // Start is called before the first frame update
    void Start()
    {
        PlaceTiles();
    }


    void PlaceTiles()
    {
        int TileType;
        // With Columns 4 and WallLength 2, x here is -4/2 + 2/2 = -1, so the tile at x = 0 sits at
        // -1 + 0 - 1 = -2.
        Vector3 toPreviousMiddlewall = new Vector3(  -Columns / 2 + WallLength / 2, 0, -Rows/2+ WallLength / 2);
        TileCollection = new GameObject();
        for (int y = 0; y < Rows; y++)
        {
            for (int x = 0; x < Columns; x++)
            {
                    Vector3 TilePosition =
                        new Vector3((toPreviousMiddlewall.x) + x * WallLength - WallLength  / 2, 0, (toPreviousMiddlewall.z) + y * WallLength - WallLength  / 2);


                     // Row-major index: with 3 columns, cell x 1, y 1 uses Tiles[4], so Tiles
                     // needs at least Rows times Columns entries.
                     TileType = y * Columns + x;
                     
                    {
                        GameObject tileTemp =
                            Instantiate(Tiles[TileType], TilePosition, Tiles[TileType].transform.rotation);
                        tileTemp.transform.parent = TileCollection.transform;
                        // Set after parenting, so this scale is relative to TileCollection.
                        tileTemp.transform.localScale =new Vector3(1,1,1);

                    }
                        
                }
            }
    }
}
