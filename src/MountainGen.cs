/*
 * Lays a row of mountain copies outward from a start point in a zigzag, turning each one a further
 * 35 degrees, and parents them all under one container object made in Start.
 */
using UnityEngine;

public class MountainGen : MonoBehaviour
{
    public GameObject mountain;

    private GameObject TileCollection;

    public float mountainWidth;

    // Start is called before the first frame update
    public void Start()
    {
        // Start must run before PlaceMountain, since the container is created here.
        TileCollection = new GameObject();



    }

    public void PlaceMountain(Vector3 pos, string direction, int size)
    {

        // Half of size is placed, rounding down, so a size of 5 gives 2 mountains.
        int s = size / 2;

        float xoffset = mountainWidth;

        float lastOffset = 0;

        Vector3 newPos = pos;

        float rot = 0;

        for (int i = 0; i < s; i++)
        {

            // With width w, the offsets are 0, -w, +2w, -3w, which place copies at pos, pos-w,
            // pos+w and pos-2w.
            if (i % 2 == 0)
                xoffset = lastOffset;
            else
                xoffset = -lastOffset;

            lastOffset = mountainWidth + lastOffset;

            rot = 35 + rot;

            // Any direction other than "X" runs along z; y always stays at pos.y.
            if (direction.Equals("X"))
            {

                newPos = new Vector3(newPos.x + xoffset, pos.y, newPos.z);
            }
            else
            {

                newPos = new Vector3(newPos.x, pos.y, newPos.z + xoffset);
            }
            GameObject mount = Instantiate(mountain, newPos, mountain.transform.rotation);
            mount.transform.Rotate(new Vector3(0, rot, 0));
            mount.transform.parent = TileCollection.transform;
        }

    }
}
