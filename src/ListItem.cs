using UnityEngine;

/// <summary>
/// Inspector data for one shop entry. lockItem is the live shop item it is currently applied to,
/// or null while no item shows it.
/// </summary>
[System.Serializable]
public class ListItem {
	public LockItem lockItem;
	public bool lockOnStart;
	public int price;
	public LockItem.TypeLock typeLock;
	public Pet.CurrencyType currencyType;
	public int sortOrder;
	public int videosToUnlock;
	public Sprite itemIcon;
}
