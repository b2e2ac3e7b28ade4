// Small replacement for NGUI 2's UICamera. NGUI raycasts the mouse/touch into the UI and sends OnHover, OnPress,
// OnClick and typed input to the object under it; here the host names the object instead (static Hover, Press,
// Click, Type). Events reach only active objects whose collider, if they have one, is enabled; each call returns
// whether it was delivered.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static GameObject selectedObject;

    public static bool CanReceive(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        Collider c = go.GetComponent<Collider>();
        return c == null || c.enabled;
    }

    public static bool Hover(GameObject go, bool isOver)
    {
        if (!CanReceive(go)) return false;
        go.SendMessage("OnHover", isOver, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    // A press selects the object, as in NGUI.
    public static bool Press(GameObject go, bool isPressed)
    {
        if (!CanReceive(go)) return false;
        if (isPressed) selectedObject = go;
        go.SendMessage("OnPress", isPressed, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    // What a mouse click gives: press, release, click.
    public static bool Click(GameObject go)
    {
        if (!CanReceive(go)) return false;
        selectedObject = go;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        return true;
    }

    // Selects the object and delivers the typed text (UIInput takes it as its new text).
    public static bool Type(GameObject go, string text)
    {
        if (!CanReceive(go)) return false;
        selectedObject = go;
        go.SendMessage("OnInput", text, SendMessageOptions.DontRequireReceiver);
        return true;
    }
}
