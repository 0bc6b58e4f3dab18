using UnityEngine;

namespace Pet
{
    /// <summary>
    /// Crystal balance, the second shop currency, saved in PlayerPrefs.
    /// </summary>
    public class CustomCurrencyData : MonoBehaviour
    {
        public static CustomCurrencyData Instance;
        public UILabel currencyLabel;

        private string currencyPrefKey = "Crystals";

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            UpdateLabel();
        }

        /// <summary>
        /// Negative values spend; the balance is not checked here, so callers compare with
        /// GetCustomCurrency first.
        /// </summary>
        public void AddCustomCurrency(int value, bool playSound = false)
        {
            PlayerPrefs.SetInt(currencyPrefKey, GetCustomCurrency() + value);
            UpdateLabel();

            // Only crystals earned count for the achievements; rows not built yet take nothing.
            if (value > 0 && AchieveManager.Instance != null)
            {
                AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.CollectCrystal, value);
                AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.Daily_CollectCrystal, value);
            }

            if (playSound)
            {
                SoundManager.Instance.PlayGetCrystals();
            }
        }

        public int GetCustomCurrency()
        {
            return PlayerPrefs.GetInt(currencyPrefKey, 0);
        }

        private void UpdateLabel()
        {
            currencyLabel.text = GetCustomCurrency().ToString();
        }
    }
}
