using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game on an empty scene with its own save folder, watching what the game says.
/// The engine is global, so tests run one at a time.
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly string saveFolder = Path.Combine(Path.GetTempPath(), "blob-tests-" + Guid.NewGuid());
    readonly StringWriter console = new StringWriter();
    readonly TextWriter standardOutput = Console.Out;

    protected SceneTest()
    {
        Console.SetOut(console);
        Application.persistentDataPath = saveFolder;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Launch();
    }

    public void Dispose()
    {
        Engine.Clear();
        Console.SetOut(standardOutput);
        Directory.Delete(saveFolder, true);
    }

    /// <summary>
    /// Quits and starts the game again, as the start does.
    /// </summary>
    protected static void Launch()
    {
        Engine.Clear();
        Scene.Build();
        Engine.Frames(2);
    }

    protected string Log => console.ToString();
    protected static GameManager Game => GameManager.Instance;
    protected static BlobBehaviour Blob => Game.blob.GetComponent<BlobBehaviour>();
    protected static Rigidbody2D Body => Game.blob.GetComponent<Rigidbody2D>();
    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    protected static GameObject Find(string name, int index = 0) => Player.Find(name, index);
    protected static int Count(string name) => Engine.Objects.Count(o => o.name == name && o.activeInHierarchy);
    protected static void Touch(string name, int index = 0) => Player.Touch(Find(name, index));
    protected static void Click(string name, int index = 0) => Player.Click(Find(name, index));
}
