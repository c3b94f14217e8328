// Stands in for the NGUI inventory example's InvEquipment: the items a character wears, one per slot, shown at its attachment points.
using System.Reflection;
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
    InvGameItem[] m_items = new InvGameItem[System.Enum.GetValues(typeof(InvBaseItem.Slot)).Length];

    // Puts item in its base item's slot; returns what was there.
    public InvGameItem Equip(InvGameItem item)
    {
        if (item == null || item.baseItem == null) return null;
        return Replace(item.baseItem.slot, item);
    }

    // Puts item (or nothing) in slot and shows it at the slot's attachment points; returns what was there.
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        if (slot == InvBaseItem.Slot.None) return item;
        if (item != null && item.baseItem != null && item.baseItem.slot != slot) return item;
        InvGameItem prev = m_items[(int)slot];
        m_items[(int)slot] = item;
        GameObject shown = item != null && item.baseItem != null ? item.baseItem.attachment : null;
        foreach (MonoBehaviour ap in GetComponentsInChildren<MonoBehaviour>())
        {
            // The attachment points are the scripts' InvAttachmentPoint (slot, Attach), reached by name from here.
            if (ap.GetType().Name != "InvAttachmentPoint") continue;
            FieldInfo f = ap.GetType().GetField("slot");
            MethodInfo attach = ap.GetType().GetMethod("Attach", new[] { typeof(GameObject) });
            if (f != null && attach != null && (InvBaseItem.Slot)f.GetValue(ap) == slot) attach.Invoke(ap, new object[] { shown });
        }
        return prev;
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot) { return slot == InvBaseItem.Slot.None ? null : m_items[(int)slot]; }
}
