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
    }
}
