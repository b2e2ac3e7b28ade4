// Lobby jobs (shared/JOBS.md L1-L15) run as a player runs them: typed lines into the example, the server stand-in behind it.
// L9's auto-hide, L10 and L14 look at what `show` does not print (positions, scales, meshes, audio state): they load the
// example's scene in this process instead. L1's test is in JobTests.cs.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LobbyJobTests
{
    /// <summary>
    /// Path prefixes of windows and bars, each ending in a slash so that a control name can be
    /// appended directly.
    /// </summary>
    const string Login = "UIRoot/Center/Login/";
    const string Top = "UIRoot/TopRightAnchor/Top/";
    const string Box = "UIRoot/HallMsgBox/btnOK";
    const string Strip = "UIRoot/TopLeftAnchor/TopLeft/frmTips";

    /// <summary>
    /// Builds three command lines joined by newlines: type the account, type the password, click
    /// login. LogIn("") still emits the account line, with nothing after the field path, and the
    /// tips test uses this for the empty-account case.
    /// </summary>
    static string LogIn(string id, string pwd = "secret1")
    {
        return "type " + Login + "InputUName " + id + "\ntype " + Login + "InputPwd " + pwd + "\nclick " + Login + "btnLogin";
    }

    /// <summary>Logs in once the first start's guest account has filled the fields (it would overwrite typed ones).</summary>
    static string Enter(Play p, string id)
    {
        // Nothing is typed here; the call only waits until the guest account shows in the login
        // fields.
        p.Do("", "input: [guest");
        return p.Do(LogIn(id), "新手场");
    }

    /// <summary>Types the lines and returns what a `show` after them prints.</summary>
    static string ShowAfter(Play p, string lines)
    {
        // The trailing wait 0 marks where the show output ends. The call returns once the echo of
        // wait 0 appears, and the show text is everything between the last "> show" before that
        // echo and the echo itself.
        string s = p.Do(lines + "\nshow\nwait 0", "> wait 0");
        int end = s.LastIndexOf("> wait 0");
        int begin = s.LastIndexOf("> show", end);
        return s.Substring(begin, end - begin);
    }

    /// <summary>The last `show` of what Do returned.</summary>
    static string Last(string seen)
    {
        // If there is no "> show", LastIndexOf returns -1 and Substring throws
        // ArgumentOutOfRangeException.
        return seen.Substring(seen.LastIndexOf("> show"));
    }

    [Fact]
    public void L2_LogInShowsRoomsAndEnablesTopBar()
    {
        using (Play p = new Play())
        {
            // Before login the settings button must refuse the click. After login the same click
            // opens the settings with the music checkbox.
            p.Do("click " + Top + "btnSet", "btnSet takes no input now", "input: [guest");
            string s = p.Do(LogIn("alice1"), "新手场", "高手场", "比赛场");
            // Only the last show is checked, because earlier output in s still contains the login
            // window.
            Assert.DoesNotContain("btnLogin", Last(s));
            p.Do("click " + Top + "btnSet", "CheckMusic  [x]");
        }
    }

    [Fact]
    public void L2_TipsAnswerMistakes()
    {
        using (Play p = new Play())
        {
            p.Do("", "input: [guest");      // the first start's guest account, registered at the portal
            // Only the password is typed, so the login uses the guest id already in the field
            // together with a wrong password.
            p.Do("type " + Login + "InputPwd wrong99\nclick " + Login + "btnLogin", "账号或密码错误!");
            p.Do(LogIn(""), "请输入账号!");
            p.Do(LogIn("alice1", ""), "请输入密码!");
            // Two letters fail the account format and two digits fail the password format, while
            // alice1 and secret1 pass in the other tests.
            p.Do(LogIn("ab"), "账号格式不正确!");
            p.Do(LogIn("alice1", "12"), "密码格式不正确!");
            p.Server.Stop();
            p.Do(LogIn("alice1"), "无法连接服务器,请检查网络后重试!");
        }
    }

    [Fact]
    public void L3_SecondLoginKicksTheFirst()
    {
        using (Play first = new Play())
        {
            Enter(first, "carol1");
            // The second client gets the first client's server, so both clients log in to the same
            // account there.
            using (Play second = new Play(first.Server))
            {
                second.Do("", "input: [guest");
                second.Do(LogIn("carol1"), "是否中断其它登录,强制登录?");
                second.Do("click " + Box, "新手场");
                // The first client types nothing and only waits for its forced-offline notice.
                // Dismissing the notice must end that process.
                first.Do("", "您已被迫下线!");
                first.Do("click " + Box);
                Assert.True(first.Ended(5000));
            }
        }
    }

    [Fact]
    public void L4_TryPlayLogsInWithTheGuestAccount()
    {
        using (Play p = new Play())
        {
            p.Do("", "input: [guest");
            p.Do("click " + Login + "btnTryPlay", "新手场");
            p.Do("click UIRoot/Center/roomList/Grid/room1", "lbNick  label: 游客");
        }
        // the portal unreachable: no guest account to log in with, and the tip says so
        GameServer.ServerHost s = new GameServer.ServerHost { Log = TextWriter.Null };
        s.Start(0, 0, 7, null);
        // Binding to port 0 takes a free loopback port. Stopping the listener right away leaves
        // nothing listening there, so the client's requests to HttpPort are refused.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        s.HttpPort = ((IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        // Removing the saved preferences means the next client starts without the guest account
        // that the block above stored.
        File.Delete(Path.Combine(AppContext.BaseDirectory, "playerprefs.json"));
        try
        {
            using (Play p = new Play(s))
            {
                p.Do("wait 1\nclick " + Login + "btnTryPlay", "LabelTip  label: 无法连接服务器,请检查网络后重试!");
            }
        }
        finally
        {
            // The host is stopped in finally, so a failed assertion does not leave it running for
            // later tests.
            s.Stop();
        }
    }

    [Fact]
    public void L5_RegisterFillsTheLoginFields()
    {
        const string Reg = "UIRoot/Center/Regeist/";
        using (Play p = new Play())
        {
            p.Do("click " + Login + "btnRegiest", "InputNick  input: []");
            // pass123 has seven characters, so the login field must show seven asterisks, followed
            // by the show-password checkbox.
            string s = p.Do("type " + Reg + "InputUName bobby2\ntype " + Reg + "InputPwd pass123\ntype " + Reg + "InputNick Bob\nclick "
                + Reg + "btnOK", "input: [bobby2]", "input: [*******]\n      CheckShowPwd");
            Assert.DoesNotContain("Regeist", Last(s));
        }
    }

    [Fact]
    public void L6_ForgotPasswordOpensThePageAndCloseExits()
    {
        using (Play p = new Play())
        {
            // The forgot-password link must print an OpenURL line with the configured page. The
            // close button then ends the process.
            p.Do("click " + Login + "LabelForget", "OpenURL: " + GameConfig.URL_FindPassword);
            p.Do("click " + Login + "btn_close");
            Assert.True(p.Ended(5000));
        }
    }

    [Fact]
    public void L7_LoginPrizeShowsAndItsButtonGivesTheCoins()
    {
        using (Play p = new Play())
        {
            Enter(p, "dora11");
            p.Do("", "连续登录第1天, 获得500金币");
            // The prize button must show the 500 coins gained and remove the consecutive-login
            // text from the final show.
            string s = p.Do("click UIRoot/Center/LoginPrize/btnQuery", "ShowLable  label: +500金币");
            Assert.DoesNotContain("连续登录", Last(s));
        }
    }

    [Fact]
    public void L8_TopBarTogglesWindowsFullScreenAndService()
    {
        using (Play p = new Play(true, null, "--web"))
        {
            Enter(p, "eric11");
            p.Do("click " + Top + "btnReward", "LabelList");
            // Each top-bar button toggles its window. The second btnReward click closes the list
            // before btnSet opens the settings.
            string s = p.Do("click " + Top + "btnReward\nclick " + Top + "btnSet", "CheckMusic");
            Assert.DoesNotContain("LabelList", Last(s));
            s = p.Do("click " + Top + "btnSet\nclick " + Top + "btnInput", "InputMoney");
            Assert.DoesNotContain("CheckMusic", Last(s));
            // The window-mode label alternates between 窗口 and 全屏 with each click. Each click is
            // followed by a 1.2 second wait before the label is looked for.
            s = p.Do("click " + Top + "btnInput\nclick " + Top + "btnWindows\nwait 1.2", "btnWindows\n        Label  label: 窗口");
            Assert.DoesNotContain("InputMoney", Last(s));
            p.Do("click " + Top + "btnWindows\nwait 1.2", "btnWindows\n        Label  label: 全屏");
            p.Do("click " + Top + "btnService", "ExternalCall: GoService(");
        }
    }

    [Fact]
    public void L9_PadButtonsToggleWindowsAndShowPasswordIsRemembered()
    {
        const string Pad = "UIRoot/BottomLeftAnchor/MainFuncPad/";
        // There are eight buttons but only seven windows. btnRoom has no window of its own; it
        // toggles the room list, which is checked through 新手场.
        string[] buttons = { "btnRoom", "btnMatch", "btnPlayer", "btnSafeBox", "btnRule", "btnInput", "btnReward", "btnSet" };
        string[] windows = { "matchListRoot", "LabelNick  label: fay111", " SafeBox", "GameRule", "InputMoney", "LabelList", "CheckMusic" };
        // Turns the names into one click line each: click .../PanelBtns/btnRoom, then click
        // .../PanelBtns/btnMatch, and so on up to btnSet.
        string clicks = "click " + Pad + "PanelBtns/" + string.Join("\nclick " + Pad + "PanelBtns/", buttons);
        using (Play p = new Play(true, null, "--pad"))
        {
            // The show-password box is clicked before login and must read unchecked afterwards.
            // The pad's 功能 label appears only after login.
            string s = p.Do("click " + Login + "CheckShowPwd", "CheckShowPwd  [ ]", "input: [guest");
            Assert.DoesNotContain("label: 功能", s);
            p.Do(LogIn("fay111"), "新手场", "label: 功能");
            // btnFunc opens the pad and every button is clicked once, so all seven windows must
            // appear while the room list is hidden.
            s = p.Do("click " + Pad + "btnFunc\n" + clicks, windows);
            Assert.DoesNotContain("新手场", Last(s));
            // A second round of clicks closes every window and brings the room list back. The exit
            // button then asks for confirmation, and OK ends the process.
            s = p.Do(clicks + "\nclick " + Pad + "PanelBtns/btnExitApp", "新手场", "确定要退出游戏吗?");
            foreach (string w in windows) Assert.DoesNotContain(w, Last(s));
            p.Do("click " + Box);
            Assert.True(p.Ended(5000));
        }
        // A new start must still show the box unchecked, so the choice made above has been stored.
        using (Play p = new Play(false, null, "--pad"))
        {
            p.Do("", "CheckShowPwd  [ ]");
        }
    }

    [Fact]
    public void L11_ChoosingARoomSeatsThePlayer()
    {
        using (Play p = new Play())
        {
            Enter(p, "gus111");
            string s = p.Do("click UIRoot/Center/roomList/Grid/room1", "开始游戏", "正在为您排队配桌", "lbNick  label: gus111",
                "lbNick  label: 电脑1", "lbNick  label: 电脑2");
            Assert.DoesNotContain("新手场", Last(s));
        }
    }

    [Fact]
    public void L12_SubsidyNoticesThenDisconnectionExits()
    {
        using (Play p = new Play())
        {
            Enter(p, "hal111");
            // Pairs of a server command and the text it must bring up. subsidy 0 500 gives the
            // 500-coin notice, the next two commands are refusals, and drop disconnects.
            string[] notices = { "subsidy 0 500", "系统赠送您500金币低保!", "subsidy 2 0", "您的金币还没有达到领取低保的条件!",
                "subsidy 3 0", "您今天的低保已经领完了!", "drop", "与服务器的连接已断开,请重新登录!" };
            // Steps by two. Each notice is dismissed with OK before the next command, and the OK
            // after drop ends the process.
            for (int i = 0; i < notices.Length; i += 2)
            {
                p.Server.Command(notices[i]);
                p.Do("", notices[i + 1]);
                p.Do("click " + Box);
            }
            Assert.True(p.Ended(5000));
        }
    }

    [Fact]
    public void L12_AndroidRestartsAfterDisconnection()
    {
        using (Play p = new Play(true, null, "--android"))
        {
            Enter(p, "ida111");
            p.Server.Command("drop");
            // With the Android option the disconnection asks to reconnect instead. After OK and
            // one second, entering a room works again.
            p.Do("", "与服务器的连接已断开,是否重新连接?");
            p.Do("click " + Box + "\nwait 1\nclick UIRoot/Center/roomList/Grid/room1", "开始游戏");
        }
    }

    [Fact]
    public void L13_MatchStripFollowsTheThreeMatchStates()
    {
        using (Play p = new Play())
        {
            Enter(p, "jon111");
            p.Server.Command("match");
            p.Do("click UIRoot/Center/roomList/Grid/room3", "frmTips\n        Label  label: 午间争霸赛");
            // not signed up: holding shows nothing, a click opens the match list with the announced match
            string s = p.Do("press " + Strip + "\nrelease " + Strip + "\nclick " + Strip, "match3", "已报名人数:0");
            // The whole output is checked here, not only the last show, so no tips window may have
            // appeared at any point during the press, release and click.
            Assert.DoesNotContain("matchTips", s);
            p.Do("click UIRoot/Center/matchListRoot/Grid/match3\nclick UIRoot/Center/matchListRoot/btnSign", "matchTips1", "距比赛开始还有");
            // signed up, not begun: holding shows the signup tips until release; the strip rotates every 5 s
            Assert.DoesNotContain("matchTips1", ShowAfter(p, "click UIRoot/matchTips1/btnOK"));
            p.Do("press " + Strip, "LabelDesc  label: 已报名人数:1");
            // Release must close the signup tips and put the strip's hold hint back.
            s = p.Do("release " + Strip, "frmTips\n        Label  label: 按住查看比赛详情");
            Assert.DoesNotContain("matchTips1", Last(s));
            p.Do("click UIRoot/Center/matchListRoot/btnCancel", "取消报名成功!");
            p.Do("click " + Box + "\nclick UIRoot/Center/matchListRoot/btnSign", "LabelDesc  label: 已报名人数:1");
            // begun: holding shows the standing
            p.Server.Command("match 0");
            // After match 0 and half a second, holding the strip shows the rank 0/30 in
            // matchTips2, and release must close it.
            p.Do("wait 0.5\npress " + Strip, "matchTips2", "当前排名:0/30");
            Assert.DoesNotContain("matchTips2", ShowAfter(p, "release " + Strip));
        }
    }

    [Fact]
    public void L15_AwardListIsShown()
    {
        using (Play p = new Play())
        {
            Enter(p, "kim111");
            p.Do("click " + Top + "btnReward", "每日登录  500金币", "对局奖励  200金币", "首次充值  5000金币");
        }
    }

    // ---------------------------------------------------------------- in-process scene

    /// <summary>Loads the example's scene here as the given device and runs the checks; handlers left on the static
    /// events by earlier scenes are dropped first, the PC is restored after.</summary>
    static void Scene(RuntimePlatform platform, int width, int height, Action check)
    {
        // After Reset, every static delegate field of MessageLogic and UIPad, public or not, is
        // set to null. Only handlers subscribed by the scene built below remain.
        EngineHost.Reset();
        foreach (Type t in new[] { typeof(MessageLogic), typeof(UIPad) })
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
            }
        }
        // The pad screen state is static too, so it is set to ReadIng both before the build and in
        // finally.
        UIPad.CurrPadScreen = ScreenType.ReadIng;
        EngineHost.Platform = platform;
        EngineHost.SetScreen(width, height);
        // finally restores the Windows player at 1024 by 768 even when check throws, so later
        // tests see the default device.
        try
        {
            SceneBuilder.Build();
            EngineHost.Run(0.3f);
            check();
        }
        finally
        {
            EngineHost.Platform = RuntimePlatform.WindowsPlayer;
            EngineHost.SetScreen(1024, 768);
            UIPad.CurrPadScreen = ScreenType.ReadIng;
        }
    }

    static Transform T(string path)
    {
        return Program.Find(path).transform;
    }

    [Fact]
    public void L9_PadHidesItsButtonsAfterTenSecondsUnused()
    {
        Scene(RuntimePlatform.IPhonePlayer, 1024, 768, () =>
        {
            // Reads the private static event field and calls its handlers directly with 1 and the
            // first seated player, in place of a login from a server. The handlers come from the
            // scene just built.
            Delegate login = (Delegate)typeof(MessageLogic).GetField("event_LoginGame", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            login.DynamicInvoke(1, Desk.Players[0]);
            Transform panel = T("UIRoot/BottomLeftAnchor/MainFuncPad/PanelBtns");
            Assert.True(UICamera.Click(T("UIRoot/BottomLeftAnchor/MainFuncPad/btnFunc").gameObject));
            // After 9 s the buttons are still out, below -299. By 12 s in all they are back at 0,
            // so the hiding falls between the two checks.
            EngineHost.Run(9f);
            Assert.True(panel.localPosition.y < -299f);
            EngineHost.Run(3f);
            Assert.Equal(0f, panel.localPosition.y, 3);
        });
    }

    [Fact]
    public void L10_TabletLayoutScalesByAspectRatio()
    {
        Scene(RuntimePlatform.IPhonePlayer, 1024, 768, () =>
        {
            // At 1024 by 768 (aspect about 1.33) the center and top-left groups scale to 0.8 and
            // the game controls to 1.2. The second scene, at 1920 by 1080 (about 1.78), expects 1,
            // 1.2 and 1.5.
            Assert.Equal(0.8f, T("UIRoot/Center").localScale.x, 3);
            Assert.Equal(0.8f, T("UIRoot/TopLeftAnchor").localScale.x, 3);
            Assert.Equal(1.2f, T("UIGame/UIMainOper").localScale.x, 3);
            Assert.Equal(1.2f, T("UIGame/UIOperHelper").localScale.x, 3);
            // The hand camera's orthographic size also follows the aspect: 1.8 here and 1.25 at
            // 1920 by 1080.
            Assert.Equal(1.8f, T("GameRoot/HandPaiClick").GetComponent<HandPaiClick>().handsCamera.orthographicSize, 3);
            UIAniTransform slide = T("UIRoot/Center/roomList").GetComponent<UIAniTransform>();
            // On the tablet, the room list's slide must use the pad start and end markers.
            Assert.Same(T("UIRoot/FromPadAniPos"), slide.from);
            Assert.Same(T("UIRoot/ToPadAniPos"), slide.to);
        });
        Scene(RuntimePlatform.IPhonePlayer, 1920, 1080, () =>
        {
            Assert.Equal(1f, T("UIRoot/Center").localScale.x, 3);
            Assert.Equal(1.2f, T("UIRoot/TopLeftAnchor").localScale.x, 3);
            Assert.Equal(1.5f, T("UIGame/UIMainOper").localScale.x, 3);
            Assert.Equal(1.25f, T("GameRoot/HandPaiClick").GetComponent<HandPaiClick>().handsCamera.orthographicSize, 3);
        });
    }

    [Fact]
    public void L14_SettingsSwitchSoundsAndTileBacks()
    {
        Scene(RuntimePlatform.WindowsPlayer, 1024, 768, () =>
        {
            UIWindows.SetWindowsVisible("GameSet", true);
            AudioSource music = T("GameRoot/SoundHelper/backSound").GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            // Each click on CheckMusic toggles the background music, and both directions are
            // checked. CheckSound turns off SoundHelper's other sounds.
            Assert.True(UICamera.Click(T("UIRoot/Center/GameSet/CheckMusic").gameObject));
            Assert.False(music.isPlaying);
            Assert.True(UICamera.Click(T("UIRoot/Center/GameSet/CheckMusic").gameObject));
            Assert.True(music.isPlaying);
            Assert.True(UICamera.Click(T("UIRoot/Center/GameSet/CheckSound").gameObject));
            Assert.False(T("GameRoot/SoundHelper").GetComponent<SoundHelper>().OtherSoundEnable);

            // The second tile back must reach every tile, including inactive ones because
            // GetComponentsInChildren is given true. At least 84 tiles are expected.
            Assert.True(UICamera.Click(T("UIRoot/Center/GameSet/btnColor2").gameObject));
            Majiang[] tiles = T("GameRoot/GameRun").GetComponentsInChildren<Majiang>(true);
            Assert.True(tiles.Length >= 84);
            Assert.All(tiles, m => Assert.Equal("back2", m.currMesh.mesh.name));
        });
    }
}
