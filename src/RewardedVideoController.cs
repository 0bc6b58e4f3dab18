using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// One category of shop entries, in the order the shop shows them by index.
/// </summary>
[System.Serializable]
public class LockItemsCategory {
	public List<ListItem> listItems = new List<ListItem>();
}

/// <summary>
/// Owns the coin balance, the shop's lock data and the rewarded video ad. The ad object is an SDK
/// singleton that outlives this component, so the handlers are removed again in OnDestroy.
/// </summary>
public class RewardedVideoController : MonoBehaviour {

	public static RewardedVideoController Instance;
	public UILabel currencyLabel;
	public string rewardedVideoId;
	public List<LockItemsCategory> lockItems = new List<LockItemsCategory>();

	public delegate void RewardedVideoControllerLoadEvent();
	/// <summary>
	/// Raised once from Start, after the balance is shown; the shop is built from it.
	/// </summary>
	public static event RewardedVideoControllerLoadEvent OnRewardedVideoControllerLoad;

	private string currencyPrefKey = "Money";
	/// <summary>
	/// Set only while a video is shown for a caller; cleared when the reward is paid.
	/// </summary>
	private Action onRewardedCallback;

	void Awake () {
		Instance = this;

		RewardBasedVideoAd.Instance.OnAdRewarded += HandleVideoRewarded;
		RewardBasedVideoAd.Instance.OnAdClosed += HandleVideoClosed;
		RequestRewardedVideo ();
	}

	void Start () {
		UpdateLabel ();

		if (OnRewardedVideoControllerLoad != null) {
			OnRewardedVideoControllerLoad ();
		}
	}

	void OnDestroy () {
		RewardBasedVideoAd.Instance.OnAdRewarded -= HandleVideoRewarded;
		RewardBasedVideoAd.Instance.OnAdClosed -= HandleVideoClosed;
	}

	#region Currency

	/// <summary>
	/// Negative values spend; the balance is not checked here, so callers compare with
	/// GetCurrency first.
	/// </summary>
	public void AddCurrency (int value, bool playSound = false) {
		PlayerPrefs.SetInt (currencyPrefKey, GetCurrency () + value);
		UpdateLabel ();

		// Only coins earned count for the achievements; rows not built yet take nothing.
		if (value > 0 && AchieveManager.Instance != null) {
			AchieveManager.Instance.AddLevel (AchieveManager.TypeAchive.CollectMoney, value);
			AchieveManager.Instance.AddLevel (AchieveManager.TypeAchive.Daily_CollectMoney, value);
		}

		if (playSound) {
			SoundManager.Instance.PlayGetMoney ();
		}
	}

	public int GetCurrency () {
		return PlayerPrefs.GetInt (currencyPrefKey, 0);
	}

	private void UpdateLabel () {
		currencyLabel.text = GetCurrency ().ToString ();
	}

	#endregion

	/// <summary>
	/// Entries not linked to a shop item (lockItem null) are skipped.
	/// </summary>
	public void InitLockItems () {
		foreach (LockItemsCategory category in lockItems) {
			foreach (ListItem item in category.listItems) {
				if (item.lockItem != null) {
					item.lockItem.InitLock ();
				}
			}
		}
	}

	#region RewardedVideo

	private void RequestRewardedVideo () {
		RewardBasedVideoAd.Instance.LoadAd (new AdRequest.Builder ().Build (), rewardedVideoId);
	}

	public bool IsRewardedVideoReady () {
		return RewardBasedVideoAd.Instance.IsLoaded ();
	}

	/// <summary>
	/// Does nothing when no video is loaded; onRewarded runs only if the viewer earns the reward.
	/// </summary>
	public void ShowRewardedVideo (Action onRewarded) {
		if (IsRewardedVideoReady ()) {
			onRewardedCallback = onRewarded;
			RewardBasedVideoAd.Instance.Show ();
		}
	}

	private void HandleVideoRewarded (object sender, Reward args) {
		// Cleared before the call so a second reward event cannot pay the same caller twice.
		Action callback = onRewardedCallback;
		onRewardedCallback = null;

		if (callback != null) {
			callback ();
		}
	}

	private void HandleVideoClosed (object sender, EventArgs args) {
		RequestRewardedVideo ();
	}

	#endregion
}
