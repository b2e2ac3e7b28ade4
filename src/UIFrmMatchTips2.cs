/*
 * Tips of a running match: score, ranking, time left (starts hidden). Scene: children
 * LabelTitle, LabelDesc (UILabel) and btnOK with a UIButtonMessage (target this window,
 * functionName "sm_Btn_click") that closes it.
 */
using UnityEngine;

public class UIFrmMatchTips2 : UIWindows
{
    public static UIFrmMatchTips2 self;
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
        int t_min = (info.etime - MessageLogic.Time_Server) / 60;
        labelDesc.text = string.Format(ConstString.Constring.strMatchTip6, info.myJiFen) + "\n"
            + string.Format(ConstString.Constring.strMatchTip7, info.myRanking, info.MatchAllNum) + "\n"
            + (t_min < 1 ? ConstString.Constring.strMatchTip8 : string.Format(ConstString.Constring.strMatchTip9, t_min));
    }

    public void sm_Btn_click(GameObject obj)
    {
        SetVisible(false, false);
    }
}
