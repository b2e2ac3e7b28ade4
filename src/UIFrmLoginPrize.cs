/*
 * Shows a login prize popup. MessageLogic first raises event_Decode_1_10 with type, day, coin type
 * and value, which are cached; the later event_DecodeMsg_2_10 then, for type 1 with a positive
 * value, fills both labels from their original texts and plays the show tween. Closing plays the
 * hide tween, whose finish deactivates the object and pops a floating label with the prize text.
 * Static fields let Show run without an instance and point at the last instance awakened.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIFrmLoginPrize : UIWindows
{
    public Transform panentTranf;
    private static UILabel LabelDesc1;
    private GameObject btnQuery;
    private string Prize = string.Empty;
    private static string Desc;
    private static string Desc1;
    private static UIPanel panel2;
    private static GameObject static_gameobject;
    public static bool IsShow;
    private static TweenTransform[] tw;

    public UIFrmLoginPrize()
    {
    }
    private static UILabel LabelDesc = null;
    public override void OnAwake()
    {
        base.OnAwake();
        MessageLogic.event_Decode_1_10 += new Event_Decode_1_10(MessageLogic_event_Decode_1_10);
        MessageLogic.event_DecodeMsg_2_10 += new Event_DecodeMsg_2_10(MessageLogic_event_DecodeMsg_2_10);


        LabelDesc = transform.FindChild("LabelDesc").GetComponent<UILabel>();
        LabelDesc1 = transform.FindChild("LabelDesc1").GetComponent<UILabel>();
        btnQuery = transform.FindChild("btnQuery").gameObject;

        tw = GetComponents<TweenTransform>();
        // Component order matters: the first TweenTransform is treated as the show tween and the
        // second as the hide tween, each naming its finish handler.
        tw[0].callWhenFinished = "OnShowOver";
        tw[1].callWhenFinished = "OnHiddenOver";

        panel2 = GetComponent<UIPanel>();

        // Original label texts are kept as templates so each showing replaces '*' and '&' afresh.
        Desc = LabelDesc.text;
        Desc1 = LabelDesc1.text;

        UIEventListener.Get(btnQuery).onClick = btnQuery_OnClick;
        static_gameobject = this.gameObject;
        static_gameobject.SetActiveRecursively(false);
        IsShow = false;
    }

    int m_type = 0;
    int m_day = 0;
    int m_cointype = 0;
    int m_val = 0;
    void MessageLogic_event_DecodeMsg_2_10(List<RoomType> room)
    {
        if (m_type == 1 && m_val > 0)
        {
            string desc = Desc.Replace("*", m_day.ToString()).Replace("&", m_val + ConstString.CoinName[m_cointype]);
            LabelDesc.text = desc;

            // The figure in the second label grows by 5 per day and caps at 30: day 2 gives
            // (2+1)*5 = 15, day 6 or later gives 30.
            int maxval = 0;
            if (m_day < 6)
            {
                maxval = (m_day + 1) * 5;
            }
            else
            {
                maxval = 30;
            }
            desc = Desc1.Replace("*", maxval.ToString() + ConstString.CoinName[m_cointype]);
            LabelDesc1.text = desc;

            Prize = "+" + m_val + ConstString.CoinName[m_cointype];
            Show(true);
        }
        // Cached values are cleared after every list message, so one decoded prize shows at most
        // once.
        m_type = 0;
        m_val = 0;
    }

    void MessageLogic_event_Decode_1_10(byte type, int day, byte cointype, int val)
    {

        m_type = type;
        m_day = day;
        m_cointype = cointype;
        m_val = val;
    }

    void btnQuery_OnClick(GameObject obj)
    {
        Show(false);
    }

    public static void Show(bool boo)
    {
        IsShow = boo;
        if (boo)
        {
            if (panel2 != null)
                panel2.enabled = true;

            static_gameobject.SetActiveRecursively(true);
            tw[0].Reset();
            tw[0].Play(true);
        }
        else
        {
            tw[1].Reset();
            tw[1].Play(true);
        }
    }

    void OnShowOver()
    {
        // Turning the panel off and on again after the show tween re-runs its disable and enable.
        if (panel2 != null)
        {
            panel2.enabled = false;
            panel2.enabled = true;
        }
    }

    void OnHiddenOver()
    {
        if (panel2 != null)
        {
            panel2.enabled = false;
        }
        static_gameobject.SetActiveRecursively(false);

        UIShowLable.CreateLable(Prize, Color.white, Color.white);
    }
}
