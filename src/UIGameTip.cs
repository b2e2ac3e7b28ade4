/*
 * Tooltip that sizes its background sprite to the label text plus padding and shows it, optionally
 * hiding again after a delay. Awake disables the panel, so the tip starts hidden. Each ShowTip
 * cancels any pending hide, so a newer tip gets its own full duration.
 */
using UnityEngine;

public class UIGameTip : MonoBehaviour
{

    public UISprite background;
    public float spaceWidth = 12;
    public float spaceHeight = 12;

    public UILabel labelTip;

    UIPanel panel;
    bool IsInit = false;
    // Use this for initialization
    void Awake()
    {
        Init();
        if (panel != null)
        {
            panel.enabled = false;
        }
    }

    void Init()
    {
        if (!IsInit)
        {
            panel = GetComponent<UIPanel>();
            IsInit = false;
        }
    }

    public void ShowTip(string tip)
    {
        ShowTip(tip, 0);
    }

    public void ShowTip(string tip,float showTime)
    {
        Init();
        if (IsInvoking("DelayHidden"))
        {
            CancelInvoke("DelayHidden");
        }
        labelTip.text = tip;
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, labelTip.transform);
        // The background scale becomes the label's relative bounds plus padding, keeping its z
        // scale; e.g. 100x20 text with the default 12 gives 112x32.
        background.transform.localScale = new Vector3(bounds.size.x + spaceWidth, bounds.size.y + spaceHeight, background.transform.localScale.z);

        labelTip.enabled = true;
        if (background != null)
        {
            background.enabled = true;
        }
        if (panel != null)
        {
            panel.enabled = true;
        }

        // A showTime of 0 or less, as the one-argument overload passes, schedules no hide, so the
        // tip stays up.
        if (showTime > 0)
        {
            Invoke("DelayHidden", showTime);
        }
    }

    void DelayHidden()
    {
        Init();
        // Hiding disables only the panel; the label and background stay enabled for the next show.
        panel.enabled = false;
    }
}
