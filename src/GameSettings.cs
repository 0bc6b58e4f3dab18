/*
 * Keeps the saved level index and the selected knife index in static fields loaded from player
 * preferences, so any scene can read them without a reference to this object. Each save method
 * updates the field and the stored value together.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour
{
    public static GameSettings Instance = null;
    public static int playerKnife;
    public static int currentLevel;
    public bool dntDestroyOnLoad = true;

    private void Awake()
    {
        InitAwake();
    }

    void InitAwake()
    {
        // With dntDestroyOnLoad set, the first instance survives scene loads and later copies
        // destroy themselves. The static values are reloaded from preferences in either case.
        if (dntDestroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
            if (Instance != null)
            {
                Destroy(this.gameObject);
            }
            else
            {
                Instance = this;
            }
        }
        else
        {
            Instance = this;
        }
        LoadCurrentLevel();
        LoadPlayerKnife();
    }

    public static void LoadCurrentLevel()
    {
        // Defaults to 0, the first level, when nothing is stored.
        currentLevel = PlayerPrefs.GetInt(PlayerPrefsKeys.CurrentPlayerLevel.ToString(), 0);
    }

    public static void SaveCurrentLevel(int value)
    {
        currentLevel = value;
        PlayerPrefs.SetInt(PlayerPrefsKeys.CurrentPlayerLevel.ToString(), value);
    }

    public static void LoadPlayerKnife()
    {
        playerKnife = PlayerPrefs.GetInt(PlayerPrefsKeys.CurrentPlayerKnife.ToString(), 0);
    }

    public static void SavePlayerKnife(int value)
    {
        playerKnife = value;
        PlayerPrefs.SetInt(PlayerPrefsKeys.CurrentPlayerKnife.ToString(), value);
    }
}
