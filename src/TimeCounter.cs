/*
 * Counts play time while a mode other than None is set. It periodically adds the accumulated
 * seconds to both the permanent and the daily time achievement through AchieveManager. Each frame
 * adds to curTimer; once curTimer reaches saveTime, the whole amount is reported and the counter
 * restarts.
 */
using UnityEngine;

public class TimeCounter : MonoBehaviour
{
    public static TimeCounter Instance;
    public TimeCounterType type;


    public float saveTime;

    private float curTimer;

    public void ChangeType(TimeCounterType _newType)
    {
        type = _newType;
        // Switching mode throws away any time not yet reported.
        curTimer = 0;
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (type == TimeCounterType.None)
            return;

        UpdateTimer();
    }

    void UpdateTimer()
    {
        curTimer += Time.deltaTime;

        // Example: with saveTime 5 at 60 frames per second, about 5.01 seconds are reported every
        // 300 frames. With saveTime 0, time is reported every frame.
        if (curTimer < saveTime)
            return;

        // Without a manager, the timer is not reset. Time keeps building and is reported as one
        // amount once the manager exists.
        if (AchieveManager.Instance == null)
            return;

        switch (type)
        {
            case TimeCounterType.None:
                break;
            case TimeCounterType.InHelixGame:
                AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.TimeInGame, curTimer);
                AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.Daily_TimeInGame, curTimer);
                break;
            case TimeCounterType.InSlimeGame:
                AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.TimeInGame, curTimer);
                AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.Daily_TimeInGame, curTimer);
                break;
            case TimeCounterType.InSlimeHitGame:
                AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.TimeInGame, curTimer);
                AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.Daily_TimeInGame, curTimer);
                break;
        }
        
        curTimer = 0;
    }
}
