/*
 * Builds the knife shop once the rewarded-video controller raises its load event, spawning buttons
 * a few per frame until maxItems exist and then showing category 0. Every button lands in
 * levelItems. UpdateItemsAndShow copies one category's ListItem data into those buttons by index,
 * hides the surplus buttons and reorders the rest by sortOrder. Buttons are kept between category
 * switches, and only their data and visibility change. GenerateShop must set rvc before the other
 * methods run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class RVCShopGenerator : MonoBehaviour {

	public bool useGenerator;
	public GameObject shopItemsContainer;
	public GameObject lockItemPrefab;
	public GameObject shopItemPrefab;
	public Sprite[] itemsSprites;
	private UITable tableScript;
	public List<SelectKnifeButton> levelItems = new List<SelectKnifeButton>();
	private List<ListItem> currentItems = new List<ListItem>();
	public int maxItems = 40;
	public int itemsPerFrame = 2;
	private int currentItemCnt = 0;
	private RewardedVideoController rvc;
	WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame ();

	void OnEnable(){
		RewardedVideoController.OnRewardedVideoControllerLoad += GenerateShop;
	}

	void OnDisable(){
		RewardedVideoController.OnRewardedVideoControllerLoad -= GenerateShop;
	}

	void GenerateShop () {
		MyDebug.Log("GenerateShop");
		rvc = RewardedVideoController.Instance;
		tableScript = shopItemsContainer.GetComponent<UITable>();


		if (useGenerator) {
			StartCoroutine(SpawnItems ());
		}
	}


	/// <summary>
	/// Spawns itemsPerFrame buttons, waits for the end of the frame and then starts itself again
	/// until currentItemCnt reaches maxItems. With 40 and 2 this takes 20 frames. Because each pass
	/// always spawns a full batch, the count can pass maxItems by up to itemsPerFrame - 1.
	/// </summary>
	IEnumerator SpawnItems(){
		for(int i = 0; i < itemsPerFrame; i++){
			GameObject shopItem = shopItemPrefab;

			// An index that is video-locked in any category uses the lock prefab, since every
			// category reuses the same items.
			if(IsVideoLocked(currentItemCnt)){
				shopItem = lockItemPrefab;
			}

			GameObject newShopItem = NGUITools.AddChild(shopItemsContainer, shopItem);
			SelectKnifeButton skb = newShopItem.GetComponent<SelectKnifeButton>();
			skb.lockItem = newShopItem.GetComponent<LockItem>();
			levelItems.Add (skb);
			currentItemCnt++;
		}

		yield return waitForEndOfFrame;

		if (currentItemCnt >= maxItems) {
			UpdateItemsAndShow(0);
			tableScript.repositionNow = true;
		} else {
			StartCoroutine (SpawnItems ());
		}

	}

	/// <summary>
	/// Spawns the missing buttons all at once, with no frame spreading, for a category that holds
	/// more items than there are buttons.
	/// </summary>
	private void Spawn(){
		while (currentItemCnt < maxItems)
		{
			GameObject newShopItem = NGUITools.AddChild(shopItemsContainer, IsVideoLocked(currentItemCnt) ? lockItemPrefab : shopItemPrefab);
			SelectKnifeButton skb = newShopItem.GetComponent<SelectKnifeButton>();
			skb.lockItem = newShopItem.GetComponent<LockItem>();
			levelItems.Add (skb);
			
			currentItemCnt ++;
		}

		tableScript.repositionNow = true;
	}

	/// <summary>
	/// True when some category has an entry at this index and that entry is locked by video. An
	/// index past a category's length is ignored for that category.
	/// </summary>
	private bool IsVideoLocked(int index){
		return rvc.lockItems.Exists(category => index < category.listItems.Count && category.listItems[index].typeLock == LockItem.TypeLock.LockByVideo);
	}

	/// <summary>
	/// Clears the back-references from the previous category's entries, so they stop pointing at
	/// buttons that are about to show other data.
	/// </summary>
	public void UpdateItemsAndShow(int catIndex){
		foreach(ListItem li in currentItems){
			li.lockItem = null;
		}

		currentItems = rvc.lockItems[catIndex].listItems;
		int currentCount = currentItems.Count;
		// Grows maxItems to the category size and spawns the difference at once. For example, 45
		// entries with 40 buttons spawns 5 more.
		if (currentCount > maxItems) {
			maxItems = currentCount;
			Spawn();
		}

		shopItemsContainer.SetActive (false);

		for (int i = 0; i < levelItems.Count; i++) {
			// Buttons past the category's count are hidden. For example, 30 entries leaves indexes
			// 30 to 39 inactive.
			if (i > currentCount - 1) {
				levelItems[i].gameObject.SetActive (false);
			} else {
				SetLockItemValues (i);
				levelItems[i].name = "LockItem" + levelItems[i].lockItem.typeLock + i;
				levelItems[i].gameObject.SetActive (true);
			}
		}
		rvc.InitLockItems ();
		SortBySortOrder ();
		shopItemsContainer.SetActive (true);


	}

	/// <summary>
	/// Copies the category entry at this index into the button and its LockItem, and links the
	/// entry back to that LockItem.
	/// </summary>
	private void SetLockItemValues(int index){
		levelItems [index].knifeIndex = index;
		levelItems [index].lockItem.lockOnStart = currentItems [index].lockOnStart;
		levelItems [index].lockItem.price = currentItems [index].price;
		levelItems [index].lockItem.typeLock = currentItems [index].typeLock;
		levelItems [index].lockItem.currencyType = currentItems [index].currencyType;
		levelItems [index].sortOrder = currentItems [index].sortOrder;
		currentItems [index].lockItem = levelItems [index].lockItem;
		if (levelItems [index].lockItem.typeLock == LockItem.TypeLock.LockByVideo) {
			// The video counter component is looked up only for entries locked by video.
			levelItems[index].lockItem.GetComponent<CustomVideoCountLI>().videosToUnlock = currentItems[index].videosToUnlock;
		}
		
		if(currentItems[index].itemIcon != null){
			levelItems [index].itemIcon.sprite2D = currentItems [index].itemIcon;
		}else{
			
			// An entry without its own icon falls back to the sprite at the same index, so
			// itemsSprites needs as many sprites as the category has entries.
			levelItems [index].itemIcon.sprite2D = itemsSprites [index];
		}

	}

	/// <summary>
	/// Sorts by sortOrder in ascending order and copies that order into the hierarchy, so the table
	/// lays buttons out in it. Buttons left at the default 9999 come after any with lower values.
	/// </summary>
	private void SortBySortOrder(){
		levelItems.Sort((x, y) => x.sortOrder.CompareTo(y.sortOrder));
		
		for (int i = 0; i < levelItems.Count; i++) {
			levelItems[i].transform.SetSiblingIndex(i);
		}
		
	}

}
