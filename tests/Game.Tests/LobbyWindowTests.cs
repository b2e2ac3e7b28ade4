// Lobby windows in small scenes of their own (L3/L12 message box, L13 match list, L14 settings).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LobbyWindowTests
{
    static GameObject Child(GameObject parent, string name)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent.transform;
        return g;
    }

    static GameObject Button(GameObject parent, string name)
    {
        GameObject g = Child(parent, name);
        g.AddComponent<BoxCollider>();
        return g;
    }

    static GameObject Label(GameObject parent, string name)
    {
        GameObject g = Child(parent, name);
        g.AddComponent<UILabel>();
        return g;
    }

    [Fact]
    public void L3_MessageBoxButtonsCallTheirCallbacks()
    {
        EngineHost.Reset();
        EngineHost.BeginScene();
        GameObject box = new GameObject("HallMsgBox");
        box.AddComponent<HallMsgBox>();
        Label(box, "LabelMsg");
        GameObject ok = Button(box, "btnOK");
        GameObject cancel = Button(box, "btnCancel");
        EngineHost.EndScene();
        Assert.False(box.activeInHierarchy);

        string called = "";
        HallMsgBox.ShowMsxBox("kick?", () => called += "yes", () => called += "no");
        Assert.Equal("kick?", box.transform.Find("LabelMsg").GetComponent<UILabel>().text);
        Assert.True(UICamera.Click(cancel));
        Assert.Equal("no", called);
        Assert.False(box.activeInHierarchy);

        HallMsgBox.ShowMsxBox("bye", () => called += "ok");
        Assert.False(UICamera.Click(cancel));
        Assert.True(UICamera.Click(ok));
        Assert.Equal("nook", called);
        Assert.False(box.activeInHierarchy);
    }

    [Fact]
    public void L13_MatchListKeepsOneWidgetPerMatchUntilItsTimeEnds()
    {
        EngineHost.Reset();
        GameObject prefab = EngineHost.Prefab("MatchWidget");
        prefab.AddComponent<BoxCollider>();
        Label(prefab, "Label");
        EngineHost.BeginScene();
        GameObject win = new GameObject("matchListRoot");
        win.AddComponent<UIFrmMatch>();
        Child(win, "Grid");
        Label(win, "LabelInfo");
        Button(win, "btnSign");
        Button(win, "btnCancel");
        EngineHost.EndScene();
        Assert.False(UIWindows.ListWindows["matchListRoot"].IsVisible);

        GameMatchInfo m = new GameMatchInfo { match_type = 2, bsIndex = 5, matchName = "M", showBegin = 0, showEnd = 100 };
        UIFrmMatch.AddMatinfo(prefab, m);
        UIFrmMatch.AddMatinfo(prefab, new GameMatchInfo { match_type = 2, bsIndex = 5, matchName = "M2", showBegin = 0, showEnd = 100 });
        Transform grid = win.transform.Find("Grid");
        Assert.Equal(1, grid.childCount);
        Assert.StartsWith("M2", grid.Find("match5/Label").GetComponent<UILabel>().text);

        UIFrmMatch.self.SetMatchVisible(m);
        Assert.True(UIFrmMatch.self.IsVisible);
        UIFrmMatch.CheckMatch(50);
        EngineHost.Step();
        Assert.Equal(1, grid.childCount);
        UIFrmMatch.CheckMatch(101);
        EngineHost.Step();
        Assert.Equal(0, grid.childCount);
    }

    [Fact]
    public void L14_SettingsSwitchMusicAndTileBackColour()
    {
        EngineHost.Reset();
        EngineHost.BeginScene();
        GameObject win = new GameObject("GameSet");
        win.AddComponent<UIFrmGameSet>();
        Button(win, "CheckSound").AddComponent<UICheckbox>().isChecked = true;
        Button(win, "CheckMusic").AddComponent<UICheckbox>().isChecked = true;
        Button(win, "btnColor0");
        Button(win, "btnColor1");
        Button(win, "btnClose");
        EngineHost.EndScene();

        // Handlers left subscribed by earlier tests' (destroyed) scenes would run first and may throw: set them aside.
        FieldInfo soundField = typeof(MessageLogic).GetField("event_SetSound", BindingFlags.Static | BindingFlags.NonPublic);
        FieldInfo colorField = typeof(MessageLogic).GetField("event_ChangeDeskColor", BindingFlags.Static | BindingFlags.NonPublic);
        object oldSound = soundField.GetValue(null);
        object oldColor = colorField.GetValue(null);
        List<string> got = new List<string>();
        soundField.SetValue(null, (Event_SetSound)((type, on, value) => got.Add("sound " + type + " " + on)));
        colorField.SetValue(null, (Event_ChangeDeskColor)((type, index) => got.Add("color " + type + " " + index)));
        try
        {
            UIWindows.SetWindowsVisible("GameSet", true);
            Assert.True(UICamera.Click(win.transform.Find("CheckMusic").gameObject));
            Assert.True(UICamera.Click(win.transform.Find("btnColor1").gameObject));
            Assert.True(UICamera.Click(win.transform.Find("btnClose").gameObject));
        }
        finally
        {
            soundField.SetValue(null, oldSound);
            colorField.SetValue(null, oldColor);
        }
        Assert.Equal(new[] { "sound 2 False", "color 0 1" }, got.ToArray());
        Assert.False(UIWindows.ListWindows["GameSet"].IsVisible);
    }
}
