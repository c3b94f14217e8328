using UnityEngine;

/// <summary>
/// This script turns it's collider into an equipment slot. You would then feed it an item via Drag & Drop.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	/// <summary>
	/// Index into the storage's items, and the key for both GetItem and Replace.
	/// </summary>
	public int slot = 0;

	/// <summary>
	/// Item slot should always query the inventory as its source.
	/// </summary>

	protected override InvGameItem observedItem
	{
		get
		{
			// With no storage assigned the slot always reads as empty.
			return (storage != null) ? storage.GetItem(slot) : null;
		}
	}

	/// <summary>
	/// Equip the specified item.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without storage the item comes back unchanged, so nothing is stored.
		return (storage != null) ? storage.Replace(slot, item) : item;
	}
}
