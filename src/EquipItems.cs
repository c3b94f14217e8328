using UnityEngine;

/// <summary>
/// Example script showing how items can be instantiated.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// List of items that this script will attempt to equip.
	/// </summary>

	public int[] itemIDs;

	/// <summary>
	/// Runs once, then the component removes itself whether or not anything was equipped. The game
	/// object stays.
	/// </summary>
	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			// Create the inventory component on the root object if it doesn't exist already.
			// All equipment items will be instantiated as its child.
			InvEquipment inv = GetComponent<InvEquipment>();
			// An existing InvEquipment is reused so repeated scripts share one inventory.
			if (inv == null) inv = gameObject.AddComponent<InvEquipment>();

			// _LastDoNotUse equals the number of real qualities. The integer Random.Range excludes
			// its maximum, so this sentinel is never picked.
			const int qualityCount = (int)InvGameItem.Quality._LastDoNotUse;

			// Go through each item
			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];

				// The item must exist in the database
				InvBaseItem baseItem = InvDatabase.FindByID(id);

				if (baseItem != null)
				{
					// Create a new game item
					InvGameItem item = new InvGameItem(id, baseItem);

					// Just to show off, let's set some random quality and item level
					item.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

					// Equip the item
					inv.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}

		// We're done with this script
		Destroy(this);
	}
}
