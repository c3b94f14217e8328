// Stands in for the NGUI inventory example's UIItemStorage: a numbered set of places holding items.
using System.Collections.Generic;
using UnityEngine;

public class UIItemStorage : MonoBehaviour
{
    public int maxItemCount = 8;
    readonly List<InvGameItem> m_items = new List<InvGameItem>();

    public InvGameItem GetItem(int slot) { return slot >= 0 && slot < m_items.Count ? m_items[slot] : null; }

    // Puts item (or nothing) at slot; returns what was there. A slot past maxItemCount takes nothing.
    public InvGameItem Replace(int slot, InvGameItem item)
    {
        if (slot < 0 || slot >= maxItemCount) return item;
        while (m_items.Count <= slot) m_items.Add(null);
        InvGameItem prev = m_items[slot];
        m_items[slot] = item;
        return prev;
    }
}
