using UnityEngine;

/// <summary>
/// This script should be attached to every slot that you want to be able to drag items to.
/// An item dragged to this slot will be equipped in the appropriate place.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// Item slot should always query the inventory as its source.
	/// </summary>

	protected override InvGameItem observedItem
	{
		get
		{
			// With no equipment assigned the slot always reads as empty.
			return (equipment != null) ? equipment.GetItem(slot) : null;
		}
	}

	/// <summary>
	/// Equip the specified item.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without equipment the item comes back unchanged, so nothing is stored.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
