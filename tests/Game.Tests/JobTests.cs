// Jobs (shared/JOBS.md) run through the example's scene.
using UnityEngine;
using Xunit;

// The engine (and the game's statics) is one world per process: test classes must not run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    [Fact]
    public void L1_StartShowsLoginWithGameName()
    {
        EngineHost.Reset();
        SceneBuilder.Build();
        EngineHost.Run(0.2f);
        Assert.True(UIWindows.ListWindows["Login"].IsVisible);
        Assert.True(Program.Find("UIRoot/Center/Login/btnLogin").activeInHierarchy);
        UILabel name = Program.Find("UIRoot/Center/Login/LabelGameName").GetComponent<UILabel>();
        Assert.False(string.IsNullOrEmpty(GameConfig.GameName));
        Assert.Equal(GameConfig.GameName, name.text);
    }
}
