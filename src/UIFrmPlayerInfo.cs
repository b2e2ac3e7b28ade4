/*
 * Player info window, registered as "PlayerInfo" (starts hidden). Scene: children LabelNick and
 * LabelCoin (UILabel), filled from Desk.Players[0] each time the window shows.
 */
using UnityEngine;

public class UIFrmPlayerInfo : UIWindows
{
    UILabel labelNick;
    UILabel labelCoin;

    public override void OnAwake()
    {
        base.OnAwake();
        labelNick = transform.FindChild("LabelNick").GetComponent<UILabel>();
        labelCoin = transform.FindChild("LabelCoin").GetComponent<UILabel>();
        SetVisible(false, false);
    }

    public override void SetVisible(bool Show, bool IsShowBack)
    {
        base.SetVisible(Show, IsShowBack);
        if (Show)
        {
            Player p = Desk.Players[0];
            labelNick.text = p.Nick;
            labelCoin.text = p.m_Coin0 + ConstString.CoinName[0];
        }
    }
}
