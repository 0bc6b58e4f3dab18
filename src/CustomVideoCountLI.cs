using UnityEngine;

/// <summary>
/// Counts rewarded videos watched for a video-locked shop item and unlocks it at videosToUnlock.
/// The count is saved under the object's name, like the unlock in LockItem.
/// </summary>
public class CustomVideoCountLI : MonoBehaviour {

	public int videosToUnlock;
	public UILabel countLabel;

	private string WatchedPrefKey {
		get { return "VideosWatched_" + name; }
	}

	public void WatchVideo () {
		RewardedVideoController.Instance.ShowRewardedVideo (OnVideoWatched);
	}

	private void OnVideoWatched () {
		int watched = GetWatched () + 1;
		PlayerPrefs.SetInt (WatchedPrefKey, watched);
		UpdateLabel ();

		if (watched >= videosToUnlock) {
			GetComponent<LockItem> ().Unlock ();
		}
	}

	public void UpdateLabel () {
		countLabel.text = GetWatched () + "/" + videosToUnlock;
	}

	private int GetWatched () {
		return PlayerPrefs.GetInt (WatchedPrefKey, 0);
	}
}
