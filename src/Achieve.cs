/*
 * One achievement row in the window. It keeps a progress value and the index of the next unclaimed
 * reward tier, and it saves both to PlayerPrefs under keys built from the achievement type. From
 * them it redraws its label, fill bar, tier dots and claim button. The manager sets type, levels,
 * rewards and typeReward and then calls Load. After that, AddLevel or SetLevel change progress and
 * GetReward pays out and moves to the next tier; each of these saves before it refreshes the UI.
 * levels and rewards are read with the same index, so they are expected to have the same length.
 */
using UnityEngine;

public class Achieve : MonoBehaviour
{
    // тип ачивки
    public AchieveManager.TypeAchive type;
    public AchieveManager.TypeRewardAchieve typeReward;

    public string achieveName;
    /// <summary>
    /// Progress thresholds, one per tier: event counts, or seconds for the time types. When
    /// rewardNum reaches the length of this array, every tier has been claimed.
    /// </summary>
    public float[] levels;
    public int[] rewards;
    public GameObject btnGet;
    public GameObject btnGetParent;

    /// <summary>
    /// level is the accumulated progress. rewardNum is how many tiers have been paid, so it is also
    /// the index of the tier now shown.
    /// </summary>
    float level;
    int rewardNum;
    [Space(5)]
    public UI2DSprite icon;
    public UILabel label;
    public UILabel rewardAmount;
    public UI2DSprite statusFill;
    public GameObject[] dots;
    [Header("TypeRewardAchieve")]
    public UI2DSprite currencyIcon;

    [Header("Complete Object")]
    public GameObject completeObject;

    bool isShow = true;

    private void Start()
    {

    }

    private void Awake()
    {

    }

    public void Load()
    {
        level = 0;
        rewardNum = 0;
        // Stored progress defaults to 0 for a type that was never saved. The key uses the enum
        // member's name, so renaming that member starts the achievement again from zero.
        level = PlayerPrefs.GetFloat("achieve_level_" + type.ToString(), 0);
        rewardNum = PlayerPrefs.GetInt("achieve_reward_" + type.ToString(), 0);

        if (currencyIcon != null)
        {
            // Any reward type other than Money shows the crystal sprite. The sprite comes from the
            // manager, so AchieveManager.Instance must already be set.
            if (typeReward == AchieveManager.TypeRewardAchieve.Money)
            {
                currencyIcon.sprite2D = AchieveManager.Instance.spriteMoney;
            }
            else
            {
                currencyIcon.sprite2D = AchieveManager.Instance.spriteCrystal;
            }
        }
        UpdateUI();
    }

    /// <summary>
    /// Redraws the row each time its object becomes active.
    /// </summary>
    private void OnEnable()
    {
        UpdateUI();
    }

    /// <summary>
    /// Сохранения
    /// </summary>
    void Save()
    {
        PlayerPrefs.SetFloat("achieve_level_" + type.ToString(), level);
        PlayerPrefs.SetInt("achieve_reward_" + type.ToString(), rewardNum);
    }

    /// <summary>
    /// Добавление значения "событий"
    /// </summary>
    public void AddLevel(float val)
    {
        // Progress is written to PlayerPrefs on every call. The int overload below behaves the
        // same way.
        level += val;
        Save();
        UpdateUI();
    }

    public void AddLevel(int val)
    {
        level += val;
        Save();
        UpdateUI();
    }

    public void SetLevel(int val)
    {
        // Overwrites progress instead of adding to it, so a lower value moves progress backwards.
        level = val;
        Save();
        UpdateUI();
    }

    /// <summary>
    /// Выдача и обновление ачивки
    /// </summary>
    public void GetReward()
    {
        // Pays the current tier's reward and then moves to the next tier. The threshold is not
        // checked again here; only btnGet's visibility in UpdateUI decides when this can be
        // reached. For a non-Money reward with no CustomCurrencyData instance, nothing is paid,
        // but the tier still advances.
        if (typeReward == AchieveManager.TypeRewardAchieve.Money)
        {
            RewardedVideoController.Instance.AddCurrency(rewards[rewardNum], true);
        }
        else
        {
            if (Pet.CustomCurrencyData.Instance)
            {
                Pet.CustomCurrencyData.Instance.AddCustomCurrency(rewards[rewardNum], true);
            }
        }

        isShow = true;

        rewardNum++;
        Save();
        UpdateUI();
    }

    public string TimeParser(float val)
    {
        // Formats seconds as hours:minutes:seconds, with hours neither padded nor capped. For
        // example, 3725.9 is truncated to 3725, which gives 1 hour, 62 % 60 = 2 minutes and 5
        // seconds, so "1:02:05". 90000 gives "25:00:00".
        string t = string.Empty;
        int secs = (int)val % 60;
        int mins = ((int)val / 60) % 60;
        int hours = ((int)val / 3600);

        t = hours + ":" + mins.ToString("00") + ":" + secs.ToString("00");

        return t;
    }

    /// <summary>
    /// Обновление UI
    /// </summary>
    public void UpdateUI()
    {
        // While unclaimed tiers remain, the row shows the current tier; otherwise the else branch
        // shows the final threshold as completed.
        if (rewardNum < levels.Length)
        {
            rewardAmount.text = rewards[rewardNum] + "";

            // The claim button appears once progress reaches the current threshold, for example at
            // level 50 against a threshold of 50.
            if (level < levels[rewardNum])
            {
                btnGet.SetActive(false); // deactivate get button
            }
            else
            {
                if (isShow)
                {
                    isShow = false;
                }

                btnGet.SetActive(true); // activate get button   
            }
            // Fraction of the current threshold: 30 of 50 gives 0.6. Progress is not reset between
            // tiers, so the bar counts from zero and not from the previous threshold.
            statusFill.fillAmount = level / levels[rewardNum];
            label.text = achieveName + ": " + level.ToString("0") + "/" + levels[rewardNum].ToString("0");

            // Time achievements store seconds, so their label replaces the plain count with
            // TimeParser text.
            if (type == AchieveManager.TypeAchive.TimeInGame || type == AchieveManager.TypeAchive.Daily_TimeInGame)
            {
                label.text = achieveName + ": " + TimeParser(level) + "/" + TimeParser(levels[rewardNum]);
            }

            for (int i = 0; i < dots.Length; i++)
            {
                // Dot i is lit once tier i has been claimed; with rewardNum 2, dots 0 and 1 are
                // on.
                dots[i].SetActive(rewardNum > i);
            }

            if (completeObject != null)
            {
                completeObject.SetActive(false);
            }

        }
        else
        {
            rewardAmount.text = string.Empty;
            // Hides the claim button's parent. In the shown code, nothing turns that parent back
            // on.
            btnGetParent.SetActive(false); ;
            statusFill.transform.parent.gameObject.SetActive(false);
            statusFill.fillAmount = 1;
            // rewardNum equals levels.Length here, so rewardNum - 1 is the index of the last
            // threshold.
            label.text = achieveName + ": " + level.ToString("0") + "/" + levels[rewardNum - 1].ToString("0");

            if (type == AchieveManager.TypeAchive.TimeInGame
                || type == AchieveManager.TypeAchive.Daily_TimeInGame)
            {
                label.text = achieveName + ": " + TimeParser(level) + "/" + TimeParser(levels[rewardNum - 1]);
            }

            for (int i = 0; i < dots.Length; i++)
            {
                dots[i].SetActive(true);
            }

            if (completeObject != null)
            {
                completeObject.SetActive(true);
            }
        }
    }
}
