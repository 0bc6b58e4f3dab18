/*
 * Builds and drives the achievement window. A few frames after start it picks the day's daily
 * achievements and creates one Achieve row under the grid for each daily and each permanent entry.
 * It copies thresholds, rewards and icons into each row, then has the row load its saved progress.
 * Game code reports events through AddLevel or SetLevel with an achievement type; the manager
 * passes each one to the first row of that type and drops types that have no row. The daily picks
 * are tied to the local date stored in PlayerPrefs, and a new date zeroes the stored progress of
 * the new picks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchieveManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Achieve rows read the currency sprites through this field.
    /// </summary>
    public static AchieveManager Instance;

    /// <summary>
    /// False until Init finishes; the window will not open before then.
    /// </summary>
    bool isInit;

    [Header("Prefabs")]
    public GameObject achievePrefab;
    public GameObject dailyAchievePrefab;

    [Header("Achievements")]
    public List<AchieveInfo> achieveInfos;

    /// <summary>
    /// The number of distinct dailies active per day. allDailyAchieveInfos must hold at least this
    /// many entries.
    /// </summary>
    [Header("Daily Achievements")]
    static int countDailyAchieves = 3;


    /// <summary>
    /// Rows created during Init. GetAchieveWithType searches achieves first and achieves_Daily
    /// second.
    /// </summary>
    public Achieve[] achieves;
    public Achieve[] achieves_Daily;
    [Header("UI")]
    public GameObject achievementsWindow;
    public UIGrid achievesGrid;

    [Header(" IOS Remove Achieve _PhotoSlime_")]
    public bool isIOSRemoveAchieve_PhotoSlime;

    [Header("TypeRewardAchieve")]
    public Sprite spriteMoney;
    public Sprite spriteCrystal;

    public void OpenAchievementsWindow()
    {
        if (!isInit)
        {
            return;
        }


        achievementsWindow.SetActive(true);

        CheckAllSlimesLockItems();
    }

    public void CloseAchievementsWindow()
    {
        achievementsWindow.SetActive(false);
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        StartCoroutine(InitCor());
    }


    IEnumerator InitCor()
    {
        // Init runs only after three end-of-frame waits; until then, isInit keeps the window from
        // opening.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Init();
    }

    /// <summary>
    /// Inspector data for one achievement. Its levels and rewards are copied element by element
    /// into a row's own arrays, so those arrays must be at least as long.
    /// </summary>
    [Serializable]
    public class AchieveInfo
    {
        public TypeAchive typeAchive;
        public Sprite icon;
        public float[] levels;
        public int[] rewards;
        public TypeRewardAchieve typeReward;
    }

    /// <summary>
    /// Member names are part of the PlayerPrefs keys, so renaming a member loses its saved
    /// progress. Each permanent member and its Daily_ counterpart keep separate progress.
    /// </summary>
    public enum TypeAchive
    {
        MakeSlime, // создание слайма - да
        DrawOnSlime, // рисование на слайме - да
        HelixLevelReached, // дошел до уровня прыгуна - да
        CollectMoney, // собрано монет - да
        OsuLevelReached, // дошел до уровня осу - да
        TimeInGame, // время нахождения в игре - да
        Make_AddItems, // создание добавление элементов - да
        OpenChest, // открытие сундуров - да
        SpinWheel, // открытие колеса удачи - да
        BuySlime_Basic,
        BuySlime_OldMode6,
        BuySlime_Cosmic,
        BuySlime_Other4,
        BuySlime_3dSlime,

        PhotoSlime,

        CollectCrystal, // сбор кристаллов
        SlimeHit_LevelReached, // добраться до уровня

        reserved_17,
        reserved_18,
        reserved_19,
        reserved_20,
        reserved_21,
        reserved_22,
        reserved_23,
        reserved_24,
        reserved_25,
        reserved_26,
        reserved_27,
        reserved_28,
        reserved_29,


        Daily_MakeSlime, // создание слайма - да
        Daily_DrawOnSlime, // рисование на слайме - да
        Daily_HelixLevelReached, // дошел до уровня прыгуна - да
        Daily_CollectMoney, // собрано монет - да
        Daily_OsuLevelReached, // дошел до уровня осу - да
        Daily_TimeInGame, // время нахождения в игре - да
        Daily_Make_AddItems, // создание добавление элементов - да
        Daily_OpenChest, // открытие сундуров - да
        Daily_SpinWheel, // открытие колеса удачи - да
        Daily_BuySlime_Basic,
        Daily_BuySlime_OldMode6,
        Daily_BuySlime_Cosmic,
        Daily_BuySlime_Other4,
        Daily_BuySlime_3dSlime,

        Daily_PhotoSlime,

        Daily_CollectCrystal, // сбор кристаллов
        Daily_SlimeHit_LevelReached,
    }

    /// <summary>
    /// Any value other than Money is paid in the custom currency.
    /// </summary>
    public enum TypeRewardAchieve
    {
        Money,
        Cristal
    }

    #region Ежедневные Задачи

    /// <summary>
    /// Holds the date of the last daily pick as the text form of DateTime.ToBinary.
    /// </summary>
    private string prefTimeKey = "Current Daily Achieve Date";


    [Header("All Daily Achievements")]
    public List<AchieveInfo> allDailyAchieveInfos;

    public List<AchieveInfo> curDailyAchieveInfos;

    DateTime currentDate;
    int tempInt = 0;
    /// <summary>
    /// Marks which indices of allDailyAchieveInfos are taken. It is rebuilt on every pick and every
    /// load.
    /// </summary>
    bool[] usingDailyAchieves;

    void ResetDailyAchievement()
    {
        usingDailyAchieves = new bool[allDailyAchieveInfos.Count];

        for (int i = 0; i < countDailyAchieves; i++)
        {
            // Draws again until it gets an unused index, which ends because
            // TryInitDailyAchievements first checks that there are enough infos. For example, with
            // 5 infos and 3 slots, a draw that repeats a chosen index is simply redone.
            do
            {
                tempInt = UnityEngine.Random.Range(0, allDailyAchieveInfos.Count);

            } while (usingDailyAchieves[tempInt]);

            // Slot i stores the chosen index. The chosen type's level and reward keys, which
            // Achieve.Load reads, are zeroed so the new daily starts from 0.
            PlayerPrefs.SetInt("CurrentDailyAchieveInfosNum_" + i, tempInt);
            PlayerPrefs.SetFloat("achieve_level_" + allDailyAchieveInfos[tempInt].typeAchive.ToString(), 0);
            PlayerPrefs.SetInt("achieve_reward_" + allDailyAchieveInfos[tempInt].typeAchive.ToString(), 0);

            usingDailyAchieves[tempInt] = true;
        }
    }

    void LoadCurrentDailyAchieveInfos()
    {
        curDailyAchieveInfos = new List<AchieveInfo>();

        usingDailyAchieves = new bool[allDailyAchieveInfos.Count];

        for (int i = 0; i < countDailyAchieves; i++)
        {
            // Reads the slot indices written by ResetDailyAchievement; a slot that was never saved
            // defaults to 0. A repeated index is logged and skipped, so fewer than
            // countDailyAchieves rows can result.
            tempInt = PlayerPrefs.GetInt("CurrentDailyAchieveInfosNum_" + i, 0);

            if (usingDailyAchieves[tempInt])
            {
                Debug.LogError("Daily Achievements is same");
                continue;
            }



            usingDailyAchieves[tempInt] = true;
            curDailyAchieveInfos.Add(allDailyAchieveInfos[tempInt]);
        }
    }

    void TryInitDailyAchievements()
    {
        if (allDailyAchieveInfos.Count < countDailyAchieves)
        {
            Debug.LogError("allDailyAchieveInfos.Count < countDailyAchieves");
            return;
        }

        // Uses local time, so the daily set changes when the local short date string changes.
        currentDate = DateTime.Now;

        // With no stored date the default is DateTime.MinValue, which never matches today, so the
        // first run always picks new dailies.
        long previousDateBinary = Convert.ToInt64(PlayerPrefs.GetString(prefTimeKey, DateTime.MinValue.ToBinary().ToString()));

        DateTime previousDate = DateTime.FromBinary(previousDateBinary);

        DebugLog(previousDate.ToShortDateString());

        if (currentDate.ToShortDateString() == previousDate.ToShortDateString())
        {
            DebugLog("Dates match");

            LoadCurrentDailyAchieveInfos();
        }
        else
        {
            DebugLog("Dates Not match");

            // The reset must run before the load, because the load reads the indices the reset
            // writes. The date is stored after both.
            ResetDailyAchievement();
            LoadCurrentDailyAchieveInfos();

            PlayerPrefs.SetString(prefTimeKey, currentDate.ToBinary().ToString());
        }

        // Daily rows are built only when the count check at the top passes.
        Init_DailyAchievements();
    }

    /// <summary>
    /// Takes a message and discards it.
    /// </summary>
    void DebugLog(string log)
    {
    }
    #endregion

    void Init_DailyAchievements()
    {
        // Copies levels and rewards up to each info's own length. type must be set before Load,
        // because Load builds its PlayerPrefs keys from it.
        achieves_Daily = new Achieve[curDailyAchieveInfos.Count];

        for (int i = 0; i < achieves_Daily.Length; i++)
        {
            achieves_Daily[i] = Instantiate(dailyAchievePrefab, achievesGrid.transform).GetComponent<Achieve>();
            achieves_Daily[i].type = curDailyAchieveInfos[i].typeAchive;
            achieves_Daily[i].icon.sprite2D = curDailyAchieveInfos[i].icon;

            for (int j = 0; j < curDailyAchieveInfos[i].levels.Length; j++)
            {
                achieves_Daily[i].levels[j] = curDailyAchieveInfos[i].levels[j];
            }

            for (int j = 0; j < curDailyAchieveInfos[i].rewards.Length; j++)
            {
                achieves_Daily[i].rewards[j] = curDailyAchieveInfos[i].rewards[j];
            }
            achieves_Daily[i].typeReward = curDailyAchieveInfos[i].typeReward;

            achieves_Daily[i].Load();
        }
    }

    /// <summary>
    /// Инициализация
    /// </summary>
    void Init()
    {
        // Daily rows are created first, so they sit in the grid before the permanent ones.
        TryInitDailyAchievements();

        achieves = new Achieve[achieveInfos.Count];

        for (int i = 0; i < achieves.Length; i++)
        {
            achieves[i] = Instantiate(achievePrefab, achievesGrid.transform).GetComponent<Achieve>();
            achieves[i].type = achieveInfos[i].typeAchive;
            achieves[i].icon.sprite2D = achieveInfos[i].icon;

            // Exactly five thresholds and five rewards are copied per permanent achievement,
            // unlike the daily loop, which uses each info's lengths. Both the infos and the
            // prefab's arrays need at least five entries.
            for (int j = 0; j < 5; j++)
            {
                achieves[i].levels[j] = achieveInfos[i].levels[j];
            }

            for (int j = 0; j < 5; j++)
            {
                achieves[i].rewards[j] = achieveInfos[i].rewards[j];
            }
            achieves[i].typeReward = achieveInfos[i].typeReward;

            achieves[i].Load();
        }

        // Set last, so the window opens only once every row exists.
        isInit = true;
    }

    /// <summary>
    /// агивка начислена
    /// </summary>
    /// <param name="type"></param>
    /// <param name="val"></param>
    public void AddLevel(TypeAchive type, float val)
    {
        // Passes the event to the first row of that type and ignores types that have no row.
        // tempAchieve only holds the lookup result during the call.
        tempAchieve = GetAchieveWithType(type);
        if (tempAchieve != null)
        {
            tempAchieve.AddLevel(val);
        }
    }

    public void AddLevel(TypeAchive type, int val)
    {
        tempAchieve = GetAchieveWithType(type);
        if (tempAchieve != null)
        {
            tempAchieve.AddLevel(val);
        }
    }

    public void SetLevel(TypeAchive type, int val)
    {
        tempAchieve = GetAchieveWithType(type);
        if (tempAchieve != null)
        {
            tempAchieve.SetLevel(val);
        }
    }

    Achieve tempAchieve;

    /// <summary>
    /// Linear search, permanent rows before daily ones; returns null when no row matches.
    /// </summary>
    Achieve GetAchieveWithType(TypeAchive _type)
    {
        for (int i = 0; i < achieves.Length; i++)
        {
            if (achieves[i].type == _type)
            {
                return achieves[i];
            }
        }

        for (int i = 0; i < achieves_Daily.Length; i++)
        {
            if (achieves_Daily[i].type == _type)
            {
                return achieves_Daily[i];
            }
        }

        return null;
    }

    public void CheckAllSlimesLockItems()
    {
    }
}
