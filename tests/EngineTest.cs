using System.IO;
using Example;
using Photon.Pun;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Every test starts from a reset engine, prefs and network, with the example's prefabs and scenes.
    public abstract class EngineTest
    {
        protected EngineTest()
        {
            Host.Reset();
            PhotonHost.Reset();
            Host.Log = TextWriter.Null;
            Builders.RegisterAll();
        }

        protected static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        // Degrees between two directions.
        protected static float Angle(Vector3 a, Vector3 b)
            => (float)(System.Math.Acos(System.Math.Clamp(Dot(a, b) / (a.magnitude * b.magnitude), -1f, 1f)) * 180 / System.Math.PI);
    }
}
