/*
 * Shop button that marks the saved knife as active on start. When clicked, it saves its knifeIndex
 * as the player's knife and makes itself MenuController's current shop item after the previous one
 * is deactivated.
 */
using UnityEngine;

public class SelectKnifeButton : MonoBehaviour {
	
	public int knifeIndex;
	public UI2DSprite itemIcon;
	public GameObject activeIcon;
	[HideInInspector]
	public LockItem lockItem;
	public int sortOrder = 9999;

	void Start(){
		if (GameSettings.playerKnife == knifeIndex) {
			activeIcon.SetActive (true);
			MenuController.Instance.SetCurrentShopItem (this);
		}
	}

	void OnClick(){
		SetActiveKnife ();
	}

	private void SetActiveKnife(){
		MenuController.Instance.DeactivateCurrentShopItem ();
		activeIcon.SetActive (true);
		GameSettings.SavePlayerKnife (knifeIndex);
		MenuController.Instance.SetCurrentShopItem (this);
	}

	public void DeactivateItem(){
		activeIcon.SetActive (false);
	}
}
