// Stand-in for the HUD Text plug-in's text emitter: Add keeps each entry it is given; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    /// <summary>
    /// One piece of text that was added.
    /// </summary>
    public class Entry
    {
        public string text;
        public Color color;
        public float stay;
        public string spriteName;
        public bool itemSprite;
    }

    public bool applyGradient = false;
    public Color gradientTop = Color.white;
    public Color gradienBottom = Color.white;

    /// <summary>
    /// Every entry added so far, oldest first.
    /// </summary>
    public List<Entry> entries = new List<Entry>();

    public void Add(object obj, Color c, float stayDuration)
    {
        Add(obj == null ? "" : obj.ToString(), c, stayDuration, null, false);
    }

    /// <summary>
    /// Adds text that may be drawn with a sprite beside it; itemSprite says the sprite is an item icon.
    /// </summary>
    public void Add(string text, Color c, float stayDuration, string spriteName, bool itemSprite)
    {
        Entry e = new Entry();
        e.text = text;
        e.color = c;
        e.stay = stayDuration;
        e.spriteName = spriteName;
        e.itemSprite = itemSprite;
        entries.Add(e);
    }
}
