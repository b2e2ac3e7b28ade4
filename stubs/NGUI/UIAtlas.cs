// Small replacement for NGUI 2's UIAtlas: a named list of sprites (UIAtlas.Sprite, UISpriteData in NGUI 3).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public class Sprite
    {
        public string name;
    }

    public List<Sprite> spriteList = new List<Sprite>();

    public Sprite GetSprite(string name)
    {
        foreach (Sprite s in spriteList)
        {
            if (s.name == name) return s;
        }
        return null;
    }
}
