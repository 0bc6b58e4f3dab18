/*
 * Builds the game scene by hand: small factories create named GameObjects, parent them, add
 * components and fill their inspector fields, and Build calls them to make the managers, tower,
 * thrower, GameController, UI windows, menu, shop, achievements, loading screen and level select.
 * Templates such as the knife, ring, bonuses, shop items, achievement rows and level button sit
 * under the inactive Prefabs root, out of the active hierarchy, reached only through the fields
 * that hold them. Inside Build, the target of a button or field is created first, as the thrower
 * is before ThrowArea.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the scene "game" in code, as the Unity scene would hold it: the objects, their components and
/// inspector values, and the buttons wired to the scripts. Prefabs sit under an inactive holder.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The levels data that ships with the game, read with JsonUtility into GameController; a test may point it
    /// at its own file.
    /// </summary>
    public static string LevelsFile = Path.Combine(AppContext.BaseDirectory, "Data", "Levels.json");

    /// <summary>
    /// Vertical gap between rings: the tower spawns them this far apart, and its spawn point sits
    /// the same distance below the rotator, at y = -1.2.
    /// </summary>
    public const float RingInterval = 1.2f;
    /// <summary>
    /// Layer indices become masks by shifting: 1 &lt;&lt; 8 = 256 for knives, 1 &lt;&lt; 9 = 512
    /// for bonuses, and 768 for both on a ring. KnifeSkins sizes the knife's skin children, the
    /// shop icons and the shop's item limit together.
    /// </summary>
    public const int KnifeLayer = 8, BonusLayer = 9, KnifeSkins = 4;

    /// <summary>
    /// Parents with worldPositionStays false, so x, y, z are the local position under the parent;
    /// with no parent the object is a root and they are world coordinates.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Deactivating the object also takes every child out of the active hierarchy, which is how
    /// Program.Active skips whole hidden windows and the Prefabs root.
    /// </summary>
    static GameObject Hidden(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = Obj(name, parent, x, y, z);
        go.SetActive(false);
        return go;
    }

    static UILabel Label(string name, GameObject parent)
    {
        return Obj(name, parent).AddComponent<UILabel>();
    }

    /// <summary>
    /// The BoxCollider is what lets Program.Tap pick this object as a receiver. Delegates run in
    /// the order given; params allows none, so a caller can add one later, once its target exists.
    /// </summary>
    static UIButton Button(string name, GameObject parent, params EventDelegate[] onClick)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<BoxCollider>();
        UIButton button = go.AddComponent<UIButton>();
        button.onClick.AddRange(onClick);
        return button;
    }

    /// <summary>
    /// Binds by method name only; the name is not checked here, so it must match a method on the
    /// target exactly.
    /// </summary>
    static EventDelegate Call(MonoBehaviour target, string method) { return new EventDelegate(target, method); }

    static Material Mat(string name) { return new Material { name = name }; }

    static void Model(GameObject go, string material) { go.AddComponent<MeshRenderer>().sharedMaterial = Mat(material); }

    /// <summary>
    /// Returns a new settings object per call, so the global rotator and each ring's rotator never
    /// share one. curveDown falls linearly from 1 to 0 over 0.5, and curveUp rises from 0 to 1 over
    /// the same span.
    /// </summary>
    static RotateSettings Rotation()
    {
        var settings = new RotateSettings();
        settings.curveDown = AnimationCurve.Linear(0, 1, 0.5f, 0);
        settings.curveUp = AnimationCurve.Linear(0, 0, 0.5f, 1);
        settings.changeTime = 4;
        return settings;
    }

    /// <summary>
    /// Gravity is off, and the four hidden skin children Skin0 to Skin3, with materials Knife0 to
    /// Knife3, enter knivesList in that order, so list index i is skin i.
    /// </summary>
    static Knife KnifeModel(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Rigidbody>().useGravity = false;
        Knife knife = go.AddComponent<Knife>();
        for (int i = 0; i < KnifeSkins; i++)
        {
            GameObject skin = Hidden("Skin" + i, go);
            Model(skin, "Knife" + i);
            knife.knivesList.Add(skin);
        }
        return knife;
    }

    static ParticleSystem Effect(string name, GameObject parent)
    {
        GameObject go = Hidden(name, parent);
        go.AddComponent<ParticleSystemRenderer>();
        ParticleSystem particles = go.AddComponent<ParticleSystem>();
        particles.duration = 0.5f;
        go.AddComponent<ParticleNoTimeScale>();
        return particles;
    }

    /// <summary>
    /// The object is named after the type, e.g. Gold gives GoldBonus with material Gold. BonusLayer
    /// places it inside both the knife's bonusLayerMask and each ring's layerMask; its collider is
    /// a 0.6-unit trigger cube on a kinematic body.
    /// </summary>
    static GameObject Bonus(TowerBonusType type, GameObject prefabs)
    {
        GameObject go = Obj(type + "Bonus", prefabs);
        go.layer = BonusLayer;
        Model(go, type.ToString());
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = Vector3.one * 0.6f;
        go.AddComponent<Rigidbody>().isKinematic = true;
        TowerBonus bonus = go.AddComponent<TowerBonus>();
        bonus.type = type;
        bonus.hitEffect = Effect("HitEffect", go);
        bonus.destroyEffect = Effect("DestroyEffect", go);
        return go;
    }

    /// <summary>
    /// The ring template carries its own rotator, two normal skins and one boss skin, and a
    /// layerMask covering knives and bonuses (768).
    /// </summary>
    static GameObject Ring(GameObject prefabs)
    {
        GameObject ring = Obj("Ring", prefabs);
        TowerPart part = ring.AddComponent<TowerPart>();
        ring.AddComponent<TowerRotator>().rotateSettings = Rotation();
        part.towerNormalSkins = new[] { Mat("RingBlue"), Mat("RingGreen") };
        part.towerBossSkins = new[] { Mat("RingBoss") };
        part.blowSettings.throwSpeed = 50;
        part.blowSettings.rotationSpeed = 100;
        part.layerMask = (1 << KnifeLayer) | (1 << BonusLayer);
        // Twelve unit blocks around the axis: the ring's face lies at twice its x scale from the centre.
        part.parts = Enumerable.Range(0, 12).Select(i =>
        {
            float angle = i * 30f;
            // Block i stands at angle 30i on a radius of 1.5: for i = 3 that is 90 degrees, giving
            // x = 1.5 and z near 0, and the same yaw turns the block to face outward.
            GameObject block = Obj("Part" + i, ring, 1.5f * Mathf.Sin(angle * Mathf.Deg2Rad), 0, 1.5f * Mathf.Cos(angle * Mathf.Deg2Rad));
            block.transform.localRotation = Quaternion.Euler(0, angle, 0);
            block.tag = "Tower";
            block.AddComponent<MeshCollider>();
            Model(block, "RingBlue");
            return block;
        }).ToArray();
        return ring;
    }

    /// <summary>
    /// The lock overlay is itself a button calling OnLockClick. The price label, and the count
    /// label when video is true, are its children, so they vanish with it. LockItem.InitLock reads
    /// a CustomVideoCountLI for video locks, so those need the template built with video true.
    /// </summary>
    static GameObject ShopItem(string name, GameObject prefabs, bool video)
    {
        GameObject item = Obj(name, prefabs);
        item.AddComponent<BoxCollider>();
        SelectKnifeButton button = item.AddComponent<SelectKnifeButton>();
        button.itemIcon = Obj("Icon", item).AddComponent<UI2DSprite>();
        button.activeIcon = Hidden("ActiveIcon", item);
        LockItem lockItem = item.AddComponent<LockItem>();
        lockItem.lockObject = Button("Lock", item, Call(lockItem, "OnLockClick")).gameObject;
        lockItem.priceLabel = Label("Price", lockItem.lockObject);
        if (video) item.AddComponent<CustomVideoCountLI>().countLabel = Label("Count", lockItem.lockObject);
        return item;
    }

    static ListItem Knife(int sortOrder, LockItem.TypeLock typeLock, int price = 0, Pet.CurrencyType currency = Pet.CurrencyType.Money)
    {
        // lockOnStart is false only for sortOrder 0, so the first knife starts open;
        // videosToUnlock is 2 for every entry.
        return new ListItem { lockOnStart = sortOrder > 0, typeLock = typeLock, price = price, currencyType = currency, sortOrder = sortOrder, videosToUnlock = 2 };
    }

    /// <summary>
    /// stages sizes levels, rewards and the Dot children together; the calls below pass 5 and 3,
    /// the lengths of the matching info arrays.
    /// </summary>
    static GameObject AchieveRow(string name, GameObject prefabs, int stages)
    {
        GameObject row = Obj(name, prefabs);
        Achieve achieve = row.AddComponent<Achieve>();
        // Only the name AchieveRow gives Achievement; any other name gives Daily task.
        achieve.achieveName = name == "AchieveRow" ? "Achievement" : "Daily task";
        achieve.levels = new float[stages];
        achieve.rewards = new int[stages];
        achieve.icon = Obj("Icon", row).AddComponent<UI2DSprite>();
        achieve.label = Label("Label", row);
        achieve.rewardAmount = Label("RewardAmount", row);
        achieve.statusFill = Obj("StatusFill", Obj("StatusBar", row)).AddComponent<UI2DSprite>();
        GameObject dots = Obj("Dots", row);
        achieve.dots = Enumerable.Range(0, stages).Select(i => Hidden("Dot" + i, dots)).ToArray();
        achieve.currencyIcon = Obj("CurrencyIcon", row).AddComponent<UI2DSprite>();
        achieve.btnGetParent = Obj("GetButtonParent", row);
        achieve.btnGet = Button("GetButton", achieve.btnGetParent, Call(achieve, "GetReward")).gameObject;
        achieve.completeObject = Hidden("Complete", row);
        return row;
    }

    static AchieveManager.AchieveInfo Info(AchieveManager.TypeAchive type, float[] levels, int[] rewards, AchieveManager.TypeRewardAchieve reward)
    {
        return new AchieveManager.AchieveInfo { typeAchive = type, icon = new Sprite { name = type.ToString() }, levels = levels, rewards = rewards, typeReward = reward };
    }

    /// <summary>
    /// File.ReadAllText throws if LevelsFile is missing, which leaves everything after that point
    /// in Build unbuilt.
    /// </summary>
    public static void Build()
    {
        Obj("GameSettings").AddComponent<GameSettings>();
        GameObject soundObject = Obj("SoundPlayer");
        SoundPlayer soundPlayer = soundObject.AddComponent<SoundPlayer>();
        soundPlayer.dntDestroyOnLoad = true;
        soundPlayer.manualOneShotsClear = false;
        // The one-shot source is whatever AudioSource GetComponent finds once SoundPlayer is
        // added. A second source is added for loops, and sources lists the one-shot source first,
        // then the loop source.
        soundPlayer.oneShotSoundsSource = soundObject.GetComponent<AudioSource>();
        soundPlayer.loopSoundSource = soundObject.AddComponent<AudioSource>();
        soundPlayer.sources = new[] { soundPlayer.oneShotSoundsSource, soundPlayer.loopSoundSource };
        SoundManager soundManager = Obj("SoundManager").AddComponent<SoundManager>();
        UnityEngine.Object[] clips = Resources.LoadAll("Sounds");
        // Each public AudioClip field of SoundManager gets the first clip in Resources/Sounds
        // whose name equals the field name; a field with no match gets null.
        foreach (var field in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            field.SetValue(soundManager, clips.FirstOrDefault(c => c.name == field.Name));
        Obj("Analytics").AddComponent<Pet.Analytics>();
        Obj("AdMob").AddComponent<AdMob>().interstitialId = "interstitial";
        TimeCounter timeCounter = Obj("TimeCounter").AddComponent<TimeCounter>();
        timeCounter.type = TimeCounterType.InSlimeHitGame;
        timeCounter.saveTime = 1;

        GameObject prefabs = Hidden("Prefabs", null);
        Knife knife = KnifeModel("Knife", prefabs);
        knife.tag = "Knife";
        knife.gameObject.layer = KnifeLayer;
        // The box is long along z, the axis between the thrower at z = -8 and the tower at the
        // origin.
        knife.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.2f, 1.2f);
        knife.bonusLayerMask = 1 << BonusLayer;

        // The tower turns with the global rotator; its children are the rings only.
        GameObject rotatorObject = Obj("GlobalRotator");
        TowerRotator globalRotator = rotatorObject.AddComponent<TowerRotator>();
        globalRotator.rotate = true;
        globalRotator.rotateSettings = Rotation();
        Tower tower = Obj("Tower", rotatorObject).AddComponent<Tower>();
        tower.globalRotator = globalRotator;
        tower.spawnBoosters = true;
        // SpawnPoint, shadow and walls hang from the rotator beside Tower: the spawn point one
        // interval down, the shadow half of it at -0.6.
        tower.spawnPoint = Obj("SpawnPoint", rotatorObject, 0, -RingInterval, 0).transform;
        tower.towerShadow = Obj("TowerShadow", rotatorObject, 0, -0.6f, 0);
        Model(tower.towerShadow, "Shadow");
        tower.towerProperties.partPrefab = Ring(prefabs);
        tower.towerProperties.spawnHeightInterval = RingInterval;
        tower.towerProperties.fallSpeed = 0.1f;
        foreach (float z in new[] { -5.5f, 5.5f })
        {
            // Names come from walls.Count before each Add, giving Wall0 at z = -5.5 and Wall1 at z
            // = 5.5.
            GameObject wall = Hidden("Wall" + tower.walls.Count, rotatorObject, 0, -3, z);
            wall.tag = "Wall";
            wall.AddComponent<BoxCollider>().size = new Vector3(3, 1, 0.4f);
            Model(wall, "Wall");
            // Each hidden wall starts at y = -3, the tween's from value, and its tween runs to y =
            // 0 at the same z.
            TweenPosition rise = wall.AddComponent<TweenPosition>();
            rise.from = new Vector3(0, -3, z);
            rise.to = new Vector3(0, 0, z);
            tower.walls.Add(wall);
        }

        // The thrower is a root at z = -8, outside the rotator's hierarchy; its mask 1 << 8 = 256
        // covers knives only.
        KnifeThrower thrower = Obj("KnifeThrower", null, 0, 0, -8).AddComponent<KnifeThrower>();
        thrower.knifePrefab = knife.gameObject;
        thrower.knifeSettings.layerMask = 1 << KnifeLayer;
        thrower.knifeSettings.speed = 100;
        thrower.knifeSettings.bounceSpeed = 8;

        GameController gc = Obj("GameController").AddComponent<GameController>();
        gc.alwaysFastStart = false;
        // JsonUtility overwrites only fields named in the JSON. alwaysFastStart is set before the
        // read, so a value in the file wins; the prefabs, locations and windows assigned
        // afterwards replace anything the file held.
        JsonUtility.FromJsonOverwrite(File.ReadAllText(LevelsFile), gc);
        gc.goldBonusPrefab = Bonus(TowerBonusType.Gold, prefabs);
        // Gold has its own slot; every other TowerBonusType goes into bonusesPrefabs in the order
        // Enum.GetValues returns.
        foreach (TowerBonusType type in Enum.GetValues(typeof(TowerBonusType)))
            if (type != TowerBonusType.Gold) gc.bonusesPrefabs.Add(Bonus(type, prefabs));
        gc.locations = Enumerable.Range(0, 2).Select(i =>
        {
            GameObject location = Hidden("Location" + i, null, 0, 0, 20);
            Model(location, "Background" + i);
            location.AddComponent<animatedTex>();
            return location;
        }).ToArray();

        GameObject ui = Obj("UI");
        gc.selectWindow = Obj("SelectWindow", ui);
        gc.gameWindow = Obj("GameWindow", ui);
        // A tap on ThrowArea calls ThrowKnife on the thrower.
        Button("ThrowArea", gc.gameWindow, Call(thrower, "ThrowKnife"));
        gc.knifeCounterLabel = Label("KnifeCounter", gc.gameWindow);
        gc.levelProgressSlider = Obj("LevelProgress", gc.gameWindow).AddComponent<UISlider>();
        gc.progressIndicator = Obj("ProgressIndicator", gc.gameWindow).AddComponent<UI2DSprite>();
        Button("PauseButton", gc.gameWindow, Call(gc, "GamePause"));
        Button("ResumeButton", gc.gameWindow, Call(gc, "GameUnPause"));
        gc.shieldEffect = Hidden("ShieldEffect", gc.gameWindow);
        gc.winWindow = Hidden("WinWindow", ui);
        ObjectAnimation popup = Obj("WinPopup", gc.winWindow).AddComponent<ObjectAnimation>();
        // The curve overshoots: 0 at the start, 1.2 at half time, 1 at the end. startOnEnable ties
        // its play to the win window being activated.
        popup.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1.2f), new Keyframe(1, 1));
        popup.speed = 1;
        popup.startOnEnable = true;
        gc.gameOverWindow = Hidden("GameOverWindow", ui);
        Button("RestartButton", gc.gameOverWindow, Call(gc, "RestartCurrentLevel"));
        gc.secondChanceWindow = Hidden("SecondChanceWindow", ui);
        // Built with no delegate, since the HelixSecondChanceTBI it must call is added to this
        // same button afterwards and has to exist before Call binds it.
        UIButton chanceButton = Button("SecondChanceButton", gc.secondChanceWindow);
        gc.helixSecondChanceTBI = chanceButton.gameObject.AddComponent<HelixSecondChanceTBI>();
        gc.helixSecondChanceTBI.indicator = Obj("VideoIndicator", chanceButton.gameObject);
        chanceButton.onClick.Add(Call(gc.helixSecondChanceTBI, "OnSecondChanceClick"));
        Button("NoThanksButton", gc.secondChanceWindow, Call(gc, "SecondChanceDeclined"));
        GameObject countdown = Obj("Countdown", gc.secondChanceWindow);
        countdown.AddComponent<UI2DSprite>();
        gc.tweenFill = countdown.AddComponent<TweenFill>();
        gc.tweenFill.duration = 5;
        // Both the NoThanks button and the 5-second countdown finishing end in
        // SecondChanceDeclined.
        gc.tweenFill.onFinished.Add(Call(gc, "SecondChanceDeclined"));

        // AchieveManager exists before the menu buttons, because the achievements button calls
        // MenuController and then AchieveManager, in that order.
        AchieveManager achieveManager = Obj("Achievements").AddComponent<AchieveManager>();
        GameObject menu = Obj("Menu");
        MenuController menuController = menu.AddComponent<MenuController>();
        GameObject main = menuController.mainMenuWindow = Obj("MainMenuWindow", menu);
        menuController.currentLvlLabel = Label("LevelLabel", main);
        menuController.itemsShopWindow = Hidden("ItemsShopWindow", menu);
        menuController.achievementsWindow = Hidden("AchievementsWindow", menu);
        menuController.dailyRewardsWindow = Hidden("DailyRewardsWindow", menu);
        menuController.inAppShopWindow = Hidden("InAppShopWindow", menu);
        // Active at build, as the windows stand in a Unity scene, so the saved mute applies at once; MenuController.Start
        // closes it.
        menuController.settingsWindow = gc.settingsWindow = Obj("SettingsWindow", menu);
        Button("ShopButton", main, Call(menuController, "OpenItemsShopWindow"));
        Button("AchievementsButton", main, Call(menuController, "OpenAchievementsWindow"), Call(achieveManager, "OpenAchievementsWindow"));
        Button("DailyRewardsButton", main, Call(menuController, "OpenDailyRewardsWindow"));
        Button("InAppShopButton", main, Call(menuController, "OpenInAppShopWindow"));
        Button("SettingsButton", main, Call(menuController, "OpenSettingsWindow"));
        // Each of the five windows gets a child named BackButton; hidden windows leave the active
        // hierarchy, so Program.Tap BackButton chooses among the open ones only.
        foreach (GameObject window in new[] { menuController.itemsShopWindow, menuController.achievementsWindow, menuController.dailyRewardsWindow, menuController.inAppShopWindow, menuController.settingsWindow })
            Button("BackButton", window, Call(menuController, "BackToMainWindow"));
        // No UIButton here: Program.Tap sends OnClick straight to this collider's object, where
        // MuteSound sits.
        GameObject mute = Obj("MuteButton", menuController.settingsWindow);
        mute.AddComponent<BoxCollider>();
        MuteSound muteSound = mute.AddComponent<MuteSound>();
        muteSound.soundOn = Obj("SoundOn", mute);
        muteSound.soundOff = Obj("SoundOff", mute);
        GameObject rate = Obj("RateButton", menuController.settingsWindow);
        rate.AddComponent<BoxCollider>();
        rate.AddComponent<OpenUrl>().andoidURL = "market://details?id=com.example.game";
        // A second knife for the menu is held still, with canMove off and a kinematic body. It is
        // MenuUserInput's objectToRotate, and Program.Drag feeds the Mouse X axis for that.
        Knife menuKnife = KnifeModel("MenuKnife", menu);
        menuKnife.canMove = false;
        menuKnife.GetComponent<Rigidbody>().isKinematic = true;
        menuController.knifeScript = menuKnife;
        menu.AddComponent<MenuUserInput>().objectToRotate = menuKnife.transform;

        GameObject shop = Obj("Shop");
        RewardedVideoController rvc = shop.AddComponent<RewardedVideoController>();
        rvc.currencyLabel = Label("CoinLabel", menu);
        rvc.rewardedVideoId = "rewarded";
        shop.AddComponent<Pet.CustomCurrencyData>().currencyLabel = Label("CrystalLabel", menu);
        var category = new LockItemsCategory();
        // Entries by sortOrder: 0 is open and free, 1 costs 100 coins, 2 costs 2 crystals, and 3
        // is unlocked by video with price 0.
        category.listItems.Add(Knife(0, LockItem.TypeLock.LockByPrice));
        category.listItems.Add(Knife(1, LockItem.TypeLock.LockByPrice, 100));
        category.listItems.Add(Knife(2, LockItem.TypeLock.LockByPrice, 2, Pet.CurrencyType.Crystals));
        category.listItems.Add(Knife(3, LockItem.TypeLock.LockByVideo));
        rvc.lockItems.Add(category);
        RVCShopGenerator generator = shop.AddComponent<RVCShopGenerator>();
        generator.useGenerator = true;
        generator.shopItemsContainer = Obj("ShopItems", menuController.itemsShopWindow);
        generator.shopItemsContainer.AddComponent<UITable>();
        generator.shopItemPrefab = ShopItem("ShopItem", prefabs, false);
        generator.lockItemPrefab = ShopItem("VideoShopItem", prefabs, true);
        // Icons KnifeIcon0 to KnifeIcon3 and maxItems both follow KnifeSkins, matching the four
        // list entries and four knife skins.
        generator.itemsSprites = Enumerable.Range(0, KnifeSkins).Select(i => new Sprite { name = "KnifeIcon" + i }).ToArray();
        generator.maxItems = KnifeSkins;

        achieveManager.achievePrefab = AchieveRow("AchieveRow", prefabs, 5);
        achieveManager.dailyAchievePrefab = AchieveRow("DailyAchieveRow", prefabs, 3);
        achieveManager.achievementsWindow = menuController.achievementsWindow;
        achieveManager.achievesGrid = Obj("AchievementsGrid", menuController.achievementsWindow).AddComponent<UIGrid>();
        achieveManager.spriteMoney = new Sprite { name = "Coin" };
        achieveManager.spriteCrystal = new Sprite { name = "Crystal" };
        var money = AchieveManager.TypeRewardAchieve.Money;
        var crystal = AchieveManager.TypeRewardAchieve.Cristal;
        // For example, TimeInGame has thresholds 60 to 3600 paying 50 to 300 coins stage by stage,
        // while CollectMoney pays crystals, 1 to 5.
        achieveManager.achieveInfos.Add(Info(AchieveManager.TypeAchive.TimeInGame, new float[] { 60, 300, 900, 1800, 3600 }, new[] { 50, 100, 150, 200, 300 }, money));
        achieveManager.achieveInfos.Add(Info(AchieveManager.TypeAchive.CollectMoney, new float[] { 100, 500, 1000, 2500, 5000 }, new[] { 1, 2, 3, 4, 5 }, crystal));
        achieveManager.achieveInfos.Add(Info(AchieveManager.TypeAchive.CollectCrystal, new float[] { 1, 5, 10, 25, 50 }, new[] { 50, 100, 150, 200, 300 }, money));
        achieveManager.allDailyAchieveInfos.Add(Info(AchieveManager.TypeAchive.Daily_TimeInGame, new float[] { 60, 180, 300 }, new[] { 20, 40, 60 }, money));
        achieveManager.allDailyAchieveInfos.Add(Info(AchieveManager.TypeAchive.Daily_CollectMoney, new float[] { 100, 300, 500 }, new[] { 10, 20, 30 }, money));
        achieveManager.allDailyAchieveInfos.Add(Info(AchieveManager.TypeAchive.Daily_CollectCrystal, new float[] { 1, 3, 5 }, new[] { 1, 1, 2 }, crystal));

        LoadingScreen loading = Obj("Loading").AddComponent<LoadingScreen>();
        // The loading window starts hidden under the Loading object; LoadingScreen.LabelUpdate
        // turns it on.
        loading.loadingWindow = Hidden("LoadingWindow", loading.gameObject);
        loading.loadingLabel = Label("LoadingLabel", loading.loadingWindow);

        GameObject levelPrefab = Obj("LevelButton", prefabs);
        levelPrefab.AddComponent<BoxCollider>();
        SelectLevelButton levelButton = levelPrefab.AddComponent<SelectLevelButton>();
        levelButton.levelButton = levelPrefab.AddComponent<UIButton>();
        levelButton.levelIndexLabel = Label("Number", levelPrefab);
        levelButton.activeIcon = Hidden("ActiveIcon", levelPrefab);
        SelectLevelGenerator levelSelect = Obj("LevelSelect").AddComponent<SelectLevelGenerator>();
        // Level buttons go into a UIGrid inside the select window; the active-level indicator is a
        // sibling there.
        levelSelect.selectContainer = Obj("LevelGrid", gc.selectWindow);
        levelSelect.selectContainer.AddComponent<UIGrid>();
        levelSelect.levelPrefab = levelPrefab;
        levelSelect.activeLevelIndicator = Obj("ActiveLevelIndicator", gc.selectWindow).transform;
    }
}
