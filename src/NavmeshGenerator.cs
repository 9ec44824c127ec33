using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Builds the navmesh at run time.
/// </summary>
public class NavmeshGenerator : MonoBehaviour
{

    public NavMeshSurface surface;
    // Start is called before the first frame update
    void Start()
    {
        // Bakes the surface when this object starts.
        surface.BuildNavMesh();
    }

    
}
