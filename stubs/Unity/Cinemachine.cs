// Stand-in for the Cinemachine package: the free-look camera's axes, which place the player's
// camera after Update as the rig does, and the vector helper that src uses.
namespace Cinemachine
{
    using UnityEngine;

    public struct AxisState
    {
        public float Value;
    }

    public class CinemachineFreeLook : MonoBehaviour
    {
        public AxisState m_XAxis;
        public AxisState m_YAxis;
        public Transform Follow;

        // Host-set (in Unity the CinemachineBrain on the camera): the camera that this rig places,
        // and where it stands from the followed body at yaw 0.
        public Camera Camera;
        public Vector3 Offset;

        // The camera's yaw comes from the x axis, not from the body's turn.
        private void LateUpdate()
        {
            if (Follow == null || Camera == null) return;
            Quaternion yaw = Quaternion.Euler(0f, m_XAxis.Value, 0f);
            Camera.transform.SetPositionAndRotation(Follow.position + yaw * Offset, yaw);
        }
    }
}

namespace Cinemachine.Utility
{
    public static class UnityVectorExtensions
    {
        // True when every component is within 1e-4 of zero.
        public static bool AlmostZero(this UnityEngine.Vector3 v)
            => UnityEngine.Mathf.Abs(v.x) < 1e-4f && UnityEngine.Mathf.Abs(v.y) < 1e-4f && UnityEngine.Mathf.Abs(v.z) < 1e-4f;
    }
}
