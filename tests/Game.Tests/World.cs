using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The engine stand-in is one static world: each test starts it empty, with its own data folder.
    /// </summary>
    public abstract class WorldTest : IDisposable
    {
        protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "gyro-tests-" + Guid.NewGuid().ToString("N"));

        protected WorldTest()
        {
            Application.persistentDataPath = dataPath;
            Engine.Reset();
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }
    }
}
