// Small replacement for NGUI 2's UISprite: a sprite of an atlas, shown by name in the host's screen printout.
using UnityEngine;

public class UISprite : UIWidget
{
    public string spriteName;

    public override string HostDescribe()
    {
        if (string.IsNullOrEmpty(spriteName) || !isVisible) return null;
        return "sprite: " + spriteName;
    }
}
