/*
 * Lobby message box. Scene object (active at load, hides itself in Awake) with the children
 * LabelMsg (UILabel), btnOK and btnCancel (buttons with colliders). ShowMsxBox(msg, ok) shows
 * only btnOK; ShowMsxBox(msg, ok, cancel) shows both, and a null callback just closes the box.
 * A click hides the box first and then calls the button's callback.
 */
using UnityEngine;

public class HallMsgBox : MonoBehaviour
{
    static HallMsgBox Self;

    UILabel labelMsg;
    GameObject btnOK;
    GameObject btnCancel;
    ExeFunction funOK;
    ExeFunction funCancel;

    void Awake()
    {
        Self = this;
        labelMsg = transform.FindChild("LabelMsg").GetComponent<UILabel>();
        btnOK = transform.FindChild("btnOK").gameObject;
        btnCancel = transform.FindChild("btnCancel").gameObject;
        UIEventListener.Get(btnOK).onClick = btnOK_OnClick;
        UIEventListener.Get(btnCancel).onClick = btnCancel_OnClick;
        gameObject.SetActiveRecursively(false);
    }

    public static void ShowMsxBox(string msg, ExeFunction ok)
    {
        Self.Show(msg, ok, null, false);
    }

    public static void ShowMsxBox(string msg, ExeFunction ok, ExeFunction cancel)
    {
        Self.Show(msg, ok, cancel, true);
    }

    void Show(string msg, ExeFunction ok, ExeFunction cancel, bool twoButtons)
    {
        funOK = ok;
        funCancel = cancel;
        gameObject.SetActiveRecursively(true);
        btnCancel.SetActiveRecursively(twoButtons);
        labelMsg.text = msg;
    }

    void btnOK_OnClick(GameObject obj)
    {
        Close(funOK);
    }

    void btnCancel_OnClick(GameObject obj)
    {
        Close(funCancel);
    }

    void Close(ExeFunction fun)
    {
        funOK = null;
        funCancel = null;
        gameObject.SetActiveRecursively(false);
        if (fun != null)
        {
            fun();
        }
    }
}
