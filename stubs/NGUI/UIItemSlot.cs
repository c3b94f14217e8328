// Stands in for the NGUI inventory example's UIItemSlot: a place an item is taken from or put into with a click.
using UnityEngine;

// A click on a slot while no item is held takes the slot's item; a click while one is held puts it
// in the slot and holds what the slot had.
public abstract class UIItemSlot : MonoBehaviour
{
    static InvGameItem s_held;

    protected abstract InvGameItem observedItem { get; }
    protected abstract InvGameItem Replace(InvGameItem item);

    void OnClick()
    {
        if (s_held != null) s_held = Replace(s_held);
        else if (observedItem != null) s_held = Replace(null);
    }
}
