// Stand-in for Unity's physics: colliders and their bounds, Rigidbody (no simulation: bodies move
// only when code sets them), Physics.CheckCapsule and the Collision that the host sends.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // True when an enabled collider on an active object in the mask has bounds within radius of the segment.
        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if ((layerMask & (1 << go.layer)) == 0) continue;
                // Each collider is tested by its axis-aligned bounds box, whereas Unity tests the
                // real shape, so spheres and rotated boxes can report hits that Unity would not.
                foreach (Collider c in go.components.OfType<Collider>().Where(c => c.enabled))
                {
                    Bounds b = c.bounds;
                    float lo = 0f, hi = 1f;
                    for (int i = 0; i < 60; i++)
                    {
                        float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                        if (b.SqrDistance(Vector3.Lerp(start, end, m1)) <= b.SqrDistance(Vector3.Lerp(start, end, m2))) hi = m2;
                        else lo = m1;
                    }
                    if (b.SqrDistance(Vector3.Lerp(start, end, lo)) <= radius * radius) return true;
                }
            }
            return false;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        protected virtual Vector3 Size => Vector3.zero;

        public Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, Size));
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        protected override Vector3 Size => size;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        /// <summary>
        /// Each axis is scaled separately here, whereas Unity scales the radius by the largest axis
        /// of the scale.
        /// </summary>
        protected override Vector3 Size => Vector3.one * (radius * 2f);
    }

    public class MeshCollider : Collider
    {
        // Host-set: the size of the mesh's box, which Unity reads from the mesh.
        public Vector3 meshSize = Vector3.one;

        protected override Vector3 Size => meshSize;
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange,
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126,
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool detectCollisions = true;
        public RigidbodyConstraints constraints;

        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void MoveRotation(Quaternion rot) => rotation = rot;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        /// <summary>
        /// Velocity changes at once here, whereas Unity applies the force in the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public class Collision
    {
        // Host-made: the collider that was touched.
        public Collision(Collider other)
        {
            collider = other;
        }

        public Collider collider { get; }

        public GameObject gameObject => collider.gameObject;

        public Transform transform => collider.transform;
    }
}
