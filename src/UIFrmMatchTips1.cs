/*
 * Tips of a match the player has signed up for and that has not begun (starts hidden). Scene:
 * children LabelTitle, LabelDesc (UILabel) and btnOK with a UIButtonMessage (target this window,
 * functionName "sm_Btn_click") that closes it.
 */
using UnityEngine;

public class UIFrmMatchTips1 : UIWindows
{
    public static UIFrmMatchTips1 self;
    UILabel labelTitle;
    UILabel labelDesc;

    public override void OnAwake()
    {
        base.OnAwake();
        self = this;
        labelTitle = transform.FindChild("LabelTitle").GetComponent<UILabel>();
        labelDesc = transform.FindChild("LabelDesc").GetComponent<UILabel>();
        SetVisible(false, false);
    }

    public void ShowTips(GameMatchInfo info)
    {
        SetVisible(true, false);
        labelTitle.text = info.matchName;
        int t_min = (info.btime - MessageLogic.Time_Server) / 60;
        labelDesc.text = string.Format(ConstString.Constring.strMatchTip2, info.applyNum) + "\n"
            + (t_min < 1 ? ConstString.Constring.strMatchTip3 : string.Format(ConstString.Constring.strMatchTip4, t_min));
    }

    public void sm_Btn_click(GameObject obj)
    {
        SetVisible(false, false);
    }
}
