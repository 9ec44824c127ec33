/*
 * Builds a fixed icy arena once at startup by cloning a floor prefab into a grid and a wall prefab
 * along three edges, all as children of this object. Each piece gets a local position, rotation
 * and scale, so moving or turning the parent carries the whole layout with it. Update does
 * nothing, so the layout stays as Start leaves it.
 */
using UnityEngine;

public class CreateMainMenuEnvironment : MonoBehaviour
{

    public GameObject iceFloorPrefab;
    public GameObject iceWallPrefab;
    // Start is called before the first frame update
    void Start()
    {

        // Positions are set as local offsets from this parent, so the layout starts at its origin.
        double xPosStart = 0;
        double zPosStart = 0;

        // Create floor
        for (double xPos = xPosStart - 20; xPos < xPosStart + 120; xPos += 8)
        {
            // x runs from -20 to 116 and z from -160 to 32, both in steps of 8, giving 18 by 25 =
            // 450 tiles.
            for (double zPos = zPosStart - 160; zPos < zPosStart + 40; zPos += 8)
            {

                GameObject floorTile = Instantiate(iceFloorPrefab, transform);

                floorTile.transform.localPosition = new Vector3((float)xPos, 0, (float)zPos);

                floorTile.transform.localRotation = Quaternion.identity;

                floorTile.transform.localScale = new Vector3(2f, 2f, 2f);

                // Floor tiles are activated explicitly, so they show even if the prefab is saved
                // inactive; wall pieces keep the prefab's own active state.
                floorTile.SetActive(true);



            }
        }

        //Create walls

        //bottom wall
        for(double xPos = xPosStart -20; xPos < xPosStart + 120; xPos += 32)
        {
            // Five wall pieces at x -20, 12, 44, 76 and 108 sit on the z = 40 edge, just past the
            // last floor row at 32, turned 90 degrees about y.
            double zPos = 40;
            GameObject floorTile = Instantiate(iceWallPrefab, transform);

            floorTile.transform.localPosition = new Vector3((float)xPos, 0, (float)zPos);

            floorTile.transform.localRotation = Quaternion.Euler(0, 90, 0);

            floorTile.transform.localScale = new Vector3(8f, 8f, 8f);
        }




        //left and right walls
        for (double zPos = zPosStart - 160; zPos < zPosStart + 20; zPos += 32)
        {
            
            
            // Six z values from -160 to 0 in steps of 32 each get one wall at x = -20 and a second
            // at x = 110, so there are 12 side pieces with no rotation.
            double xPos = -20;
            GameObject floorTile = Instantiate(iceWallPrefab, transform);

            floorTile.transform.localPosition = new Vector3((float)xPos, 0, (float)zPos);

            floorTile.transform.localRotation = Quaternion.Euler(0, 0, 0);

            floorTile.transform.localScale = new Vector3(8f, 8f, 8f);


            xPos = 110;
            floorTile = Instantiate(iceWallPrefab, transform);

            floorTile.transform.localPosition = new Vector3((float)xPos, 0, (float)zPos);

            floorTile.transform.localRotation = Quaternion.Euler(0, 0, 0);

            floorTile.transform.localScale = new Vector3(8f, 8f, 8f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
