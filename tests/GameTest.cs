using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty saved-data folder and a fresh engine, builds the scene as the example does,
/// and reads what the game prints.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter Output = new StringWriter();
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Host.Reset();
        UnityEngine.Random.InitState(7);
        Console.SetOut(Output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Host.Reset();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }

    protected static GameController Gc { get { return GameController.Instance; } }
    protected static TowerPart CurrentRing { get { return Tower.Instance.towerProperties.currentPart; } }
    protected static int Rings { get { return Tower.Instance.transform.childCount; } }
    protected static int Coins { get { return RewardedVideoController.Instance.GetCurrency(); } }
    protected static int Crystals { get { return Pet.CustomCurrencyData.Instance.GetCustomCurrency(); } }
    protected string Printed { get { return Output.ToString(); } }

    protected static void Launch() { Program.Start(); }
    protected static void Wait(float seconds) { Host.Run(seconds); }
    protected static void Tap(string name, int n = 1) { Assert.True(Program.Tap(name, n), "nothing took the tap on " + name); }
    // GameObject.Find sees active objects only.
    protected static bool Shown(string name) { return GameObject.Find(name) != null; }
    protected static string Text(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }
    protected static IEnumerable<GameObject> Children(Component parent)
    {
        return Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).gameObject);
    }

    /// <summary>
    /// Launches, taps a level button and waits for the tower to stand; without bonuses the coins are exact.
    /// </summary>
    protected static void PlayLevel(int button = 1, bool bonuses = false)
    {
        Launch();
        Tower.Instance.spawnBoosters = Tower.Instance.spawnGoldBoosters = bonuses;
        Tap("LevelButton", button);
        Wait(2);
    }

    protected static void WaitFor(Func<bool> condition, float limit = 10)
    {
        for (int i = 0; i < limit * 60 && !condition(); i++) Host.Frame();
        Assert.True(condition(), "waited " + limit + " s in vain");
    }

    // A stuck knife or a wall in front of the tower, on the throwing line.
    protected static bool Blocked()
    {
        return Program.ActiveObjects().Any(go => go.transform.position.z < 0 && System.Math.Abs(go.transform.position.y) < 0.6f
            && (go.CompareTag("Wall") && System.Math.Abs(go.transform.position.x) < 2.2f
                || go.CompareTag("Knife") && go.transform.parent != null && System.Math.Abs(go.transform.position.x) < 0.9f));
    }

    protected static bool ReadyToThrow()
    {
        return KnifeThrower.Instance.canThrow && CurrentRing != null && !Blocked()
            && System.Math.Abs(CurrentRing.transform.position.y - Tower.Instance.transform.position.y) < 0.01f;
    }

    /// <summary>
    /// Throws once the way is clear and the ring has settled, as a player waits for a gap, then lets it land.
    /// </summary>
    protected static void ThrowClear()
    {
        WaitFor(ReadyToThrow, 20);
        Tap("ThrowArea");
        Wait(0.3f);
    }
}
