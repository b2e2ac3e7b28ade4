// Lobby windows in small scenes of their own (L13 match list: one widget per match, removed when its time ends).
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
    public void L13_MatchListKeepsOneWidgetPerMatchUntilItsTimeEnds()
    {
        EngineHost.Reset();
        // The widget template is built before BeginScene, so it is not part of the scene. It has a
        // collider and a Label child, the same Label the grid's match5 widget is expected to have.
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
        // After EndScene the window is registered under its object name and starts hidden.
        Assert.False(UIWindows.ListWindows["matchListRoot"].IsVisible);

        GameMatchInfo m = new GameMatchInfo { match_type = 2, bsIndex = 5, matchName = "M", showBegin = 0, showEnd = 100 };
        UIFrmMatch.AddMatinfo(prefab, m);
        // A second match with the same bsIndex 5 adds no widget. The grid keeps one child, match5,
        // and its label now starts with the newer name M2.
        UIFrmMatch.AddMatinfo(prefab, new GameMatchInfo { match_type = 2, bsIndex = 5, matchName = "M2", showBegin = 0, showEnd = 100 });
        Transform grid = win.transform.Find("Grid");
        Assert.Equal(1, grid.childCount);
        Assert.StartsWith("M2", grid.Find("match5/Label").GetComponent<UILabel>().text);

        UIFrmMatch.self.SetMatchVisible(m);
        Assert.True(UIFrmMatch.self.IsVisible);
        // CheckMatch(50) falls within showEnd 100 and keeps the widget; 101 is past it and removes
        // it. The count is read only after the Step that follows each check.
        UIFrmMatch.CheckMatch(50);
        EngineHost.Step();
        Assert.Equal(1, grid.childCount);
        UIFrmMatch.CheckMatch(101);
        EngineHost.Step();
        Assert.Equal(0, grid.childCount);
    }
}
