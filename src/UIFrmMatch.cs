/*
 * Match list window, registered as "matchListRoot" (starts hidden). Scene: child Grid (parent of
 * the match widgets), LabelInfo (UILabel, the chosen match), btnSign and btnCancel (buttons).
 * AddMatinfo instantiates the given widget prefab (UIHall.pre_MatchWidget: collider + child Label)
 * under Grid, named "match" + bsIndex, or refreshes the widget of the same match. Clicking a
 * widget chooses its match; btnSign signs up for the chosen match (2_21), btnCancel cancels (2_22).
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFrmMatch : UIWindows
{
    /// <summary>
    /// Widget i is placed at y = -60 * i, so the third widget sits at -120.
    /// </summary>
    const float itemHeight = 60f;
    /// <summary>
    /// Set in OnAwake, and every static method uses it, so the window must have woken before they
    /// are called.
    /// </summary>
    public static UIFrmMatch self;

    Transform grid;
    UILabel labelInfo;
    GameMatchInfo currMatch;
    /// <summary>
    /// items and matchs are parallel lists: the same index holds a widget and its match. AddMatinfo
    /// appends to both, and Remove deletes from both.
    /// </summary>
    List<GameObject> items = new List<GameObject>();
    List<GameMatchInfo> matchs = new List<GameMatchInfo>();

    public override void OnAwake()
    {
        base.OnAwake();
        self = this;
        grid = transform.FindChild("Grid");
        labelInfo = transform.FindChild("LabelInfo").GetComponent<UILabel>();
        UIEventListener.Get(transform.FindChild("btnSign").gameObject).onClick = btnSign_OnClick;
        UIEventListener.Get(transform.FindChild("btnCancel").gameObject).onClick = btnCancel_OnClick;
        SetVisible(false, false);
    }

    /// <summary>
    /// A match is identified by match_type together with bsIndex. An unknown match gets a new
    /// widget at the end of the list. A known one keeps its widget and has its info replaced.
    /// Either way the label is rewritten and the list is laid out again.
    /// </summary>
    public static void AddMatinfo(GameObject prefab, GameMatchInfo info)
    {
        int i = self.matchs.FindIndex(m => m.match_type == info.match_type && m.bsIndex == info.bsIndex);
        if (i < 0)
        {
            GameObject item = (GameObject)Instantiate(prefab);
            // The name carries only bsIndex, so two match types with the same index get widgets
            // with the same name.
            item.name = "match" + info.bsIndex;
            item.transform.parent = self.grid;
            UIEventListener.Get(item).onClick = self.item_OnClick;
            self.items.Add(item);
            self.matchs.Add(info);
            i = self.matchs.Count - 1;
        }
        self.matchs[i] = info;
        self.items[i].transform.FindChild("Label").GetComponent<UILabel>().text =
            info.matchName + "  " + string.Format(ConstString.Constring.strMatchTip2, info.applyNum);
        // The keys are compared rather than the reference, because info is a new object for a
        // match that may already be chosen.
        if (self.currMatch != null && self.currMatch.bsIndex == info.bsIndex && self.currMatch.match_type == info.match_type)
        {
            self.ShowInfo(info);
        }
        self.Layout();
    }

    // 去掉已过显示时间的比赛
    public static void CheckMatch(int time)
    {
        // Walking backwards keeps the RemoveAt calls in Remove from shifting entries that have not
        // been checked yet.
        for (int i = self.matchs.Count - 1; i >= 0; i--)
        {
            if (!self.matchs[i].IsShowMatch(time))
            {
                self.Remove(i);
            }
        }
        self.Layout();
    }

    /// <summary>
    /// Removes every widget, and clears the chosen match if it was in the list. No layout is needed
    /// because nothing is left.
    /// </summary>
    public static void Clear()
    {
        for (int i = self.matchs.Count - 1; i >= 0; i--)
        {
            self.Remove(i);
        }
    }

    public void SetMatchVisible(GameMatchInfo info)
    {
        SetVisible(true, false);
        ShowInfo(info);
    }

    void Remove(int i)
    {
        // This is a reference comparison, and it clears the info label when the chosen match goes.
        if (currMatch == matchs[i])
        {
            ShowInfo(null);
        }
        Destroy(items[i]);
        items.RemoveAt(i);
        matchs.RemoveAt(i);
    }

    void Layout()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].transform.localPosition = new Vector3(0, -itemHeight * i, 0);
        }
    }

    void ShowInfo(GameMatchInfo info)
    {
        currMatch = info;
        labelInfo.text = info == null ? string.Empty : info.matchName + "\n" + info.GetAllPrizeDesc() + "\n"
            + string.Format(ConstString.Constring.strMatchTip2, info.applyNum);
    }

    void item_OnClick(GameObject obj)
    {
        // The widget's index finds its match in the parallel list.
        int i = items.IndexOf(obj);
        if (i >= 0)
        {
            ShowInfo(matchs[i]);
        }
    }

    void btnSign_OnClick(GameObject obj)
    {
        if (currMatch != null)
        {
            // Sends the chosen match's type and index, with 0 as the third argument.
            MessageLogic.SendMsg_2_21(currMatch.match_type, currMatch.bsIndex, 0);
        }
    }

    void btnCancel_OnClick(GameObject obj)
    {
        if (currMatch != null)
        {
            MessageLogic.SendMsg_2_22(currMatch.match_type, currMatch.bsIndex);
        }
    }
}
