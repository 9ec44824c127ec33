// Stand-in for UnityEngine.AI (NavMeshAgent, NavMeshPath) and the AI Navigation package's
// NavMeshSurface. No path finding: agents keep their destination and do not move by themselves.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public class NavMeshSurface : Behaviour
    {
        internal static readonly List<NavMeshSurface> built = new List<NavMeshSurface>();

        public void BuildNavMesh()
        {
            if (!built.Contains(this)) built.Add(this);
        }
    }

    public class NavMeshPath
    {
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8f;

        public Vector3 destination { get; set; }

        // On the mesh once a surface of the scene is built and the agent is enabled.
        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy && built.Exists(s => s != null);

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            destination = target;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) => isOnNavMesh;

        private static List<NavMeshSurface> built => NavMeshSurface.built;
    }
}
