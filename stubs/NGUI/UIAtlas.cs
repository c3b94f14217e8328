// Stands in for NGUI's UIAtlas and UISpriteData: the named sprites of one texture, with their size in pixels.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name) { return spriteList.Find(s => s.name == name); }
}

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int width;
    public int height;
}
