using UnityEngine;

/// <summary>
/// Lock over a shop item, bought with coins or crystals or opened by watching videos. The unlock is
/// saved under the object's name, which RVCShopGenerator sets before InitLock runs.
/// </summary>
public class LockItem : MonoBehaviour {

	public enum TypeLock { LockByPrice, LockByVideo }

	public bool lockOnStart;
	public int price;
	public TypeLock typeLock;
	public Pet.CurrencyType currencyType;
	/// <summary>
	/// Overlay child that covers the item and takes its taps while locked.
	/// </summary>
	public GameObject lockObject;
	public UILabel priceLabel;

	private string UnlockedPrefKey {
		get { return "Unlocked_" + name; }
	}

	public void InitLock () {
		bool locked = lockOnStart && PlayerPrefs.GetInt (UnlockedPrefKey, 0) == 0;
		lockObject.SetActive (locked);
		priceLabel.text = price.ToString ();

		if (typeLock == TypeLock.LockByVideo) {
			GetComponent<CustomVideoCountLI> ().UpdateLabel ();
		}
	}

	/// <summary>
	/// Wired to the overlay's button. A price lock opens only when the balance covers the price;
	/// otherwise nothing changes.
	/// </summary>
	public void OnLockClick () {
		if (typeLock == TypeLock.LockByVideo) {
			GetComponent<CustomVideoCountLI> ().WatchVideo ();
			return;
		}

		if (currencyType == Pet.CurrencyType.Money) {
			if (RewardedVideoController.Instance.GetCurrency () < price) {
				return;
			}
			RewardedVideoController.Instance.AddCurrency (-price);
		} else {
			if (Pet.CustomCurrencyData.Instance.GetCustomCurrency () < price) {
				return;
			}
			Pet.CustomCurrencyData.Instance.AddCustomCurrency (-price);
		}

		Unlock ();
	}

	public void Unlock () {
		PlayerPrefs.SetInt (UnlockedPrefKey, 1);
		lockObject.SetActive (false);
	}
}
