/*
 * Plays rounds end to end through taps and waits, then checks the tower, counters, coins and saved
 * files that result. PlayLevel turns off random bonuses so coin counts are exact. ThrowClear waits
 * for a clear line and a settled ring before each throw, while the fail test stops the rotation so
 * its second knife meets the first. Saved choices are tested by reloading the scene, or by
 * resetting the engine over the same DataPath, and reading what the game restored.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// A round: level select, start, throw, fail, win, bonuses, pause, saved choices.
/// </summary>
public class PlayTests : GameTest
{
    [Fact]
    public void LevelSelectShowsAButtonPerLevelUnlockedUpToTheSavedOne()
    {
        // A saved 3 unlocks and labels the first three buttons; the active indicator sits on the
        // third button, index 2.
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
        // The fourth button is locked, so the tap is refused and the select window stays.
        Assert.False(Program.Tap("LevelButton", 4));
        Wait(0.1f);
        Assert.True(Shown("SelectWindow"));

        // A saved value past the last level puts the indicator on the last button.
        PlayerPrefs.SetInt("CurrentLevelPrefName", buttons.Count + 1);
        Host.Reset();
        Launch();
        Wait(0.1f);
        Assert.Equal(GameObject.Find("LevelGrid").transform.GetChild(buttons.Count - 1), GameObject.Find("ActiveLevelIndicator").transform.parent);
    }

    /// <summary>
    /// One boss/lives/knives/scale entry per ring, in child order, so two towers built from the
    /// same settings give the same string.
    /// </summary>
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
        // Bosses come first among the tower's children. Child i stands (rings - 1 - i) ring
        // intervals up: with 5 rings, child 0 is at 4 intervals and the last child at 0. Each ring
        // holds as many knife children as it spawned.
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
        // Level index 0 saves its settings to LevelSettings/000000 under DataPath.
        Assert.True(File.Exists(Path.Combine(DataPath, "LevelSettings", "000000")));
        string layout = Layout();

        TowerRotator rotator = Tower.Instance.globalRotator;
        float angle = rotator.transform.eulerAngles.y;
        int side = rotator.rotateSettings.rotateSide;
        // The rotator must reverse direction within 10 s and have turned by then.
        WaitFor(() => rotator.rotateSettings.rotateSide != side);
        Assert.NotEqual(angle, rotator.transform.eulerAngles.y);

        // Reseeding with 99 and reloading must still reproduce the layout, showing the tower comes
        // from the saved file.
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
        // The second tap comes while the first knife is in flight and makes no knife, so only one
        // clone exists. The counter drops at the throw, but lifeCount drops only after the 0.3 s
        // landing.
        Tap("ThrowArea");
        Tap("ThrowArea");
        Assert.Single(Host.Roots, go => go.name == "Knife(Clone)");
        Assert.Equal((hits - 1).ToString(), Text("KnifeCounter"));
        Wait(0.3f);
        Assert.Equal(hits - 1, ring.lifeCount);
        Assert.Contains("[sound] towerRingHit", Printed);
        // A stuck knife has no Rigidbody, so the ring holds its spawned knives plus one without
        // one.
        Assert.Equal(ring.spawnedKnifesCount + 1, Children(ring).Count(go => go.CompareTag("Knife") && go.GetComponent<Rigidbody>() == null));

        // hits - 1 more clear throws use up the ring's lives. It is destroyed, breaks into 12
        // physics parts, pays 2 coins and moves the slider one step of 1/rings.
        for (int i = 1; i < hits; i++) ThrowClear();
        Assert.True(ring == null);
        Assert.Contains("[sound] ringBrake", Printed);
        Assert.Equal(12, Host.Roots.Count(go => go.name.StartsWith("Part") && go.GetComponent<Rigidbody>() != null));
        Assert.Equal(rings - 1, Rings);
        Assert.Equal(2, Coins);
        Assert.Equal("2", Text("CoinLabel"));
        Assert.Equal(1f / rings, Gc.levelProgressSlider.value, 3);
        // The next ring comes down to y 0, and the counter then shows its lives.
        WaitFor(() => System.Math.Abs(CurrentRing.transform.position.y) < 0.01f);
        Assert.Equal(CurrentRing.lifeCount.ToString(), Text("KnifeCounter"));
    }
}

/// <summary>
/// Failing, second chance, restart, winning, bonuses, pause, and saved level and knife across
/// reloads.
/// </summary>
public class RoundTests : GameTest
{
    [Fact]
    public void AKnifeMeetingAStuckKnifeFailsAndTheSecondChanceGivesOneKnifeOncePerRound()
    {
        PlayLevel();
        WaitFor(ReadyToThrow);
        // With rotation stopped, the second knife flies into the first and fails the round.
        Tower.Instance.globalRotator.rotate = false;
        Tap("ThrowArea");
        Wait(0.3f);
        string knives = Text("KnifeCounter");
        Tap("ThrowArea");
        Wait(0.3f);
        Assert.Contains("[sound] knifeHit", Printed);
        // The lose clip plays at half volume; the second-chance window and its video marker
        // appear, and gameStarted is false.
        Assert.Contains("[sound] loose volume 0.5", Printed);
        Assert.True(Shown("GameOverWindow"));
        Assert.True(Shown("SecondChanceWindow"));
        Assert.True(Shown("VideoIndicator"));
        Assert.False(Gc.gameStarted);

        // The rewarded video gives back the knife spent on the failed throw, so the counter reads
        // as before that throw. A second failure offers no second chance.
        Tap("SecondChanceButton");
        Assert.Contains("[ad] rewarded video shown", Printed);
        Assert.False(Shown("SecondChanceWindow"));
        Assert.False(Shown("GameOverWindow"));
        Assert.Equal(knives, Text("KnifeCounter"));
        Wait(0.3f);
        Tap("ThrowArea");
        Wait(0.3f);
        Assert.True(Shown("GameOverWindow"));
        Assert.False(Shown("SecondChanceWindow"));

        // Restart rebuilds the level from its saved settings file.
        Tap("RestartButton");
        Wait(2);
        Assert.True(Shown("GameWindow"));
        Assert.False(Shown("GameOverWindow"));
        Assert.True(Tower.Instance.currentSettings.IsSettingsLoaded());
    }

    [Fact]
    public void BreakingTheLastRingWinsPaysAndLoadsTheNextLevel()
    {
        PlayLevel();
        int rings = Rings;
        bool wall = false;
        // At most 60 clear throws must break every ring, and a wall must have been active at some
        // point along the way.
        for (int i = 0; i < 60 && Rings > 0; i++)
        {
            ThrowClear();
            wall |= Tower.Instance.walls.Any(w => w.activeSelf);
        }
        Assert.True(wall);
        Assert.Contains("[sound] win", Printed);
        Assert.True(Shown("WinWindow"));
        // Two coins for every ring broken but one, plus 50: 5 rings give 2 × 4 + 50 = 58.
        Assert.Equal(2 * (rings - 1) + 50, Coins);
        Assert.Equal(1, Crystals);
        var rows = AchieveManager.Instance.achieves.Concat(AchieveManager.Instance.achieves_Daily).ToDictionary(a => a.type, a => a.label.text);
        Assert.Equal("Achievement: " + Coins + "/100", rows[AchieveManager.TypeAchive.CollectMoney]);
        Assert.Equal("Daily task: " + Coins + "/100", rows[AchieveManager.TypeAchive.Daily_CollectMoney]);
        Assert.Equal("Achievement: 1/1", rows[AchieveManager.TypeAchive.CollectCrystal]);
        Assert.Equal("Daily task: 1/1", rows[AchieveManager.TypeAchive.Daily_CollectCrystal]);
        // Winning level 1 logs reaching level 2, sets currentLevel to index 1 and saves 2 as the
        // level pref.
        Assert.Equal("LevelReached_2", Pet.Analytics.Instance.events.Last().eventName);
        Assert.Equal(1, GameSettings.currentLevel);
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevelPrefName"));

        string loading = null;
        // The replacement builder records the loading screen's state while the next scene is
        // built. Wait(3) lets the scheduled load run, and level index 1 saves to 000001.
        SceneManager.Register("game", () =>
        {
            loading = LoadingScreen.Instance.loadingWindow.activeSelf + " " + LoadingScreen.Instance.loadingLabel.text;
            GameScene.Build();
        });
        Wait(3);
        Assert.Equal("True Loading", loading);
        Assert.True(Shown("GameWindow"));
        Assert.True(File.Exists(Path.Combine(DataPath, "LevelSettings", "000001")));
    }

    static TowerBonus SpawnBonus(GameObject prefab)
    {
        // The bonus is taken as the last child of the current ring that has a TowerBonus.
        CurrentRing.SpawnBonus(prefab);
        return Children(CurrentRing).Select(go => go.GetComponent<TowerBonus>()).Last(b => b != null);
    }

    [Fact]
    public void AKnifeStuckNextToABonusCollectsIt()
    {
        PlayLevel();
        TowerBonus bonus = SpawnBonus(Gc.goldBonusPrefab);
        // Waits until the bonus is on the near side, z below 0, and within 0.3 of x 0, so the
        // knife lands beside it. Collecting it pays goldBonusAmount, removes its collider and
        // shows its hit effect.
        WaitFor(() => ReadyToThrow() && bonus.transform.position.z < 0 && System.Math.Abs(bonus.transform.position.x) < 0.3f, 20);
        Tap("ThrowArea");
        Wait(0.3f);
        Assert.Equal(Gc.goldBonusAmount, Coins);
        Assert.Contains("[sound] getMoney", Printed);
        Assert.Null(bonus.GetComponent<Collider>());
        Assert.True(bonus.hitEffect.gameObject.activeSelf);
    }

    [Fact]
    public void PauseStopsTimeAndThrowingWhileParticlesStepInRealTime()
    {
        PlayLevel();
        TowerBonus bonus = SpawnBonus(Gc.goldBonusPrefab);
        // The hit effect's time is read before and after the pause.
        bonus.DestroyBonus();
        Tap("PauseButton");
        Assert.Equal(0, Time.timeScale);
        float angle = Tower.Instance.globalRotator.transform.eulerAngles.y, particles = bonus.hitEffect.time;
        string knives = Text("KnifeCounter");
        Tap("ThrowArea");
        // While timeScale is 0, a tap throws nothing and the tower does not turn, yet the
        // particles advance by the full second waited.
        Wait(1);
        Assert.DoesNotContain(Host.Roots, go => go.name == "Knife(Clone)");
        Assert.Equal(knives, Text("KnifeCounter"));
        Assert.Equal(angle, Tower.Instance.globalRotator.transform.eulerAngles.y);
        Assert.Equal(particles + 1, bonus.hitEffect.time, 3);

        // Resume restores timeScale 1, and a throw then spends a knife again.
        Tap("ResumeButton");
        Assert.Equal(1, Time.timeScale);
        ThrowClear();
        Assert.NotEqual(knives, Text("KnifeCounter"));
    }

    [Fact]
    public void LevelAndKnifeSurviveASceneLoadAndANewLaunch()
    {
        Launch();
        // Level index 3, knife 2, 30 coins and 2 crystals must survive a scene load, with the
        // level label reading 4.
        GameSettings.SaveCurrentLevel(3);
        GameSettings.SavePlayerKnife(2);
        RewardedVideoController.Instance.AddCurrency(30);
        Pet.CustomCurrencyData.Instance.AddCustomCurrency(2);
        SceneManager.LoadScene("game");
        Host.Frame();
        Assert.Equal("4", Text("LevelLabel"));
        Assert.Equal("30", Text("CoinLabel"));
        Assert.Equal("2", Text("CrystalLabel"));
        Assert.Equal(2, Gc.playerKnifeIndex);

        Host.Reset();
        // Zeroing the static fields shows that the next Launch reads level 3 and knife 2 back from
        // PlayerPrefs.
        GameSettings.currentLevel = GameSettings.playerKnife = 0;
        Launch();
        Assert.Equal(3, GameSettings.currentLevel);
        Assert.True(Shown("MenuKnife/Skin2"));
    }
}
