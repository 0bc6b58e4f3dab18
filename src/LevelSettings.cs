/*
 * Holds one level's generation settings. InitLevel rolls the tower's ring counts and a boss type.
 * tpsList collects the per-part settings added through AddTPS, and GetGoldBonusesCount adds up
 * their rolled gold booster counts. settingsLoaded is a one-way flag raised by SetLoaded.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RangeBetweenTwoValues
{
    public float min;
    public float max;
}

[System.Serializable]
public class LevelSettings
{
    public int levelIndex = -1;

    public LevelDifficulity difficulity;

    public TowerSettings towerSettings;

    public TowerPartSettings towerPartsSettings;

    [HideInInspector] public List<TowerPartSettings> tpsList = new List<TowerPartSettings>();

    public RotationSettings rotationSettings;
	bool settingsLoaded;
    [HideInInspector] public int bossType;

    public void InitLevel()
    {
        MyDebug.Log("InitLevel");
        towerSettings.Init();

        // The integer overload of Random.Range excludes its upper bound, so bossType is 0 or 1.
        bossType = UnityEngine.Random.Range(0, 2);
        
    }

    public void AddTPS(TowerPartSettings tps)
    {
        tpsList.Add(tps);
    }

    public TowerPartSettings GetTPSByIndex(int index)
    {
        // The index follows the order of AddTPS calls; an index outside the list throws.
        return tpsList[index];
    }
	
	public bool IsSettingsLoaded(){
		return settingsLoaded;
	}

	public void SetLoaded(){
		settingsLoaded = true;
	}

    public int GetGoldBonusesCount()
    {
        int count = 0;

        foreach(var tps in tpsList)
        {
            count += tps.GoldBoostersCount;
        }

        return count;
    }
}
