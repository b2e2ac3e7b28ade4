// Small replacement for NGUI 2's UIFilledSprite: a sprite drawn filled to fillAmount (0..1).
using UnityEngine;

public class UIFilledSprite : UISprite
{
    public float fillAmount = 1f;

    public override string HostDescribe()
    {
        string s = base.HostDescribe();
        return s == null ? null : s + " " + Mathf.RoundToInt(fillAmount * 100f) + "%";
    }
}
