/*
 * Marks a spawn point as taken by an enemy, and frees it once that enemy object is destroyed.
 */
using UnityEngine;

public class SafePointManager : MonoBehaviour
{
    public bool isOccupied;
    public GameObject enemy;

    void Awake()
    {
        isOccupied = false;
    }

    void Update()
    {
        // Unity's overloaded equality makes a destroyed enemy compare equal to null.
        if (isOccupied && enemy == null)
        {
            isOccupied = false;
        }
    }
}
