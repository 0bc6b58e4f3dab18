/*
 * Drives the main menu. It keeps a list of the assigned windows, shows one at a time, and enables
 * the event system only while the main menu is visible. It also shows the next level number and
 * previews the knife picked in the shop on a menu knife model.
 */
using UnityEngine;
using System.Collections.Generic;


public class MenuController : MonoBehaviour
{
    public static MenuController Instance;
    public UILabel currentLvlLabel;
 

    public GameObject mainMenuWindow;
    public GameObject itemsShopWindow;
    public GameObject achievementsWindow;
    public GameObject dailyRewardsWindow;
    public GameObject inAppShopWindow;
    public GameObject settingsWindow;
    public GameObject eventSystem;    
    /// <summary>
    /// Holds only the windows assigned in the inspector, in the order Init adds them.
    /// </summary>
    List<GameObject> windowsList = new List<GameObject>();
    public int playerKnifeIndex;
    SelectKnifeButton currentShopItem;
    public Knife knifeScript;

    private void Awake()
    {
        Init();
    }

    private void Start()
    {
        OpenMainMenuWindow();
    }

    void Init()
    {
        Instance = this;

        if (mainMenuWindow != null)
        {
            windowsList.Add(mainMenuWindow);
        }
        if (itemsShopWindow != null)
        {
            windowsList.Add(itemsShopWindow);
        }
        if (achievementsWindow != null)
        {
            windowsList.Add(achievementsWindow);
        }
        if (dailyRewardsWindow != null)
        {
            windowsList.Add(dailyRewardsWindow);
        }
        if (inAppShopWindow != null)
        {
            windowsList.Add(inAppShopWindow);
        }
        if (settingsWindow != null)
        {
            windowsList.Add(settingsWindow);
        }

        if (eventSystem == null) //to prevent UI select error on bonus collect
        {
            // Falls back to a scene object named EventSystem when none is assigned.
            eventSystem = GameObject.Find("EventSystem");
        }

        if (currentLvlLabel != null)
        {
            UpdateCurrentLvlLabel();
        }

        playerKnifeIndex = GameSettings.playerKnife;

    }

    public void SetCurrentShopItem(SelectKnifeButton newShopItem)
    {
        currentShopItem = newShopItem;
        // Previews the chosen item's knife index on the menu knife.
        knifeScript.SetKnife(currentShopItem.knifeIndex);
    }

    public void DeactivateCurrentShopItem()
    {
        // Requires SetCurrentShopItem to have run first, since currentShopItem starts out null.
        currentShopItem.DeactivateItem();
    }

    #region Windows
    public void OpenSettingsWindow()
    {
        OpenWindow(settingsWindow);
    }

    public void OpenMainMenuWindow()
    {
        OpenWindow(mainMenuWindow);
    }
    public void OpenItemsShopWindow()
    {
        OpenWindow(itemsShopWindow);
    }
    public void OpenAchievementsWindow()
    {
        OpenWindow(achievementsWindow);
    }
    public void OpenDailyRewardsWindow()
    {
        OpenWindow(dailyRewardsWindow);
    }
    public void OpenInAppShopWindow()
    {
        OpenWindow(inAppShopWindow);
    }

    /// <summary>
    /// Shows the matching window and hides every other listed one; a window that is null or not in
    /// the list leaves all listed windows hidden.
    /// </summary>
    void OpenWindow(GameObject workWindow)
    {
        GameObject[] windows = windowsList.ToArray();
        for (int i = 0; i < windows.Length; i++)
        {
            if (windows[i] == workWindow)
            {
                windows[i].SetActive(true);
                UpdateEventSystem(windows[i]);
            }
            else
            {
                windows[i].SetActive(false);
            }
        }
    }
    #endregion

    /// <summary>
    /// Has the same effect as OpenWindow(mainMenuWindow).
    /// </summary>
    public void BackToMainWindow()
    {
        GameObject[] windows = windowsList.ToArray();
        for (int i = 0; i < windows.Length; i++)
        {
            if (windows[i] == mainMenuWindow)
            {
                windows[i].SetActive(true);
                UpdateEventSystem(windows[i]);
            }
            else
            {
                windows[i].SetActive(false);
            }
        }
    }   


    void UpdateEventSystem(GameObject openedWindow)
    {
        if (eventSystem != null)
        {
            if (openedWindow == mainMenuWindow)
            {
                eventSystem.SetActive(true);
            }
            else
            {
                eventSystem.SetActive(false);
            }
        }
    }

    void UpdateCurrentLvlLabel()
    {
        // The stored index is zero-based, so a saved 4 displays as 5 and an empty store shows 1.
        currentLvlLabel.text = (PlayerPrefs.GetInt(GameController.currentPlayerLevelPrefKey, 0) + 1).ToString();
    }
}
