using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The jobs of a round: level select, start, throw, fail, win, bonuses, pause, saved choices.
/// </summary>
public class PlayTests : GameTest
{
    [Fact]
    public void LevelSelectShowsAButtonPerLevelUnlockedUpToTheSavedOne()
    {
        PlayerPrefs.SetInt("CurrentLevelPrefName", 3);
        Launch();
        Wait(0.1f);
        Assert.True(Shown("SelectWindow"));
        Assert.False(Shown("GameWindow"));
        var buttons = Children(GameObject.Find("LevelGrid").transform).Select(go => go.GetComponent<SelectLevelButton>()).ToList();
        Assert.Equal(Gc.levelDifficulties.Count, buttons.Count);
        for (int i = 0; i < buttons.Count; i++)
        {
            Assert.Equal(i < 3, buttons[i].levelButton.isEnabled);
            Assert.Equal(i < 3, buttons[i].levelIndexLabel.gameObject.activeSelf);
        }
        Assert.Equal("3", buttons[2].levelIndexLabel.text);
        Assert.Equal(buttons[2].transform, GameObject.Find("ActiveLevelIndicator").transform.parent);
        Assert.False(Program.Tap("LevelButton", 4));
        Wait(0.1f);
        Assert.True(Shown("SelectWindow"));
    }

    static string Layout()
    {
        return string.Join(" ", Children(Tower.Instance.transform).Select(go => go.GetComponent<TowerPart>())
            .Select(p => p.isBoss + "/" + p.lifeCount + "/" + p.spawnedKnifesCount + "/" + p.transform.localScale.x));
    }

    [Fact]
    public void StartingALevelStacksItsRingsSpinsThemAndReplaysTheSavedLayout()
    {
        PlayLevel();
        Assert.True(Shown("GameWindow"));
        Assert.False(Shown("SelectWindow"));
        TowerSettings settings = Tower.Instance.currentSettings.towerSettings;
        int rings = settings.CommonRingsCount + settings.BossRingsCount;
        Assert.Equal(rings, Rings);
        Assert.Equal(rings, Gc.levelProgressSlider.numberOfSteps);
        for (int i = 0; i < rings; i++)
        {
            TowerPart ring = Tower.Instance.transform.GetChild(i).GetComponent<TowerPart>();
            Assert.Equal(i < settings.BossRingsCount, ring.isBoss);
            Assert.Equal((rings - 1 - i) * GameScene.RingInterval, ring.transform.position.y, 3);
            Assert.Equal(ring.spawnedKnifesCount, Children(ring).Count(go => go.CompareTag("Knife")));
        }
        Assert.Equal(CurrentRing.lifeCount.ToString(), Text("KnifeCounter"));
        Assert.True(File.Exists(Path.Combine(DataPath, "LevelSettings", "000000")));
        string layout = Layout();

        TowerRotator rotator = Tower.Instance.globalRotator;
        float angle = rotator.transform.eulerAngles.y;
        int side = rotator.rotateSettings.rotateSide;
        WaitFor(() => rotator.rotateSettings.rotateSide != side);
        Assert.NotEqual(angle, rotator.transform.eulerAngles.y);

        UnityEngine.Random.InitState(99);
        SceneManager.LoadScene("game");
        Host.Frame();
        Tap("LevelButton");
        Wait(2);
        Assert.True(Tower.Instance.currentSettings.IsSettingsLoaded());
        Assert.Equal(layout, Layout());
    }

    [Fact]
    public void ATapThrowsOneKnifeThatSticksAndEnoughOfThemBreakTheRing()
    {
        PlayLevel();
        TowerPart ring = CurrentRing;
        int hits = ring.lifeCount, rings = Rings;
        WaitFor(ReadyToThrow);
        Tap("ThrowArea");
        Tap("ThrowArea");
        Assert.Single(Host.Roots, go => go.name == "Knife(Clone)");
        Assert.Equal((hits - 1).ToString(), Text("KnifeCounter"));
        Wait(0.3f);
        Assert.Equal(hits - 1, ring.lifeCount);
        Assert.Contains("[sound] towerRingHit", Printed);
        Assert.Equal(ring.spawnedKnifesCount + 1, Children(ring).Count(go => go.CompareTag("Knife") && go.GetComponent<Rigidbody>() == null));

        for (int i = 1; i < hits; i++) ThrowClear();
        Assert.True(ring == null);
        Assert.Contains("[sound] ringBrake", Printed);
        Assert.Equal(12, Host.Roots.Count(go => go.name.StartsWith("Part") && go.GetComponent<Rigidbody>() != null));
        Assert.Equal(rings - 1, Rings);
        Assert.Equal(2, Coins);
        Assert.Equal("2", Text("CoinLabel"));
        Assert.Equal(1f / rings, Gc.levelProgressSlider.value, 3);
        WaitFor(() => System.Math.Abs(CurrentRing.transform.position.y) < 0.01f);
        Assert.Equal(CurrentRing.lifeCount.ToString(), Text("KnifeCounter"));
    }
}
