// Small replacement for NGUI 2's UIButtonMessage: on its trigger it sends functionName to target (this object if
// unset), with the button's GameObject as the argument; this is how the scene's buttons reach the sm_*_click methods.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    void OnHover(bool isOver)
    {
        if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)) Send();
    }

    void OnClick()
    {
        if (trigger == Trigger.OnClick) Send();
    }

    void Send()
    {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        GameObject go = target != null ? target : gameObject;
        go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
