/*
 * Runs one round of the knife-throwing game inside a scene and reports its state changes through
 * static events that other components subscribe to. On start it either resumes a level index
 * stored under a player-preference key or shows the level select window. Loading a level fixes the
 * difficulty whose LevelSettings other code reads back. Throws spend knives through
 * UpdateKnifeCounter, misses go through KnifeFail to GameOver, and bonus hits fan out to the bonus
 * events. Win and restart write the level index back to the same key and reload the scene, so the
 * next scene's Start picks the round up again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if there is more than one controller, the last one to wake is the one other
    /// code reaches.
    /// </summary>
    public static GameController Instance;
    [Header("Game Settings")]
    public bool gameStarted;
    public bool haveShield;
    public int playerKnifeIndex;
    public bool alwaysFastStart = true;

    [Header("UI Settings")]
    public UISlider levelProgressSlider;
    public UI2DSprite progressIndicator;
    public UILabel knifeCounterLabel;
    public GameObject selectWindow;
    public GameObject gameWindow;
    public GameObject settingsWindow;
    public GameObject winWindow;
    public GameObject gameOverWindow;

    [Header("Second Chance")]
    public HelixSecondChanceTBI helixSecondChanceTBI;
    public GameObject secondChanceWindow;
    public TweenFill tweenFill;
    /// <summary>
    /// Limits the second-chance offer to one per round. It is a per-instance flag, so a reloaded
    /// scene starts with it false, and CheckFastGame also clears it.
    /// </summary>
    public bool isWasSecondChanceShowAtThisRound;

    [Header("Bonuses Settings")]
    public int goldBonusAmount = 40;
    public GameObject goldBonusPrefab;
    public GameObject shieldEffect;
    public float slowSpeedTime = 15f;
    /// <summary>
    /// Passed to OnSlowDownSpeed listeners, and the slowdown lasts slowSpeedTime seconds.
    /// </summary>
    public float slowdownFactor = 0.4f;
    public List<GameObject> bonusesPrefabs = new List<GameObject>();

    [Header("Levels Settings")]
    public bool randomLocationOnStart = true;
    public GameObject[] locations;
    /// <summary>
    /// Indexed by level number in CheckFastGame; levels past the end of the list play on Hard.
    /// </summary>
    public List<LevelDifficulity> levelDifficulties = new List<LevelDifficulity>();
    /// <summary>
    /// Indexed by the playing level number, and read only when the difficulty is Custom.
    /// </summary>
    public List<LevelSettings> levelsCustomSettings = new List<LevelSettings>();

    [Header("Difficulity Settings")]
    public LevelSettings easySettings;
    public LevelSettings normalSettings;
    public LevelSettings hardSettings;

    private LevelDifficulity levelDifficulity;
    /// <summary>
    /// Maps the three fixed difficulties to their inspector settings. Custom is not added here, so
    /// GetLevelSettings handles it separately.
    /// </summary>
    private SortedList<LevelDifficulity, LevelSettings> settingsList
    = new SortedList<LevelDifficulity, LevelSettings>();

    public int knifeCount;
    /// <summary>
    /// Stays -1 until a level is loaded; Win raises it by one before saving.
    /// </summary>
    private int playingLvlIndex = -1;

    /// <summary>
    /// Holds the level index to start straight away in the next scene. It is written before each
    /// scene reload and deleted once read.
    /// </summary>
    private string fastGameStartPrefKey = "FastGameLvlIndex";
    private string winCounterPrefKey = "WinCounter";
    private string deathCounterPrefKey = "DeathCounter";

    private int winCounter;
    private int deathCounter;

    public static string currentPlayerLevelPrefKey = "CurrentPlayerLevel";
    public static string currentPlayerKnifePrefKey = "CurrentPlayerKnife";

    #region Events

    public delegate void GameStartedEvent(int lvlIndex);
    /// <summary>
    /// These events are static and outlive the scene, so subscribers remove their handlers, as
    /// KnifeThrower does in OnDisable. Each raise checks for null because an event with no
    /// subscribers is null.
    /// </summary>
    public static event GameStartedEvent OnGameStart;

    public delegate void KnifesRanOutEvent();
    public static event KnifesRanOutEvent OnKnifesRanOut;

    public delegate void KnifesAddEvent();
    public static event KnifesAddEvent OnKnifesAdd;

    public delegate void GameEndEvent();
    public static event GameEndEvent OnGameEnd;

    public delegate void GameOverEvent();
    public static event GameOverEvent OnGameOver;

    public delegate void WinEvent(int lvlIndex);
    public static event WinEvent OnWin;

    public delegate void GamePauseEvent();
    public static event GamePauseEvent OnGamePause;

    public delegate void GameUnPauseEvent();
    public static event GameUnPauseEvent OnGameUnPause;

    public delegate void SlowDownSpeedEvent(float slowFactor);
    public static event SlowDownSpeedEvent OnSlowDownSpeed;

    public delegate void SpeedNormalizeEvent();
    public static event SpeedNormalizeEvent OnSpeedNormalize;

    public delegate void ExplosionInitEvent();
    public static event ExplosionInitEvent OnExplosionInit;

    public delegate void ReduceObstaclesEvent();
    public static event ReduceObstaclesEvent OnReduceObstacles;

    public delegate void LightningInitEvent();
    public static event LightningInitEvent OnLightningInit;

    #endregion

    #region Main
    private void Awake()
    {
        Instance = this;

        // SortedList.Add throws on a duplicate key, so each difficulty is added exactly once.
        settingsList.Add(LevelDifficulity.Easy, easySettings);
        settingsList.Add(LevelDifficulity.Normal, normalSettings);
        settingsList.Add(LevelDifficulity.Hard, hardSettings);

        playerKnifeIndex = GameSettings.playerKnife;
    }

    private void Start()
    {
        // With this set, every Start stores the saved current level under the fast-start key, so
        // CheckFastGame finds it and skips the select window.
        if (alwaysFastStart)
        {
            PlayerPrefs.SetInt(fastGameStartPrefKey, GameSettings.currentLevel);
        }

        if (randomLocationOnStart)
        {
            // The int overload of Random.Range excludes its upper bound, so the chosen index is
            // from 0 to Length-1.
            locations[Random.Range(0, locations.Length)].SetActive(true);
        }

        CheckFastGame();
    }
    #endregion

    private void CheckFastGame()
    {
        if (PlayerPrefs.HasKey(fastGameStartPrefKey))//game is past started
        {
            MyDebug.Log("Fast Game Founded!");
            int lastPlayedLvlIndex = PlayerPrefs.GetInt(fastGameStartPrefKey, 0);
            deathCounter = PlayerPrefs.GetInt(deathCounterPrefKey, 0);
            winCounter = PlayerPrefs.GetInt(winCounterPrefKey, 0);

            // Example: with three entries in levelDifficulties, a stored index of 3 or higher
            // loads on Hard, while index 1 uses levelDifficulties[1].
            if (lastPlayedLvlIndex >= levelDifficulties.Count)
            {
                LoadLevelWithDifficulity(lastPlayedLvlIndex, LevelDifficulity.Hard);
            }
            else
            {
                LoadLevelWithDifficulity(lastPlayedLvlIndex, levelDifficulties[lastPlayedLvlIndex]);
            }


            // After the key is removed, a later Start without alwaysFastStart shows the select
            // window, unless Win or a restart has written the key again.
            PlayerPrefs.DeleteKey(fastGameStartPrefKey);



            isWasSecondChanceShowAtThisRound = false;
            secondChanceWindow.SetActive(false);

            selectWindow.SetActive(false);
            gameWindow.SetActive(true);
        }
        else
        {
            selectWindow.SetActive(true);
            gameWindow.SetActive(false);
        }
    }

    public GameObject GetRandomBonusPrefab()
    {
        // The int Random.Range excludes its upper bound, so every prefab has an equal chance; an
        // empty list has no valid index.
        return bonusesPrefabs[Random.Range(0, bonusesPrefabs.Count)];
    }

    /// <summary>
    /// By default this adds value (ThrowKnife passes -1); with increment false it sets the count
    /// outright. Example: a count of 1 plus -1 gives 0, which fires OnKnifesRanOut so KnifeThrower
    /// stops arming throws. A negative result is clamped to 0 first.
    /// </summary>
    public void UpdateKnifeCounter(int value, bool increment = true)
    {
        if (increment)
        {
            knifeCount += value;
        }
        else
        {
            knifeCount = value;
        }

        if (knifeCount <= 0)
        {
            knifeCount = 0;
            if (OnKnifesRanOut != null) { OnKnifesRanOut(); }
        }

        knifeCounterLabel.text = knifeCount.ToString();

    }

    public void SetProgressSteps(int steps)
    {
        levelProgressSlider.numberOfSteps = steps;
    }

    public void UpdateProgress(int value)
    {
        // Turns a count of remaining steps into a fill that rises as the count drops. Example:
        // numberOfSteps 5 and value 2 give 1 - 2/5 = 0.6. The cast to float keeps the division
        // from truncating to 0.
        levelProgressSlider.Set(1f - (float)value / levelProgressSlider.numberOfSteps, true);
        // Reads the slider's value back after Set, so the indicator shows the same fill.
        progressIndicator.fillAmount = levelProgressSlider.value;
    }

    #region Settings

    /// <summary>
    /// Stores the difficulty and index for GetLevelSettings, marks the round started and switches
    /// windows. Only then does it raise OnGameStart, so listeners that build the level find the
    /// settings already in place.
    /// </summary>
    public void LoadLevelWithDifficulity(int levelIndex, LevelDifficulity lvlDifficulity)
    {
        levelDifficulity = lvlDifficulity;
        playingLvlIndex = levelIndex;


        gameStarted = true;
        selectWindow.SetActive(false);
        gameWindow.SetActive(true);

        if (OnGameStart != null)
        {
            OnGameStart(playingLvlIndex);
        }
    }

    public LevelSettings GetLevelSettings()
    {
        // Custom levels take their settings per level index; the other difficulties share one
        // settings object each.
        if (levelDifficulity == LevelDifficulity.Custom)
        {
            return levelsCustomSettings[playingLvlIndex];
        }
        else
        {
            return settingsList[levelDifficulity];
        }

    }

    #endregion

    #region Resolutions

    public void RestartCurrentLevel()
    {
        MyDebug.Log("RestartCurrentLevel!");        
        // Stores the unchanged index, so the reloaded scene starts the same level.
        PlayerPrefs.SetInt(fastGameStartPrefKey, playingLvlIndex);
        StartCoroutine(LoadNewLevel("game"));
    }

    public IEnumerator PlayNextLevel()
    {
        MyDebug.Log("PlayNextLevel!");

        PlayerPrefs.SetInt(fastGameStartPrefKey, playingLvlIndex);//next level save, already advanced by Win
        // A win resets the stored death count, so the interstitial cycle in ShowBannerOnGameOver
        // starts over.
        PlayerPrefs.SetInt(deathCounterPrefKey, 0);
        // A realtime wait, so the two-second delay runs even when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(2f);

        ShowBannerOnWin();

        StartCoroutine(LoadNewLevel("game"));
    }

    IEnumerator LoadNewLevel(string lvlName)
    {
        // The load starts here whether or not a loading screen exists. The yield only keeps this
        // coroutine running while the screen's label updates.
        AsyncOperation async = Application.LoadLevelAsync(lvlName);
        if (LoadingScreen.Instance)
        {
            StartCoroutine(LoadingScreen.Instance.LabelUpdate());
            yield return async;
        }
    }

    /// <summary>
    /// The order matters. The index is raised and saved before OnWin receives the new index, and
    /// OnGameEnd stops throwing. The rewards are based on the raised index, and PlayNextLevel then
    /// stores it for the next scene.
    /// </summary>
    public void Win()
    {
        MyDebug.Log("Win!");
        SoundManager.Instance.PlayWin();
        gameStarted = false;
        playingLvlIndex++;
        GameSettings.SaveCurrentLevel(playingLvlIndex);

        if (OnWin != null) { OnWin(playingLvlIndex); }

        if (OnGameEnd != null)
        {
            MyDebug.Log("OnGameEnd:");
            OnGameEnd();
        }

        if (Pet.Analytics.Instance)
        {
            // Because the index was already raised, clearing the first level (index 0 becomes 1)
            // logs LevelReached_2.
            Pet.Analytics.Instance.AddLog(new Pet.AnalitycsEvent("LevelReached_" + (playingLvlIndex + 1)));
        }

        AddRewardsOnWin();
        winWindow.SetActive(true);

        StartCoroutine(PlayNextLevel());
    }

    private void AddRewardsOnWin()
    {
        RewardedVideoController.Instance.AddCurrency(GetLevelRewardMoney());
        Pet.CustomCurrencyData.Instance.AddCustomCurrency(1);
    }

    /// <summary>
    /// Works on the already-raised index. Examples: 3 gives 50, 8 gives 100, 15 gives 125, 21 gives
    /// 75 + 2*25 = 125, and 40 gives 75 + 4*25 = 175. Integer division makes the reward step up
    /// every ten levels.
    /// </summary>
    private int GetLevelRewardMoney()
    {
        int rewardMoney = 50;

        if (playingLvlIndex >= 6 && playingLvlIndex <= 10)
        {
            rewardMoney = 100;
        }
        else if (playingLvlIndex >= 11 && playingLvlIndex <= 20)
        {
            rewardMoney = 125;
        }
        else if (playingLvlIndex >= 21)
        {
            rewardMoney = 75 + (playingLvlIndex / 10) * 25;
        }

        return rewardMoney;
    }

    public void GameOver()
    {
        MyDebug.Log("GameOver!");
        SoundManager.Instance.PlayLoose();
        gameStarted = false;

        // OnGameEnd fires after OnGameOver, so listeners of both see the loss first.
        if (OnGameOver != null) { OnGameOver(); }
        if (OnGameEnd != null) { OnGameEnd(); }

        gameOverWindow.SetActive(true);

        // The second-chance window opens alongside the game-over window, and ShowBannerOnGameOver
        // runs either way.
        if (IsNeedShowSecondChanceWindow())
        {
            OpenSecondChanceWindow();
        }
        ShowBannerOnGameOver();
    }

    private void ShowBannerOnGameOver()
    {
        // The death count carries across scene reloads through the preference key. On the tenth
        // death it resets to 0 and shows an interstitial if AdMob is present.
        deathCounter++;
        if (deathCounter >= 10)
        {
            deathCounter = 0;
            if (AdMob.Instance)
            {
                AdMob.Instance.ShowInterstitial();
            }
        }
        MyDebug.Log("deathCounter: " + deathCounter);
        PlayerPrefs.SetInt(deathCounterPrefKey, deathCounter);
    }

    private void ShowBannerOnWin()
    {
        winCounter++;

        // Uses the raised level index: for indices 1 to 15, each multiple of 3 shows an ad; for 17
        // to 50, each even index; above 50, every win. Index 16 matches no branch.
        if (playingLvlIndex <= 15)
        {
            if (playingLvlIndex > 0 && playingLvlIndex % 3 == 0)
            {
                if (AdMob.Instance)
                {
                    AdMob.Instance.ShowInterstitial();
                }
            }
        }
        else if (playingLvlIndex > 16 && playingLvlIndex <= 50)
        {
            if (playingLvlIndex % 2 == 0)
            {
                if (AdMob.Instance)
                {
                    AdMob.Instance.ShowInterstitial();
                }
            }
        }
        else if (playingLvlIndex > 50)
        {
            if (AdMob.Instance)
            {
                AdMob.Instance.ShowInterstitial();
            }
        }

        PlayerPrefs.SetInt(winCounterPrefKey, winCounter);
    }

    #endregion

    #region SecondChance
    private void OpenSecondChanceWindow()
    {
        // Marks the offer as used before showing it, then restarts the fill tween from its
        // beginning.
        isWasSecondChanceShowAtThisRound = true;
        secondChanceWindow.SetActive(true);
        tweenFill.ResetToBeginning();
        tweenFill.PlayForward();
    }

    /// <summary>
    /// Resumes the lost round with one extra knife. OnKnifesAdd makes KnifeThrower set its started
    /// flag again after OnGameEnd cleared it.
    /// </summary>
    public void ActivateSecondChance()
    {
        gameStarted = true;
        UpdateKnifeCounter(1);

        if (OnKnifesAdd != null) { OnKnifesAdd(); }

        gameOverWindow.SetActive(false);
        secondChanceWindow.SetActive(false);
    }

    private bool IsNeedShowSecondChanceWindow()
    {
        // Refreshes the indicator before its available flag is read.
        helixSecondChanceTBI.UpdateIndicator();
        if (isWasSecondChanceShowAtThisRound)
        {
            return false;
        }
        if (!helixSecondChanceTBI.available)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void SecondChanceDeclined()
    {
        secondChanceWindow.SetActive(false);
    }
    #endregion

    /// <summary>
    /// A shield absorbs one failed throw: the knife spent on it is given back, throwing resumes
    /// through OnKnifesAdd, and the shield and its effect are removed. Without a shield the round
    /// ends.
    /// </summary>
    public void KnifeFail()
    {
        MyDebug.Log("KnifeFail!");
        if (!haveShield)
        {
            GameOver();
        }
        else
        {
            UpdateKnifeCounter(1);

            if (OnKnifesAdd != null) { OnKnifesAdd(); }

            haveShield = false;
            shieldEffect.SetActive(false);
        }
    }

    #region PauseGame
    public void GamePause()
    {
        // A time scale of 0 freezes physics and scaled timers, such as SlowDownTimer and
        // KnifeThrower's delay timer; realtime waits keep running.
        Time.timeScale = 0;
        if (OnGamePause != null)
        {
            OnGamePause();
        }
    }

    public void GameUnPause()
    {
        Time.timeScale = 1;
        if (OnGameUnPause != null)
        {
            OnGameUnPause();
        }
    }
    #endregion

    public void BonusHit(TowerBonus towerBonus)
    {
        MyDebug.Log("BonusHit!");

        RewardedVideoController.Instance.AddCurrency(goldBonusAmount);

        if (towerBonus.type == TowerBonusType.Shield)
        {
            haveShield = true;
            shieldEffect.SetActive(true);
        }

        if (towerBonus.type == TowerBonusType.Gold)
        {
            SoundManager.Instance.PlayGetMoney();
        }

        // Effect events fire only when someone is listening; with no OnSlowDownSpeed listener, the
        // timer is not started either.
        if (towerBonus.type == TowerBonusType.SlowTower && OnSlowDownSpeed != null)
        {
            OnSlowDownSpeed(slowdownFactor);
            // Stopping by name before starting again restarts the window, so a second slow bonus
            // gives a full slowSpeedTime from that hit. The string form of StopCoroutine stops
            // only coroutines started with the same string, which is how this one is started.
            StopCoroutine("SlowDownTimer");
            StartCoroutine("SlowDownTimer");
        }

        if (towerBonus.type == TowerBonusType.Explosion && OnExplosionInit != null)
        {
            OnExplosionInit();
        }

        if (towerBonus.type == TowerBonusType.ObstacleReduce && OnReduceObstacles != null)
        {
            OnReduceObstacles();
        }

        if (towerBonus.type == TowerBonusType.Lightning && OnLightningInit != null)
        {
            OnLightningInit();
        }
    }

    private IEnumerator SlowDownTimer()
    {
        // A scaled wait, so time spent paused does not count.
        yield return new WaitForSeconds(slowSpeedTime);
        NormalizeTowerSpeed();
    }

    private void NormalizeTowerSpeed()
    {
        MyDebug.Log("NormalizeTowerSpeed!");
        StopCoroutine("SlowDownTimer");

        if (OnSpeedNormalize != null)
        {
            OnSpeedNormalize();
        }
    }
}
