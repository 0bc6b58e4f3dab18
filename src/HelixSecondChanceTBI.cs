using UnityEngine;

/// <summary>
/// Second-chance offer: its indicator shows whether a rewarded video is ready to pay for it.
/// </summary>
public class HelixSecondChanceTBI : MonoBehaviour
{
    /// <summary>
    /// Current only after UpdateIndicator; GameController calls it before reading this.
    /// </summary>
    public bool available;
    public GameObject indicator;

    public void UpdateIndicator()
    {
        available = RewardedVideoController.Instance != null
            && RewardedVideoController.Instance.IsRewardedVideoReady();
        indicator.SetActive(available);
    }

    /// <summary>
    /// Wired to the window's button; the game continues only if the video's reward is earned.
    /// </summary>
    public void OnSecondChanceClick()
    {
        RewardedVideoController.Instance.ShowRewardedVideo(() => GameController.Instance.ActivateSecondChance());
    }
}
