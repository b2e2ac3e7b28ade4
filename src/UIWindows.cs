/*
 * Base of the lobby windows. Awake registers the window in ListWindows under windowName (the
 * GameObject's name when left empty), takes the UIPanel on the object and the parent transform,
 * then calls OnAwake. A window is shown or hidden as a whole: its object tree is (de)activated and
 * its panel enabled or disabled. A window must be active when the scene loads, or it never wakes
 * and is not registered; windows that start hidden hide themselves in OnAwake, or are hidden by
 * the scene after loading.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWindows : MonoBehaviour
{
    public static Dictionary<string, UIWindows> ListWindows = new Dictionary<string, UIWindows>();

    public string windowName;
    public UIPanel panel;
    public Transform parentTransform;

    public bool IsVisible
    {
        get { return gameObject.activeSelf; }
    }

    protected void Awake()
    {
        if (string.IsNullOrEmpty(windowName))
        {
            windowName = gameObject.name;
        }
        ListWindows[windowName] = this;
        if (panel == null)
        {
            panel = GetComponent<UIPanel>();
        }
        parentTransform = transform.parent;
        OnAwake();
    }

    public virtual void OnAwake()
    {
    }

    public virtual void SetVisible(bool Show, bool IsShowBack)
    {
        gameObject.SetActiveRecursively(Show);
        if (panel != null)
        {
            panel.enabled = Show;
        }
    }

    // 显示/隐藏窗口 (the background follows the window: IsShowBack = visible)
    public static void SetWindowsVisible(string key, bool visible)
    {
        UIWindows win;
        if (ListWindows.TryGetValue(key, out win))
        {
            win.SetVisible(visible, visible);
        }
    }
}
