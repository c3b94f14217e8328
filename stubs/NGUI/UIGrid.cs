// Stands in for NGUI's UIGrid: lays its children out cell by cell, in rows (or columns) of maxPerLine.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    // The children it lays out, in sibling order (the active ones only, when hideInactive).
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    // Takes t out of the grid (it is no longer its child) and lays the rest out again.
    public bool RemoveChild(Transform t)
    {
        if (t == null || t.parent != transform) return false;
        t.SetParent(null, true);
        Reposition();
        return true;
    }

    // Child i goes to cell (i % maxPerLine, i / maxPerLine) along the arrangement, going right and down.
    public void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int a = maxPerLine > 0 ? i % maxPerLine : i;
            int b = maxPerLine > 0 ? i / maxPerLine : 0;
            float x = arrangement == Arrangement.Horizontal ? a * cellWidth : b * cellWidth;
            float y = arrangement == Arrangement.Horizontal ? -b * cellHeight : -a * cellHeight;
            Transform t = list[i];
            t.localPosition = new Vector3(x, y, t.localPosition.z);
        }
    }
}
