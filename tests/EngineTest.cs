using System.IO;
using System.Linq;
using Example;
using Photon.Pun;
using UnityEngine;
using UnityEngine.InputSystem;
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

        // Offline players of the given classes, one every 3 units along x, on a ground-layer floor,
        // after their first frame.
        protected static GameObject[] SpawnOnFloor(params string[] classNames)
        {
            PhotonNetwork.OfflineMode = true;
            Host.Build(() =>
            {
                var floor = Builders.Obj("Ground");
                floor.layer = Builders.GroundLayer;
                floor.transform.position = new Vector3(0, -0.5f, 0);
                floor.Add<BoxCollider>().size = new Vector3(10, 1, 10);
            });
            var players = classNames.Select((c, i) => Builders.SpawnPlayer(c, new Vector3(3 * i, 0, 0))).ToArray();
            Host.Frame();
            return players;
        }

        // An input action performed with that value.
        protected static InputAction.CallbackContext In(object value) => new InputAction.CallbackContext(value, InputActionPhase.Performed);

        protected static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        // Degrees between two directions.
        protected static float Angle(Vector3 a, Vector3 b)
            => (float)(System.Math.Acos(System.Math.Clamp(Dot(a, b) / (a.magnitude * b.magnitude), -1f, 1f)) * 180 / System.Math.PI);
    }
}
