// Stand-in for the Cinemachine package: the free-look camera's axes and the vector helper that
// src uses. No camera rig is driven.
namespace Cinemachine
{
    public struct AxisState
    {
        public float Value;
    }

    public class CinemachineFreeLook : UnityEngine.Behaviour
    {
        public AxisState m_XAxis;
        public AxisState m_YAxis;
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
