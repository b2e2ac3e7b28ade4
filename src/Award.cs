/*
 * Award list. askAwardXml (started by UIHall after login) fetches the list from the portal
 * (GameConfig.URL_AwardList, <awards><award id name coin desc/>...</awards>) and shows it in the
 * "Award" window (starts hidden). Scene: the window object carries Award, with a child LabelList
 * (UILabel, one line per award) and btnClose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("awards")]
public class GameAwardList
{
    [XmlElement("award")]
    public List<GameAwards> awards = new List<GameAwards>();
}

public class GameAwards
{
    [XmlAttribute] public int id;
    [XmlAttribute] public string name;
    [XmlAttribute] public long coin;
    [XmlAttribute] public string desc;
}

public class Award : UIWindows
{
    public static MonoBehaviour mon;
    public static List<GameAwards> Awards = new List<GameAwards>();
    static Award Self;
    UILabel labelList;

    public override void OnAwake()
    {
        base.OnAwake();
        Self = this;
        labelList = transform.FindChild("LabelList").GetComponent<UILabel>();
        UIEventListener.Get(transform.FindChild("btnClose").gameObject).onClick = btnClose_OnClick;
        SetVisible(false, false);
    }

    public static IEnumerator askAwardXml()
    {
        WWW www = new WWW(GameConfig.URL_AwardList);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("askAwardXml: " + www.error);
            yield break;
        }
        Awards = XMlDesSer.XmlDeserialize<GameAwardList>(www.text).awards;
        string text = string.Empty;
        foreach (GameAwards a in Awards)
        {
            text += a.name + "  " + a.coin + ConstString.CoinName[0] + "  " + a.desc + "\n";
        }
        Self.labelList.text = text.TrimEnd('\n');
    }

    void btnClose_OnClick(GameObject obj)
    {
        SetVisible(false, false);
    }
}
