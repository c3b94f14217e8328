using UnityEngine;

/// <summary>
/// Example script showing how items can be instantiated.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		// Clicks do nothing until an equipment target is assigned.
		if (equipment == null) return;

		// We know that Database.list[0] contains the items we want to create,
		// so we use that for our database reference.

		System.Collections.Generic.List<InvBaseItem> list = InvDatabase.list[0].items;

		// If we don't have an item to create, do nothing
		if (list.Count == 0) return;

		// Create a new item
		const int qualityCount = (int)InvGameItem.Quality._LastDoNotUse;
		// The integer Random.Range excludes its maximum, so index stays inside the list, which is
		// non-empty here.
		int index = Random.Range(0, list.Count);
		InvBaseItem baseItem = list[index];
		// The position in database 0's list is passed as the item ID.
		InvGameItem item = new InvGameItem(index, baseItem);

		// Set some properties
		item.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip the item
		equipment.Equip(item);
	}
}
