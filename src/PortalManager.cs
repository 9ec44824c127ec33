/*
 * Links the portals in MainPortals into a ring, so each one sends players on to the next.
 * LinkMainPortals must run once, after MainPortals is filled and before any
 * GiveLinkedPortalPosition call. That call turns an entering position back into a grid node id,
 * finds the node's ring index and returns the next portal's position, raised 5 units.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PortalManager : MonoBehaviour
{
    
    
    public Dictionary<int, Vector3> MainPortals = new Dictionary<int, Vector3>();
    public int MazeLength;
    public float WallSize;
    private int NumPortals;
    private int[] NodesArray;
    
    private Dictionary<int,int> LinkedNodes = new Dictionary<int,int>();


    public void LinkMainPortals()
    {

        // Ring indexes follow MainPortals' enumeration order; a second call adds the same keys to
        // LinkedNodes again, and Dictionary.Add throws.
        NumPortals = MainPortals.Count;
        NodesArray = new int[NumPortals];
        int i= 0;
        
        foreach (KeyValuePair<int,Vector3> kvp in MainPortals)
        {
            LinkedNodes.Add(kvp.Key, i);
            NodesArray[i] = kvp.Key;
            i++;
        }
    }
    
    public Vector3 GiveLinkedPortalPosition(Vector3 enteringPortalPos)
    {
        Vector3 toPreviousMiddlewall = new Vector3(-MazeLength / 2 + WallSize / 2, 0, -MazeLength / 2 + WallSize / 2);
        Vector3 PortalDestination;

        
        // Positions from cell (0, 0), which MazeScript places half a wall before toPreviousMiddlewall.
        float x = enteringPortalPos.x - toPreviousMiddlewall.x + WallSize / 2;
        float z = enteringPortalPos.z - toPreviousMiddlewall.z + WallSize / 2;
        // The cast truncates: with MazeLength 4, WallSize 1, x 2.5 and z 1.5, the id is (int)(6 +
        // 2.5) = 8.
        int nodeID = (int) (z * MazeLength /  WallSize + x / WallSize);
        
        int destinationIndex = 0;
        if (!LinkedNodes.TryGetValue(nodeID, out destinationIndex))
        {
            // Unknown node: int Random.Range excludes the max, so this picks 0 to NumPortals-1.
            destinationIndex = UnityEngine.Random.Range(0, NumPortals);
        }
        
        // The next index wraps modulo NumPortals. With 4 portals, index 3 gives 4 % 4 = 0.
        int nodeIndex = (destinationIndex + 1) % NumPortals;

        // NodesArray maps the ring index back to a MainPortals key, so the lookup below finds a
        // stored position.
        int destinationNode = NodesArray[nodeIndex];
        MainPortals.TryGetValue(destinationNode, out PortalDestination);
        PortalDestination = new Vector3(PortalDestination.x,PortalDestination.y+5,PortalDestination.z);

        return PortalDestination;

    }
}
