using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Hopetown.Tests
{
    [CollectionDefinition("engine", DisableParallelization = true)]
    public class EngineCollection { }

    // Each test starts from a fresh engine, an empty save in its own file, and a seeded Random.
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            Engine.Reset();
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "hopetown-test-" + Guid.NewGuid().ToString("N") + ".json");
            PlayerPrefs.Reload();
            UnityEngine.Random.InitState(7);
        }

        public void Dispose()
        {
            Engine.Reset();
            File.Delete(PlayerPrefs.FilePath);
        }
    }
}
