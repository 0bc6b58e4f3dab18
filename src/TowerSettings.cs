/*
 * Tower-wide generation settings. Init rolls the common and boss ring counts once. The booster
 * count, boss colour, same-colour block count and boss wall index are rolled again on every
 * property read, so two reads of the same property can differ.
 */
using UnityEngine;

[System.Serializable]
public class TowerSettings
{
    [Header("Commont Part Settings")]
    [SerializeField] private RangeBetweenTwoValues commonRingsRange;
    private int _commonRingsCount;

    [SerializeField] private RangeBetweenTwoValues boostersRange;
    private int _boostersCount;

    [SerializeField] private RangeBetweenTwoValues[] boostersChances;

    [Header("Boss Part Settings")]
    [SerializeField] private RangeBetweenTwoValues bossRingsRange;
    private int _bossRingsCount;

    [SerializeField] private RangeBetweenTwoValues boss1ColorsRange;
    [SerializeField] private RangeBetweenTwoValues boss1BlockWithSameColorsRange;

    [SerializeField] private RangeBetweenTwoValues boss2WallsRange;

    public int CommonRingsCount
    {
        get { return _commonRingsCount; }
    }

    public int BoostersCount
    {
        get
        {
            // Each read rolls 0 to 99 and picks the last band i whose [min, max) contains the
            // roll. With bands [0,50), [50,80) and [80,100), a roll of 65 gives 1. A roll that no
            // band covers returns the previous result, which starts at 0.
            var chance = UnityEngine.Random.Range(0, 100);

            for (int i = 0; i < boostersChances.Length; i++)
            {
                if (chance >= boostersChances[i].min && chance < boostersChances[i].max)
                {
                    _boostersCount = i;
                }
            }

			
            return _boostersCount;
        }
    }

    public int BossRingsCount
    {
        get { return _bossRingsCount; }
    }

    public int GetBoss1Color
    {
        get { return (int) UnityEngine.Random.Range(boss1ColorsRange.min, boss1ColorsRange.max + 1); }
    }

    public int GetBlockWithSameColors
    {
        get { return (int)UnityEngine.Random.Range(boss1BlockWithSameColorsRange.min, boss1BlockWithSameColorsRange.max + 1); }
    }

    public int GetBoss2WallsIndex
    {
        // No + 1 here, so with min 0 and max 3 the truncated roll is almost always 0, 1 or 2.
        get { return (int) UnityEngine.Random.Range(boss2WallsRange.min, boss2WallsRange.max); }
    }

    public void Init()
    {
        // Both counts stay fixed until the next Init call, unlike the properties that roll on
        // every read.
        _commonRingsCount = (int) UnityEngine.Random.Range(commonRingsRange.min, commonRingsRange.max + 1);

        _bossRingsCount = (int) UnityEngine.Random.Range(bossRingsRange.min, bossRingsRange.max + 1);
        
    }

    private int GetRandomValue()
    {
        return (int) UnityEngine.Random.Range(boostersRange.min, boostersRange.max + 1);
    }
}
