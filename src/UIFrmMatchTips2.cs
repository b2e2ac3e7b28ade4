// Tips of a running match: score, ranking, time left. Labels and the OK button: UIFrmMatchTips.
public class UIFrmMatchTips2 : UIFrmMatchTips
{
    public static UIFrmMatchTips2 self;

    public override void OnAwake()
    {
        base.OnAwake();
        self = this;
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
}
