/*
 * Settings for one tower part. Init rolls a size offset, a hit count, an obstacle count and a gold
 * booster count from inspector ranges, and the getters expose them read-only. The copy constructor
 * takes the source's ranges, step and chance array and then calls Init. Init rerolls all four
 * values, so a copy ends up with fresh rolls rather than the source's values.
 */
using UnityEngine;

[System.Serializable]
public class TowerPartSettings
{
    [SerializeField] private RangeBetweenTwoValues sizeRange;
    [SerializeField] private float sizeStep = 0.2f;
    private float _sizeValue;

    [SerializeField] private RangeBetweenTwoValues hitsRange;
    private int _hitsValue;

    [SerializeField] private RangeBetweenTwoValues obstaclesRange;
    private int _obstaclesValue;

    [SerializeField] private RangeBetweenTwoValues goldBoostersRange;
    private int _goldBoostersCount;

    [SerializeField] private float[] goldBoostersChances;

    public TowerPartSettings(TowerPartSettings settings)
    {
        // RangeBetweenTwoValues is a class and arrays are reference types, so the copy shares its
        // ranges and chance array with the source.
        sizeRange = settings.sizeRange;
        _sizeValue = settings.GetSizeOffset;
        sizeStep = settings.sizeStep;

        hitsRange = settings.hitsRange;
        _hitsValue = settings.GetHitsCount;

        obstaclesRange = settings.obstaclesRange;
        _obstaclesValue = settings.GetObstaclesCount;

        goldBoostersRange = settings.goldBoostersRange;
        _goldBoostersCount = settings.GoldBoostersCount;

        goldBoostersChances = settings.goldBoostersChances;

        Init();
    }

    public float GetSizeOffset
    {
        get { return _sizeValue; }
    }

    public int GetHitsCount
    {
        get { return _hitsValue; }
    }

    public int GetObstaclesCount
    {
        get { return _obstaclesValue; }
    }

    public int GoldBoostersCount
    {
        get
        {
            MyDebug.Log("GoldBoostersCount: " + _goldBoostersCount);
            return _goldBoostersCount;
        }
    }

    public float GoldBoostersChance
    {
        // The chance is looked up by the rolled count, so goldBoostersChances needs more entries
        // than the largest count goldBoostersRange can produce.
        get { return goldBoostersChances[_goldBoostersCount]; }
    }

    public void Init()
    {
        // Example: sizeStep 0.2 and a roll of 3 give 0.2*15 + 0.2*3 - 1 = 2.6.
        _sizeValue = sizeStep*15 + sizeStep*(int) UnityEngine.Random.Range(sizeRange.min, sizeRange.max + 1) - 1;
        // Adding 1 to max before truncating lets every whole value from min to max come up.
        _hitsValue = (int) UnityEngine.Random.Range(hitsRange.min, hitsRange.max + 1);
        _obstaclesValue = (int) UnityEngine.Random.Range(obstaclesRange.min, obstaclesRange.max + 1);
        _goldBoostersCount = (int) UnityEngine.Random.Range(goldBoostersRange.min, goldBoostersRange.max + 1);
    }
}
