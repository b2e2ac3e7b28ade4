/*
 * Base of the two match tips windows (starts hidden). Scene: children LabelTitle, LabelDesc
 * (UILabel) and btnOK with a UIButtonMessage (target this window, functionName "sm_Btn_click")
 * that closes it.
 */
using UnityEngine;

public class UIFrmMatchTips : UIWindows
{
    protected UILabel labelTitle;
    protected UILabel labelDesc;

    public override void OnAwake()
    {
        base.OnAwake();
        labelTitle = transform.FindChild("LabelTitle").GetComponent<UILabel>();
        labelDesc = transform.FindChild("LabelDesc").GetComponent<UILabel>();
        SetVisible(false, false);
    }

    public void sm_Btn_click(GameObject obj)
    {
        SetVisible(false, false);
    }
}
