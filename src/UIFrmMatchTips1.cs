// Tips of a match the player has signed up for and that has not begun. Labels and the OK button: UIFrmMatchTips.
public class UIFrmMatchTips1 : UIFrmMatchTips
{
    public static UIFrmMatchTips1 self;

    public override void OnAwake()
    {
        base.OnAwake();
        self = this;
    }

    public void ShowTips(GameMatchInfo info)
    {
        SetVisible(true, false);
        labelTitle.text = info.matchName;
        int t_min = (info.btime - MessageLogic.Time_Server) / 60;
        labelDesc.text = string.Format(ConstString.Constring.strMatchTip2, info.applyNum) + "\n"
            + (t_min < 1 ? ConstString.Constring.strMatchTip3 : string.Format(ConstString.Constring.strMatchTip4, t_min));
    }
}
