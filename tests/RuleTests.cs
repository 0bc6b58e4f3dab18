/*
 * Tests the game's rules against a launched scene, using the GameTest helpers: Launch, Wait, Tap,
 * Printed, Coins and the controller Gc. Each test writes PlayerPrefs before launching, because the
 * launched scene is what reads those keys. The tests then call controller methods such as Win,
 * KnifeFail, BonusHit and UpdateKnifeCounter directly. They advance game time with Wait and check
 * counter text, which windows are shown, the "[ad]" lines in the printed log, coins and the saved
 * prefs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules a round and the menus rest on: rewards, ads, knife count, shield and bonuses, rolls, achievements, unlocks,
/// the second chance and the saved layout.
/// </summary>
public class RuleTests : GameTest
{
    // Starts the scene straight into a level, as a reload after a win or restart does.
    void PlayFast(int levelIndex)
    {
        Host.Reset();
        // The index is written after Host.Reset and before Launch, so it is in place when the
        // scene starts.
        PlayerPrefs.SetInt("FastGameLvlIndex", levelIndex);
        Launch();
    }

    static TowerBonus Bonus(TowerBonusType type)
    {
        // Single throws unless exactly one bonus prefab has the given type.
        return Gc.bonusesPrefabs.Select(p => p.GetComponent<TowerBonus>()).Single(b => b.type == type);
    }

    [Fact]
    public void TheWinRewardFollowsTheLevelBands()
    {
        // The pairs are (level index, coins). Index 4 pays 50 and index 5 pays 100. The reward is
        // read as a difference, so the starting balance doesn't matter.
        foreach (var (won, reward) in new[] { (4, 50), (5, 100), (9, 100), (10, 125), (19, 125), (29, 150), (33, 150) })
        {
            PlayFast(won);
            int coins = Coins;
            Gc.Win();
            Assert.Equal(reward, Coins - coins);
        }
    }

    [Fact]
    public void AnInterstitialFollowsTheWinRules()
    {
        // Levels here are counted from 1, so each one is loaded at level - 1. Interstitials are
        // expected after winning levels 3, 15, 18 and 51, and not after levels 1, 4, 16 or 17.
        foreach (var (level, ad) in new[] { (1, false), (3, true), (4, false), (15, true), (16, false), (17, false), (18, true), (51, true) })
        {
            PlayFast(level - 1);
            // Clearing the captured output keeps ad lines from earlier iterations from being
            // counted.
            Output.GetStringBuilder().Clear();
            Gc.Win();
            // The ad must not appear before 1.9 s after the win, and must appear by 2.1 s.
            Wait(1.9f);
            Assert.DoesNotContain("[ad]", Printed);
            Wait(0.2f);
            Assert.Equal(ad, Printed.Contains("[ad] interstitial shown"));
        }
    }

    [Fact]
    public void EveryTenthLossShowsAnInterstitialCountingAcrossRestartsUntilAWin()
    {
        PlayFast(0);
        for (int i = 0; i < 5; i++) Gc.KnifeFail();
        Tap("RestartButton");
        Wait(0.1f);
        // Five losses, a restart and four more make nine, which is still below the tenth loss.
        for (int i = 0; i < 4; i++) Gc.KnifeFail();
        Assert.DoesNotContain("[ad] interstitial", Printed);
        Gc.KnifeFail();
        Assert.Contains("[ad] interstitial shown", Printed);
        for (int i = 0; i < 10; i++) Gc.KnifeFail();
        // Splitting on the phrase gives one more piece than it has matches. After twenty losses,
        // two pieces extra means two ads.
        Assert.Equal(2, Printed.Split("[ad] interstitial shown").Length - 1);
        Gc.Win();
        // A win clears the loss count that carried across the restart.
        Assert.Equal(0, PlayerPrefs.GetInt("DeathCounter"));
    }

    [Fact]
    public void TheKnifeCounterClampsAtZeroAndThenStopsThrowing()
    {
        PlayLevel();
        Gc.UpdateKnifeCounter(5, false);
        Assert.Equal("5", Text("KnifeCounter"));
        Assert.True(KnifeThrower.Instance.canThrow);
        // 5 - 7 = -2, which is clamped to 0, and throwing is disabled at zero.
        Gc.UpdateKnifeCounter(-7);
        Assert.Equal("0", Text("KnifeCounter"));
        Assert.False(KnifeThrower.Instance.canThrow);
        Wait(0.5f);
        Assert.False(KnifeThrower.Instance.canThrow);
        Gc.UpdateKnifeCounter(2);
        Assert.Equal("2", Text("KnifeCounter"));
        // After knives are added back, throwing resumes within half a second.
        Wait(0.5f);
        Assert.True(KnifeThrower.Instance.canThrow);
    }

    [Fact]
    public void AShieldAbsorbsOneFailAndRefundsTheKnife()
    {
        PlayLevel();
        Gc.BonusHit(Bonus(TowerBonusType.Shield));
        Assert.True(Gc.shieldEffect.activeSelf);
        Gc.UpdateKnifeCounter(3, false);
        // The shield takes this fail. The counter goes from 3 back up to 4, and the shield effect
        // turns off.
        Gc.KnifeFail();
        Assert.False(Shown("GameOverWindow"));
        Assert.Equal("4", Text("KnifeCounter"));
        Assert.False(Gc.shieldEffect.activeSelf);
        Gc.KnifeFail();
        Assert.True(Shown("GameOverWindow"));
        // The single bonus hit is the only coin source, so the balance is exactly one
        // goldBonusAmount.
        Assert.Equal(Gc.goldBonusAmount, Coins);
    }

    [Fact]
    public void BonusesSlowTheTowerForAWhileBreakRingsAndHalveObstacles()
    {
        PlayLevel();
        Gc.BonusHit(Bonus(TowerBonusType.SlowTower));
        var parts = Children(Tower.Instance).Select(go => go.GetComponent<TowerPart>()).ToList();
        // Boss parts keep a slowdown factor of 0, and every other part takes Gc.slowdownFactor.
        Assert.All(parts, p => Assert.Equal(p.isBoss ? 0 : Gc.slowdownFactor, p.towerRotator.rotateSettings.slowdownFactor));
        Wait(Gc.slowSpeedTime - 0.5f);
        Assert.Equal(Gc.slowdownFactor, CurrentRing.towerRotator.rotateSettings.slowdownFactor);
        // A second hit at slowSpeedTime - 0.5 restarts the timer. One second later the ring is
        // still slow, past where the first timer would have ended.
        Gc.BonusHit(Bonus(TowerBonusType.SlowTower));
        Wait(1);
        Assert.Equal(Gc.slowdownFactor, CurrentRing.towerRotator.rotateSettings.slowdownFactor);
        Wait(Gc.slowSpeedTime - 0.5f);
        Assert.All(parts, p => Assert.Equal(0, p.towerRotator.rotateSettings.slowdownFactor));

        TowerPart ring = CurrentRing;
        // This tops the ring up to five obstacle knives.
        for (int i = ring.spawnedKnifesCount; i < 5; i++)
        {
            GameObject knife = UnityEngine.Object.Instantiate(KnifeThrower.Instance.knifePrefab, ring.transform);
            knife.GetComponent<Knife>().SetAsObstacle();
            ring.AddObstacle(knife);
        }
        // Each hit leaves the ceiling of half: 5 becomes 3, 3 becomes 2, 2 becomes 1, and 1 stays
        // 1.
        foreach (int left in new[] { 3, 2, 1, 1 })
        {
            Gc.BonusHit(Bonus(TowerBonusType.ObstacleReduce));
            Assert.Equal(left, Children(ring).Count(go => go.CompareTag("Knife")));
        }

        int rings = Rings;
        Gc.BonusHit(Bonus(TowerBonusType.Explosion));
        Assert.Equal(rings - 1, Rings);
        // This is read before Lightning fires. Lightning removes two rings, or only one when this
        // next part is a boss.
        bool nextIsBoss = Tower.Instance.transform.GetChild(Rings - 2).GetComponent<TowerPart>().isBoss;
        Gc.BonusHit(Bonus(TowerBonusType.Lightning));
        Assert.Equal(rings - (nextIsBoss ? 2 : 3), Rings);
        // Eight bonus hits each pay goldBonusAmount: two slows, four obstacle reductions, one
        // explosion and one lightning. Each ring removed adds 2.
        Assert.Equal(8 * Gc.goldBonusAmount + 2 * (rings - Rings), Coins);
    }

    [Fact]
    public void RolledCountsStayInTheirRangesAndBoostersFollowTheChanceBands()
    {
        Launch();
        TowerPartSettings template = Gc.normalSettings.towerPartsSettings;
        // Two hundred rolls from one template must show exactly hit counts 4 and 5, obstacle
        // counts 1 and 2, and size offsets 0.5 to 0.8.
        var rolls = Enumerable.Range(0, 200).Select(_ => new TowerPartSettings(template)).ToList();
        Assert.Equal(new[] { 4, 5 }, rolls.Select(r => r.GetHitsCount).Distinct().OrderBy(v => v));
        Assert.Equal(new[] { 1, 2 }, rolls.Select(r => r.GetObstaclesCount).Distinct().OrderBy(v => v));
        Assert.Equal(new[] { 0.5, 0.6, 0.7, 0.8 }, rolls.Select(r => Math.Round(r.GetSizeOffset, 2)).Distinct().OrderBy(v => v));

        TowerSettings tower = Gc.normalSettings.towerSettings;
        // Init runs before the ring and booster counts are read.
        tower.Init();
        Assert.InRange(tower.CommonRingsCount, 3, 4);
        Assert.Equal(1, tower.BossRingsCount);
        for (int seed = 0; seed < 40; seed++)
        {
            UnityEngine.Random.InitState(seed);
            int roll = UnityEngine.Random.Range(0, 100);
            // Reseeding replays the draw that BoostersCount is expected to make. A roll below 60
            // gives 0 boosters, 60 to 89 gives 1, and 90 or more gives 2, so a roll of 75 gives 1.
            UnityEngine.Random.InitState(seed);
            Assert.Equal(roll < 60 ? 0 : roll < 90 ? 1 : 2, tower.BoostersCount);
        }
    }

    [Fact]
    public void AnAchievementWithAllStagesClaimedShowsComplete()
    {
        PlayerPrefs.SetInt("achieve_reward_TimeInGame", 5);
        // 3725.9 seconds shows as 1:02:05, which is 3600 + 120 + 5 with the fraction dropped. The
        // stored reward stage 5 marks every stage as claimed.
        PlayerPrefs.SetFloat("achieve_level_TimeInGame", 3725.9f);
        Launch();
        Wait(0.1f);
        Achieve time = AchieveManager.Instance.achieves[0];
        Assert.Equal("Achievement: 1:02:05/1:00:00", time.label.text);
        Assert.Equal("", time.rewardAmount.text);
        Assert.True(time.completeObject.activeSelf);
        Assert.False(time.btnGetParent.activeSelf);
        Assert.All(time.dots, d => Assert.True(d.activeSelf));
        // The second achievement has nothing stored and starts at 0/100.
        Assert.Equal("Achievement: 0/100", AchieveManager.Instance.achieves[1].label.text);
    }

    [Fact]
    public void DailyAchievementsAreKeptOnTheSameDayAndPickedAnewOnAnother()
    {
        const string dateKey = "Current Daily Achieve Date";
        Launch();
        Wait(0.1f);
        var picked = AchieveManager.Instance.curDailyAchieveInfos.Select(i => i.typeAchive).ToList();
        Assert.Equal(3, picked.Distinct().Count());
        foreach (var type in picked) PlayerPrefs.SetFloat("achieve_level_" + type, 30);

        Host.Reset();
        // Relaunching on the same day must keep the three picks and their progress of 30.
        Launch();
        Wait(0.1f);
        Assert.Equal(picked, AchieveManager.Instance.curDailyAchieveInfos.Select(i => i.typeAchive));
        Assert.Equal(30, PlayerPrefs.GetFloat("achieve_level_" + picked[0]));

        // The saved date is set to yesterday, in DateTime binary form as a string. The next launch
        // should rewrite it to today and reset each daily progress value to 0.
        PlayerPrefs.SetString(dateKey, DateTime.Now.AddDays(-1).ToBinary().ToString());
        Host.Reset();
        Launch();
        Wait(0.1f);
        Assert.Equal(DateTime.Now.ToShortDateString(), DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(dateKey))).ToShortDateString());
        Assert.All(AchieveManager.Instance.curDailyAchieveInfos, i => Assert.Equal(0, PlayerPrefs.GetFloat("achieve_level_" + i.typeAchive)));
    }

    [Fact]
    public void OnlyWinningTheNewestLevelUnlocksTheNextAndTheWinnerPlaysTheFollowingLevel()
    {
        PlayerPrefs.SetInt("CurrentLevelPrefName", 3);
        PlayFast(0);
        // The stored unlock is 3, and winning index 0 leaves it alone.
        Gc.Win();
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentLevelPrefName"));
        PlayFast(2);
        // Index 2 is the newest unlocked level. Winning it raises the unlock to 4 and queues index
        // 3 as the next fast game.
        Gc.Win();
        Assert.Equal(4, PlayerPrefs.GetInt("CurrentLevelPrefName"));
        Assert.Equal(3, PlayerPrefs.GetInt("FastGameLvlIndex"));
    }

    [Fact]
    public void TheSecondChanceClosesWhenDeclinedOrWhenItsCountdownEnds()
    {
        PlayFast(0);
        Gc.KnifeFail();
        // Declining the second chance goes straight to the game-over window.
        Tap("NoThanksButton");
        Assert.False(Shown("SecondChanceWindow"));
        Assert.True(Shown("GameOverWindow"));

        Tap("RestartButton");
        Wait(0.1f);
        Gc.KnifeFail();
        // Without input, the second-chance window closes between 4.9 s and 5.1 s after the fail.
        Wait(4.9f);
        Assert.True(Shown("SecondChanceWindow"));
        Wait(0.2f);
        Assert.False(Shown("SecondChanceWindow"));
    }

    [Fact]
    public void AnUnreadableLayoutFileIsRolledAnewAndOverwritten()
    {
        string file = Path.Combine(DataPath, "LevelSettings", "000000");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // This writes text that is not a layout into the layout file that the first level uses.
        File.WriteAllText(file, "not a layout");
        PlayLevel();
        Assert.False(Tower.Instance.currentSettings.IsSettingsLoaded());
        // The level rolled a fresh layout and saved it over the bad file, with one entry per ring.
        Assert.True(Serialization.LoadFromBinnary(file, out LevelSettings saved));
        Assert.Equal(Rings, saved.tpsList.Count);
    }
}
