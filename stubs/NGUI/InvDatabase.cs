// Stands in for the NGUI inventory example's InvDatabase: the base items of one database in the scene, found by id.
using System.Collections.Generic;
using UnityEngine;

// An item's id is (databaseID << 16) | its id16.
public class InvDatabase : MonoBehaviour
{
    static readonly List<InvDatabase> s_list = new List<InvDatabase>();

    public int databaseID;
    public List<InvBaseItem> items = new List<InvBaseItem>();

    // The enabled databases.
    public static InvDatabase[] list { get { return s_list.ToArray(); } }

    void OnEnable() { s_list.Add(this); }
    void OnDisable() { s_list.Remove(this); }

    public static InvBaseItem FindByID(int id)
    {
        int db = id >> 16, item = id & 0xFFFF;
        foreach (InvDatabase d in s_list)
            if (d.databaseID == db)
                foreach (InvBaseItem bi in d.items)
                    if (bi.id16 == item) return bi;
        return null;
    }
}
