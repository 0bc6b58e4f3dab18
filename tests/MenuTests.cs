/*
 * Drives the menus through Launch, taps and waits, then checks which windows are active, what the
 * labels read and what PlayerPrefs kept. Several tests call Host.Reset and Launch again without
 * clearing DataPath, so the second run starts a fresh engine over the same saved file and shows
 * what survived. Short waits or a single Host.Frame come before labels and grids are read, so the
 * scene has run its first updates.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The menus: windows, knife shop, achievements, sound, store link, menu knife, effects.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Names of the active children of the menu controller whose names end in Window; exactly one
    /// name is expected while a single window is open.
    /// </summary>
    static string[] OpenWindows()
    {
        return Children(MenuController.Instance).Where(go => go.activeSelf && go.name.EndsWith("Window")).Select(go => go.name).ToArray();
    }

    [Fact]
    public void MenuWindowsOpenOneAtATimeAndBackReturnsToMain()
    {
        // The saved level is zero-based: a stored 4 is expected to read 5 on the level label.
        PlayerPrefs.SetInt("CurrentPlayerLevel", 4);
        Launch();
        Wait(0.1f);
        Assert.Equal("5", Text("LevelLabel"));
        Assert.Equal(new[] { "MainMenuWindow" }, OpenWindows());
        foreach (string window in new[] { "ItemsShop", "Achievements", "DailyRewards", "InAppShop", "Settings" })
        {
            // The items shop is the one window whose button is not named after it.
            Tap(window == "ItemsShop" ? "ShopButton" : window + "Button");
            Assert.Equal(new[] { window + "Window" }, OpenWindows());
            Tap("BackButton");
            Assert.Equal(new[] { "MainMenuWindow" }, OpenWindows());
        }
    }

    [Fact]
    public void TheShopSellsKnivesForCoinsCrystalsOrVideosAndSelectsThem()
    {
        Launch();
        Wait(0.1f);
        Tap("ShopButton");
        Host.Frame();
        // The item buttons are read in child order after the frame above; their sortOrder must run
        // 0 to 3.
        var items = Children(GameObject.Find("ShopItems").transform).Select(go => go.GetComponent<SelectKnifeButton>()).ToList();
        Assert.Equal(new[] { 0, 1, 2, 3 }, items.Select(i => i.sortOrder));
        Assert.Equal("KnifeIcon3", items[3].itemIcon.sprite2D.name);
        Assert.True(Shown("LockItemLockByPrice0/ActiveIcon"));

        // With no coins the first tap leaves the lock. After 100 coins a tap unlocks the item and
        // spends them all, taking the coin label to 0. A third tap selects the knife, which is
        // saved as index 1 and shown on the menu knife.
        Tap("LockItemLockByPrice1");
        Assert.True(Shown("LockItemLockByPrice1/Lock"));
        RewardedVideoController.Instance.AddCurrency(100);
        Tap("LockItemLockByPrice1");
        Assert.False(Shown("LockItemLockByPrice1/Lock"));
        Assert.Equal("0", Text("CoinLabel"));
        Assert.Equal("Achievement: 100/100", AchieveManager.Instance.achieves[1].label.text);
        Tap("LockItemLockByPrice1");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentPlayerKnife"));
        Assert.True(Shown("LockItemLockByPrice1/ActiveIcon"));
        Assert.False(Shown("LockItemLockByPrice0/ActiveIcon"));
        Assert.True(Shown("MenuKnife/Skin1"));
        Assert.False(Shown("MenuKnife/Skin0"));

        Tap("LockItemLockByPrice2");
        Assert.True(Shown("LockItemLockByPrice2/Lock"));
        // Two crystals pay for item 2, leaving 0, and the crystals row then reads 2 against its
        // stage of 1.
        Pet.CustomCurrencyData.Instance.AddCustomCurrency(2);
        Assert.Equal("2", Text("CrystalLabel"));
        Tap("LockItemLockByPrice2");
        Assert.False(Shown("LockItemLockByPrice2/Lock"));
        Assert.Equal("0", Text("CrystalLabel"));
        Assert.Equal("Achievement: 2/1", AchieveManager.Instance.achieves[2].label.text);

        // The video item needs two taps: one view reads 1/2 and the second removes the lock.
        Tap("LockItemLockByVideo3");
        Assert.Equal("1/2", Text("LockItemLockByVideo3/Lock/Count"));
        Tap("LockItemLockByVideo3");
        Assert.False(Shown("LockItemLockByVideo3/Lock"));

        // With a fresh engine over the same DataPath, the bought knife stays unlocked and a thrown
        // knife carries skin 1.
        Host.Reset();
        Launch();
        Wait(0.1f);
        Tap("ShopButton");
        Host.Frame();
        Assert.False(Shown("LockItemLockByPrice1/Lock"));
        Tap("BackButton");
        Tap("LevelButton");
        WaitFor(ReadyToThrow);
        Tap("ThrowArea");
        Assert.True(Shown("Knife(Clone)/Skin1"));

        // A second, longer category with videos where the first has prices reuses the same items.
        Host.Reset();
        // The scene builder is replaced before loading so the shop gets a second category of five
        // items. i % 4 puts videos at 0 and 4 and prices at 1 to 3, each video item needing 3
        // views.
        SceneManager.Register("game", () =>
        {
            GameScene.Build();
            var category = new LockItemsCategory();
            foreach (int i in new[] { 0, 1, 2, 3, 4 })
                category.listItems.Add(new ListItem { lockOnStart = true, typeLock = i % 4 == 0 ? LockItem.TypeLock.LockByVideo : LockItem.TypeLock.LockByPrice, videosToUnlock = 3, sortOrder = i, itemIcon = new Sprite() });
            GameObject.Find("Shop").GetComponent<RewardedVideoController>().lockItems.Add(category);
        });
        SceneManager.LoadScene("game");
        Wait(0.1f);
        // Both video items of the new category must show their own 0/3 counts.
        GameObject.Find("Shop").GetComponent<RVCShopGenerator>().UpdateItemsAndShow(1);
        Tap("ShopButton");
        Assert.Equal("0/3", Text("LockItemLockByVideo0/Lock/Count"));
        Assert.Equal("0/3", Text("LockItemLockByVideo4/Lock/Count"));
    }

    [Fact]
    public void AchievementRowsCountTimeCoinsAndCrystalsAndPayTheirStages()
    {
        // 59.5 s of play and 50 coins are stored before launch, just short of the first stages of
        // the time and coins rows.
        PlayerPrefs.SetFloat("achieve_level_TimeInGame", 59.5f);
        PlayerPrefs.SetFloat("achieve_level_CollectMoney", 50);
        Launch();
        // The grid is still empty after the first frame; the rows exist only after the second.
        Host.Frame();
        Assert.Equal(0, AchieveManager.Instance.achievesGrid.transform.childCount);
        Host.Frame();
        Assert.Equal(3, AchieveManager.Instance.achieves_Daily.Length);
        Assert.Equal(3, AchieveManager.Instance.achieves.Length);
        Tap("AchievementsButton");
        Achieve time = AchieveManager.Instance.achieves[0], money = AchieveManager.Instance.achieves[1];
        Assert.False(time.btnGet.activeSelf);
        Assert.False(money.btnGet.activeSelf);
        // 59.5 + 1 = 60.5 s passes the one-minute stage, so its Get button appears. Claiming it
        // pays 50 coins, lights the first dot and moves the label on to the five-minute stage.
        Wait(1);
        Assert.True(time.btnGet.activeSelf);
        Tap("AchieveRow(Clone)/GetButtonParent/GetButton");
        Assert.Equal(50, Coins);
        Assert.True(time.dots[0].activeSelf);
        Assert.False(time.dots[1].activeSelf);
        Assert.False(time.btnGet.activeSelf);
        Assert.Equal("Achievement: 0:01:00/0:05:00", time.label.text);

        // The 50 coins claimed reach the coins row's first stage, which pays a crystal.
        Assert.True(money.btnGet.activeSelf);
        Tap("AchieveRow(Clone)/GetButtonParent/GetButton");
        Assert.Equal(1, Crystals);
        // 50 stored plus 50 claimed gives 100, which meets the first stage, so the label moves on
        // to 500. The crystal paid shows on the crystals row and on its daily task.
        Assert.Equal("Achievement: 100/500", money.label.text);
        Assert.Equal("Achievement: 1/1", AchieveManager.Instance.achieves[2].label.text);
        // Daily rows count only this session: 1 s of play, one crystal and 50 coins. Their order
        // is not fixed, so the labels are sorted.
        Assert.Equal(new[] { "Daily task: 0:00:01/0:01:00", "Daily task: 1/1", "Daily task: 50/100" },
            AchieveManager.Instance.achieves_Daily.Select(a => a.label.text).OrderBy(t => t));
    }

    [Fact]
    public void GameEventsPlayTheirClipsAndTheMuteButtonIsRemembered()
    {
        // The first throw plays the hit clip at full volume; muting then sets the listener volume
        // to 0 and swaps the on and off icons.
        PlayLevel();
        ThrowClear();
        Assert.Contains("[sound] towerRingHit volume 1", Printed);
        Tap("SettingsButton");
        Tap("MuteButton");
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Shown("SoundOff"));
        Assert.False(Shown("SoundOn"));
        ThrowClear();
        Assert.Contains("[sound] towerRingHit volume 0", Printed);

        // After a restart over the same DataPath the game is still muted, so no clip plays at
        // volume 1; tapping again unmutes.
        Host.Reset();
        Output.GetStringBuilder().Clear();
        PlayLevel();
        ThrowClear();
        Assert.Contains("[sound] towerRingHit volume 0", Printed);
        Assert.DoesNotContain("volume 1", Printed);
        Tap("SettingsButton");
        Assert.True(Shown("SoundOff"));
        Tap("MuteButton");
        Assert.Equal(1, AudioListener.volume);
        Assert.True(Shown("SoundOn"));
        // Pointed at a source, the button mutes that source and leaves the listener volume at 1.
        GameObject.Find("MuteButton").GetComponent<MuteSound>().aSource = SoundPlayer.Instance.loopSoundSource;
        Tap("MuteButton");
        Assert.True(SoundPlayer.Instance.loopSoundSource.mute);
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void TheRateButtonOpensTheStoreAndHidesWhenItsAndroidFlagIsOff()
    {
        Launch();
        Tap("SettingsButton");
        // The store link only shows up as printed output from the OpenURL stub.
        Tap("RateButton");
        Assert.Contains("[url] market://details?id=com.example.game", Printed);

        Host.Reset();
        Launch();
        // Children is used because the rate button sits in the closed settings window, and
        // GameObject.Find skips inactive objects. With its android flag cleared, the button is
        // hidden once the window opens and a frame runs.
        Children(MenuController.Instance.settingsWindow.transform).Single(go => go.name == "RateButton").GetComponent<OpenUrl>().android = false;
        Tap("SettingsButton");
        Host.Frame();
        Assert.False(Shown("RateButton"));
    }

    [Fact]
    public void DraggingTurnsTheMenuKnifeAndIdleTimeTurnsItByItself()
    {
        Launch();
        Transform knife = MenuController.Instance.knifeScript.transform;
        // A drag of 6 turns the knife to 10 degrees. It then holds still for at least 1.5 s
        // without input and has turned on its own by 2.5 s.
        Program.Drag(6);
        Assert.Equal(10, knife.eulerAngles.y, 2);
        Wait(1.5f);
        Assert.Equal(10, knife.eulerAngles.y, 2);
        Wait(1);
        Assert.NotEqual(10, knife.eulerAngles.y, 2);
    }

    [Fact]
    public void TheWinPopupScalesByItsCurveThenFinishesAndTheBackgroundScrolls()
    {
        Launch();
        // The popup is the first child of the win window; its animation starts when the window is
        // activated.
        ObjectAnimation popup = Gc.winWindow.transform.GetChild(0).GetComponent<ObjectAnimation>();
        bool finished = false;
        popup.OnFinish.AddListener(() => finished = true);
        Gc.winWindow.SetActive(true);
        // At 0.5 s the curve gives a scale of 1.2, above the final 1. By 1.1 s the scale has
        // settled at 1 and OnFinish has fired.
        Wait(0.5f);
        Assert.Equal(1.2f, popup.transform.localScale.x, 3);
        Assert.False(finished);
        Wait(0.6f);
        Assert.True(finished);
        Assert.Equal(1f, popup.transform.localScale.x, 3);

        // The active location's background texture offset moves 0.5 along x for each second
        // waited.
        Material background = Gc.locations.Single(l => l.activeSelf).GetComponent<Renderer>().material;
        float offset = background.mainTextureOffset.x;
        Wait(1);
        Assert.Equal(offset + 0.5f, background.mainTextureOffset.x, 2);
    }
}
