using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine and its own save folder.
/// </summary>
public abstract class EngineTest : IDisposable {
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "golf-test-" + Guid.NewGuid());

    protected EngineTest() {
        Engine.Reset();
        Directory.CreateDirectory(SaveFolder);
        Application.persistentDataPath = SaveFolder;
    }

    public void Dispose() {
        Engine.Reset();
        Directory.Delete(SaveFolder, true);
    }
}
