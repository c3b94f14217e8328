// Stands in for the NGUI inventory example's InvBaseItem: one kind of item of a database, worn in one slot.
using System;
using UnityEngine;

[Serializable]
public class InvBaseItem
{
    public enum Slot { None, Weapon, Shield, Body, Head, Hands, Feet }

    public int id16;
    public string name;
    public Slot slot = Slot.None;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
    // What is shown at the slot's attachment point while it is worn.
    public GameObject attachment;
}
