/*
 * The host's part of the scene file: builds the objects a Unity scene of this game holds (the lobby
 * UI and the table), with the game's components and the children and inspector references they
 * use, the way the editor would have serialized them. Build loads it as Unity loads a scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each method builds one area of the hierarchy and hands the references it makes to the components
/// that need them. The helpers at the bottom each create one named child and attach one kind of
/// component. Every object's name comes from a string passed here, and Program.Find walks these
/// same names, so renaming an object changes the paths that typed commands must use.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Anim makes one empty clip per name and makes the first one, mjIdleAni, the default. Table
    /// later reads ani["mjDaopai"] and ani["mjPupai"], so those two names must stay in this list.
    /// </summary>
    static readonly string[] AniNames = { "mjIdleAni", "mjStandAni", "mjStandAni1", "mjTurnOverAni", "mjNextAni",
        "mjMoveToAni", "mjMoveUpAni", "mjStandBigAni", "mjDaopai", "mjPupai" };
    /// <summary>Tile back colours: one mesh in ChangeCol and one button in the settings window each.</summary>
    static readonly string[] BackColors = { "绿色", "蓝色", "黄色" };
    /// <summary>
    /// Each mesh is named "back" plus its colour's index, giving back0, back1 and back2. They are
    /// built once, so tiles (BackMeshes[0]) and ChangeCol share the same instances. Array.IndexOf
    /// returns the first match, so two equal colour names would give two meshes the same name.
    /// </summary>
    static readonly Mesh[] BackMeshes = Array.ConvertAll(BackColors, c => new Mesh { name = "back" + Array.IndexOf(BackColors, c) });

    /// <summary>Builds and loads the scene (Awake on all active objects); Starts run on the first frame.</summary>
    public static void Build()
    {
        EngineHost.BeginScene();
        // Built before Table because Table hands this prefab to every tile area as PrefPai.
        GameObject tile = TilePrefab();
        Hall();
        Table(tile);
        TableUI();
        EngineHost.EndScene();
        // Comes after EndScene because it looks windows up by name in UIWindows.ListWindows, which
        // this class never fills itself.
        HidePlainWindows();
    }

    // ---------------------------------------------------------------- lobby
    static void Hall()
    {
        // A null parent makes a scene root, so every lobby path starts with "UIRoot/".
        GameObject root = Child(null, "UIRoot");
        GameObject cam = Child(root, "Camera");
        // The same orthographic camera is later stored in hall.hallUICamera; UICamera sits on the
        // same object.
        Camera camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        cam.AddComponent<UICamera>();
        // HidePlainWindows hides this window after load.
        Sprite(Window<UIWindows>(root, "Panelbackground"), "background", "background");
        GameObject center = Child(root, "Center");
        GameObject topLeft = Child(root, "TopLeftAnchor");
        GameObject topRight = Child(root, "TopRightAnchor");
        GameObject bottomLeft = Child(root, "BottomLeftAnchor");

        UIHall hall = root.AddComponent<UIHall>();
        hall.hallUICamera = camera;
        hall.hallRoot = root.transform;
        hall.hallCenter = center.transform;
        // ItemPrefab builds the item as its own root and registers it with EngineHost.Prefab, so
        // it is not under UIRoot.
        hall.pre_MatchWidget = ItemPrefab("MatchWidget");
        UIPad pad = root.AddComponent<UIPad>();

        Login(center);
        LoginPrize(center);
        Top(topRight);
        TopLeft(topLeft);
        MainFuncPad(bottomLeft);
        // Returns the room list's slide tween so UIPad can reuse its two endpoints.
        UIAniTransform slide = LobbyWindows(root, center);

        pad.UICenterRoot = center.transform;
        // Both the centre root and the pad animation position point at the same Center transform.
        pad.UIPadAniPos = center.transform;
        // FromWebAniPos and ToWebAniPos are the very transforms the room list's UIAniTransform
        // uses, so moving one affects both.
        pad.FromWebAniPos = slide.from;
        // FromWebAniPos2, FromPadAniPos and ToPadAniPos are empty UIRoot children made only for
        // UIPad.
        pad.FromWebAniPos2 = Child(root, "FromWebAniPos2").transform;
        pad.ToWebAniPos = slide.to;
        pad.FromPadAniPos = Child(root, "FromPadAniPos").transform;
        pad.ToPadAniPos = Child(root, "ToPadAniPos").transform;
        pad.TopLeft = topLeft.transform;
        pad.TopRight = topRight.transform;
        pad.BottomLeft = bottomLeft.transform;
    }

    static void Login(GameObject center)
    {
        GameObject w = Window<UIFrmLogin>(center, "Login");
        Input(w, "InputUName", false);
        // The true argument marks the password field; see Input.
        Input(w, "InputPwd", true);
        Label(w, "LabelTip", "");
        GameObject check = Child(w, "CheckShowPwd");
        // The collider is what lets the checkbox receive clicks; its caption is the child "Label".
        check.AddComponent<BoxCollider>();
        check.AddComponent<UICheckbox>();
        Label(check, "Label", "显示密码");
        Label(w, "LabelGameName", "");
        Btn(w, "btn_close", "X");
        Btn(w, "btnLogin", "登录");
        Btn(w, "btnRegiest", "注册");
        Btn(w, "btnTryPlay", "试玩");
        // LabelForget is made as a label, not a Btn, so its collider is added here by hand.
        Label(w, "LabelForget", "忘记密码?").gameObject.AddComponent<BoxCollider>();
    }

    static void LoginPrize(GameObject center)
    {
        GameObject w = Child(center, "LoginPrize");
        w.AddComponent<UIPanel>();
        TweenTransform show = w.AddComponent<TweenTransform>();
        TweenTransform hide = w.AddComponent<TweenTransform>();
        // The two tweens mirror each other: show runs LoginPrizeOut to LoginPrizeIn and hide runs
        // the reverse. Both endpoints are siblings of the window under Center, not its children.
        show.from = hide.to = Child(center, "LoginPrizeOut").transform;
        show.to = hide.from = Child(center, "LoginPrizeIn").transform;
        w.AddComponent<UIFrmLoginPrize>();
        Label(w, "LabelDesc", "连续登录第*天, 获得&");
        Label(w, "LabelDesc1", "明天登录可获得*");
        Btn(w, "btnQuery", "确定");
    }

    static void Top(GameObject anchor)
    {
        GameObject w = Window<UIFrmTop>(anchor, "Top");
        Btn(w, "btnReward", "奖励");
        Btn(w, "btnSet", "设置");
        Btn(w, "btnInput", "充值");
        // btnWindows has an empty caption; all Top buttons are plain Btn objects with no
        // UIButtonMessage.
        Btn(w, "btnWindows", "");
        Btn(w, "btnExitApp", "退出");
        Btn(w, "btnService", "客服");
    }

    static void TopLeft(GameObject anchor)
    {
        GameObject w = Window<UIFrmTopLeft>(anchor, "TopLeft");
        GameObject tips = Child(w, "frmTips");
        tips.AddComponent<BoxCollider>();
        Label(tips, "Label", "");
        // btnsaoguang gets an Animation whose only, default clip is "saoguang".
        Anim(Child(tips, "btnsaoguang"), "saoguang");
    }

    static void MainFuncPad(GameObject anchor)
    {
        GameObject w = Window<UIFrmMainFuncPad>(anchor, "MainFuncPad");
        GameObject panel = Child(w, "PanelBtns");
        TweenTransform tw = panel.AddComponent<TweenTransform>();
        tw.from = Child(w, "PanelBtnsHidden").transform;
        tw.to = Child(w, "PanelBtnsShown").transform;
        // Only the shown point gets a position, (0, -300, 0); the hidden point keeps its default
        // local position.
        tw.to.localPosition = new Vector3(0, -300, 0);
        GameObject func = Btn(w, "btnFunc", "功能");
        UIButtonTween bt = func.AddComponent<UIButtonTween>();
        // Clicking btnFunc plays the PanelBtns tween.
        bt.tweenTarget = panel;
        string[] names = { "btnRoom", "btnMatch", "btnPlayer", "btnSafeBox", "btnRule", "btnInput", "btnScore", "btnReward",
            "btnSet", "btnExitApp" };
        string[] captions = { "房间", "比赛", "玩家", "保险箱", "规则", "充值", "积分", "奖励", "设置", "退出" };
        // names and captions are parallel arrays read with one index, so they must keep the same
        // length; here both have 10. Some names repeat Top's buttons but sit under PanelBtns, so
        // their paths differ.
        for (int i = 0; i < names.Length; i++)
        {
            Btn(panel, names[i], captions[i]);
        }
    }

    /// <summary>The windows beside Login: room list, matches, register, settings, awards, player, message box...</summary>
    static UIAniTransform LobbyWindows(GameObject root, GameObject center)
    {
        GameObject room = Window<UIFrmRoom>(center, "roomList");
        // Grid is not stored anywhere here, so whatever uses it must find it by name.
        Child(room, "Grid");
        room.GetComponent<UIFrmRoom>().pre_RoomItem = ItemPrefab("RoomItem");
        UIAniTransform slide = room.AddComponent<UIAniTransform>();
        // These endpoints are UIRoot children, outside Center, and are reused by UIPad.
        slide.from = Child(root, "FromWebAniPos").transform;
        slide.to = Child(root, "ToWebAniPos").transform;
        GameObject match = Window<UIFrmMatch>(center, "matchListRoot");
        Child(match, "Grid");
        Label(match, "LabelInfo", "");
        Btn(match, "btnSign", "报名");
        Btn(match, "btnCancel", "取消报名");
        GameObject reg = Window<UIFrmRegeist>(center, "Regeist");
        Input(reg, "InputUName", false);
        Input(reg, "InputPwd", true);
        Input(reg, "InputNick", false);
        Label(reg, "LabelTip", "");
        Btn(reg, "btnOK", "注册");
        Btn(reg, "btnClose", "X");
        GameObject set = Window<UIFrmGameSet>(center, "GameSet");
        // Check leaves both boxes checked at start.
        Check(set, "CheckSound", "音效");
        Check(set, "CheckMusic", "音乐");
        for (int i = 0; i < BackColors.Length; i++)
        {
            // Button i pairs with BackMeshes[i] by index; for example, btnColor1 has the second
            // colour's caption and matches mesh "back1".
            Btn(set, "btnColor" + i, BackColors[i]);
        }
        Btn(set, "btnClose", "X");
        GameObject award = Window<Award>(center, "Award");
        Label(award, "LabelList", "");
        Btn(award, "btnClose", "X");
        GameObject info = Window<UIFrmPlayerInfo>(center, "PlayerInfo");
        Label(info, "LabelNick", "");
        Label(info, "LabelCoin", "");
        // These three windows carry only the base UIWindows and a caption label; HidePlainWindows
        // hides them.
        Label(Window<UIWindows>(center, "SafeBox"), "Label", "保险箱");
        Label(Window<UIWindows>(center, "GameRule"), "Label", "游戏规则");
        Label(Window<UIWindows>(center, "InputMoney"), "Label", "充值");
        // The match tips windows hang off UIRoot, not Center, unlike the windows above.
        MatchTips<UIFrmMatchTips1>(root, "matchTips1");
        MatchTips<UIFrmMatchTips2>(root, "matchTips2");

        GameObject box = Child(root, "HallMsgBox");
        Label(box, "LabelMsg", "");
        Btn(box, "btnOK", "确定");
        Btn(box, "btnCancel", "取消");
        // HallMsgBox is added after its children exist.
        box.AddComponent<HallMsgBox>();
        GameObject progress = Child(root, "progress");
        Label(progress, "Label", "");
        Sprite(progress, "loading", "loading");
        progress.AddComponent<UIFrmProgress>();
        return slide;
    }

    static void MatchTips<T>(GameObject root, string name) where T : UIWindows
    {
        GameObject w = Window<T>(root, name);
        Label(w, "LabelTitle", "");
        Label(w, "LabelDesc", "");
        // The OK button sends sm_Btn_click to its own window.
        Button(w, "btnOK", w, "sm_Btn_click", "确定");
    }

    /// <summary>Hides the plain windows that start hidden (the others hide themselves when they wake).</summary>
    static void HidePlainWindows()
    {
        // Each name must match a name given to Window<UIWindows>.
        foreach (string n in new[] { "SafeBox", "GameRule", "InputMoney", "Panelbackground" })
        {
            // Hides each listed window in turn, with the same flags as Award's close button.
            UIWindows.ListWindows[n].SetVisible(false, false);
        }
    }

    /// <summary>A list item prefab (room, match): collider and caption.</summary>
    static GameObject ItemPrefab(string name)
    {
        // Built as a root and turned into a prefab, so it is never part of the lobby tree.
        GameObject p = Child(null, name);
        p.AddComponent<BoxCollider>();
        Label(p, "Label", "");
        return EngineHost.Prefab(p);
    }

    // ---------------------------------------------------------------- table
    static void Table(GameObject tile)
    {
        // Program.Touch finds the hands camera through "GameRoot/HandPaiClick", so these names are
        // fixed.
        GameObject root = Child(null, "GameRoot");
        GameObject run = Child(root, "GameRun");
        Anim(run, "DeskAni1");
        // Each Pais call adds another component to the same GameRun object and makes key points
        // named after it, for example Desk0 to Desk2 under GameRun.
        Pais<DeskPai>(run, "Desk", tile);
        HandsPai hands = Pais<HandsPai>(run, "Hands", tile);
        // the hands stand: mine faces me, the others face their players
        for (int i = 0; i < 3; i++)
        {
            // This gives three rotations: i = 0 gives (-90, 0, 0), i = 1 gives (-90, 90, 0), and i
            // = 2 is special-cased to (-90, -90, 0) rather than i * 90 = 180.
            hands.KeyPoint[i].localRotation = Quaternion.Euler(-90f, i == 2 ? -90f : i * 90f, 0f);
        }
        DachuPai dachu = Pais<DachuPai>(run, "Dachu", tile);
        // Dachu gets an extra set of points, DachuPoint0 to DachuPoint2, besides its KeyPoint.
        dachu.DachuPoint = Points(run, "DachuPoint");
        Pais<CpgPai>(run, "Cpg", tile);
        Pais<BuhuaPai>(run, "Buhua", tile);
        GameRun game = run.AddComponent<GameRun>();
        // serialized lists come out of the scene file empty, not null
        game.LaiziArr = new List<byte>();
        game.PiziArr = new List<byte>();
        game.bianse = new List<Majiang>();

        // player 0's hand lies in front of the hands camera, so a touch lands on its tiles
        run.transform.FindChild("Hands0").localPosition = new Vector3(2.1f, 2.2f, -10f);

        DeskShowOper show = Child(root, "DeskShowOper").AddComponent<DeskShowOper>();
        // the seats' marks (4-7: the zhuang's), the turn bars and the two digits of the tiles left (offset picks the digit)
        show.transSeat = Points(show.gameObject, "Seat", 8);
        show.colorBar = Points(show.gameObject, "colorBar", 4);
        // Each of the eight seat marks gets its own renderer and a texture chosen by its index.
        for (int i = 0; i < 8; i++) Textured(show.transSeat[i].gameObject, i < 4 ? "seat" : "zhuang");
        // Anim returns the Animation, and its gameObject is the bar itself, so each bar gets both
        // a "colorBar" clip and a "colorBar" texture.
        foreach (Transform t in show.colorBar) Textured(Anim(t.gameObject, "colorBar").gameObject, "colorBar");
        // Both digits use the "num" texture and differ only by object.
        show.num_rect = new Renderer[] { Textured(Child(show.gameObject, "num1"), "num"), Textured(Child(show.gameObject, "num2"), "num") };

        EffectHelper eff = Child(root, "EffectHelper").AddComponent<EffectHelper>();
        eff.KeyPoint = Points(eff.gameObject, "EffectPoint");
        // Each effect prefab goes into the slot of its enum value. This relies on the values
        // running from 0 to count minus 1, because the array length is the number of names.
        string[] effs = Enum.GetNames(typeof(EffectNameIndex));
        eff.prfEffect = new GameObject[effs.Length];
        foreach (string n in effs)
        {
            // Each prefab is a root named "eff_" plus the enum name, with a default clip and a
            // sprite of that same name.
            GameObject e = Child(null, "eff_" + n);
            Anim(e, n);
            e.AddComponent<UISprite>().spriteName = n;
            eff.prfEffect[(int)Enum.Parse(typeof(EffectNameIndex), n)] = EngineHost.Prefab(e);
        }

        SoundHelper sound = Child(root, "SoundHelper").AddComponent<SoundHelper>();
        string[] types = Enum.GetNames(typeof(SoundType));
        sound.targets = new AudioSource[types.Length];
        foreach (string n in types)
        {
            // Each AudioSource sits in a child named after its SoundType and fills that type's
            // slot, under the same 0 to count minus 1 rule as the effects.
            sound.targets[(int)Enum.Parse(typeof(SoundType), n)] = Child(sound.gameObject, n).AddComponent<AudioSource>();
        }
        // Only the backSound source loops.
        sound.targets[(int)SoundType.backSound].loop = true;

        Animation ani = Anim(Child(root, "MJAniRes"), AniNames);
        ani["mjDaopai"].clip.pose = Quaternion.Euler(90f, 0f, 0f);      // a standing tile laid face up
        ani["mjPupai"].clip.pose = Quaternion.Euler(-90f, 0f, 0f);      // or face down
        // MJAniRes is added after all clips and poses are set on the Animation.
        ani.gameObject.AddComponent<MJAniRes>();
        ChangeCol col = Child(root, "ChangeCol").AddComponent<ChangeCol>();
        // ChangeCol gets the same array the tiles draw from, so index 0 is the back every tile
        // starts with.
        col.AllMesh = BackMeshes;
        GameObject click = Child(root, "HandPaiClick");
        Camera hc = Child(click, "handsCamera").AddComponent<Camera>();
        hc.orthographic = true;
        // Orthographic size is half the view's height. With the parents left at the origin, the
        // camera centred at y 2.62 sees y from 1.28 to 3.96, and Hands0 at y 2.2 falls inside.
        hc.orthographicSize = 1.34f;
        hc.transform.localPosition = new Vector3(0f, 2.62f, -12.89848f);
        // Program.Touch projects objects through this camera to place a finger.
        click.AddComponent<HandPaiClick>().handsCamera = hc;
        Child(root, "MessageManage").AddComponent<MessageManage>();
        Child(root, "GameMsg").AddComponent<GameMsg>();
    }

    /// <summary>The table's 2D UI: main buttons, operations, countdown, laizi, tips, chat, seats, dice, settlement.</summary>
    static void TableUI()
    {
        // UIGame is a separate scene root, beside UIRoot and GameRoot.
        GameObject ui = Child(null, "UIGame");
        MainOper(ui);
        OperHelper(ui);
        Daojishi(ui);
        Laizi(ui);
        GameObject tips = Child(ui, "UIFrmTips");
        Label(tips, "lbTip", "");
        tips.AddComponent<UIFrmTips>();
        ChatBoxes(ui);
        TableWindows(ui);
    }

    /// <summary>A tile area: its component with the tile prefab and one key point per player.</summary>
    static T Pais<T>(GameObject run, string name, GameObject tile) where T : PaiArr
    {
        T p = run.AddComponent<T>();
        // Every area gets the same prefab, and its KeyPoint holds three points named after the
        // area.
        p.PrefPai = tile;
        p.KeyPoint = Points(run, name);
        return p;
    }

    static void MainOper(GameObject ui)
    {
        GameObject w = Child(ui, "UIMainOper");
        w.AddComponent<UIMainOper>();
        string[] names = { "Begin", "Ready", "Leave", "UnAuto" };
        string[] captions = { "开始游戏", "准备", "离开", "取消托管" };
        for (int i = 0; i < names.Length; i++)
        {
            // The button for a name sends a message built from it to its own window. For example,
            // "Ready" gives btnReady, which sends sm_Ready_Click; each button also gets a
            // UIImageButton.
            Button(w, "btn" + names[i], w, "sm_" + names[i] + "_Click", captions[i]).AddComponent<UIImageButton>();
        }
    }

    static void OperHelper(GameObject ui)
    {
        GameObject w = Child(ui, "UIOperHelper");
        UIOperHelper h = w.AddComponent<UIOperHelper>();
        // When a hover message is given, the button gets extra UIButtonMessage components: one for
        // mouse-over and one for a shared sm_Btn_MouseOut on mouse-out. btnHu and btnGuo pass null
        // and get only the click.
        Func<string, string, string, string, Transform> opBtn = (name, caption, click, over) =>
        {
            GameObject b = Button(w, name, w, click, caption);
            if (over != null)
            {
                Message(b, w, over, UIButtonMessage.Trigger.OnMouseOver);
                Message(b, w, "sm_Btn_MouseOut", UIButtonMessage.Trigger.OnMouseOut);
            }
            return b.transform;
        };
        GameObject anpu = Child(w, "Anpu");
        h.LiangLabel = Label(anpu, "LiangLabel", "");
        Button(anpu, "btnQueding", w, "sm_AnpuQueding_click", "确定");
        Button(anpu, "btnQuxiao", w, "sm_AnpuQuxiao_click", "取消");
        // Order alone ties each slot to its object: 0 to 4 are chi, peng, gang, hu and guo, then 5
        // is the OperSelect row, 6 is liang, 7 is the LiangSelect row and 8 is Anpu.
        h.OperBtns = new Transform[] {
            opBtn("btnChi", "吃", "sm_chi_click", "sm_chi_MouseIn"), opBtn("btnPeng", "碰", "sm_peng_click", "sm_peng_MouseIn"),
            opBtn("btnGang", "杠", "sm_gang_click", "sm_gang_MouseIn"), opBtn("btnHu", "胡", "sm_hu_click", null),
            opBtn("btnGuo", "过", "sm_guo_click", null), TileRow(w, "OperSelect", true).transform,
            opBtn("btnLiang", "亮", "sm_Liang_click", null), TileRow(w, "LiangSelect", false).transform, anpu.transform };
        // Slots 0 to 2 hold the buttons and slots 3 to 5 the tile rows. For example, i = 1 puts
        // btnCanhu1 at 1 and row Canhu1 at 4.
        h.CanhuBtns = new Transform[6];
        h.Imgni = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            h.CanhuBtns[i] = Button(w, "btnCanhu" + i, w, "sm_canhu" + i + "_click", "胡").transform;
            GameObject row = TileRow(w, "Canhu" + i, false);
            TweenTransform tw = row.AddComponent<TweenTransform>();
            tw.from = Child(w, "CanhuFrom" + i).transform;
            tw.to = Child(w, "CanhuTo" + i).transform;
            h.CanhuBtns[i + 3] = row.transform;
            h.Imgni[i] = Sprite(w, "Imgni" + i, "quantianhu").transform;
            // The three quantianhu images start inactive.
            h.Imgni[i].gameObject.SetActive(false);
        }
        // The zhaHuAni label's text starts as the caption given here.
        h.zhaHuAni = Label(w, "zhaHuAni", "诈胡");
    }

    /// <summary>A row of 9 tiles shown in the UI (choice of chi/gang, liang, winning tiles) with its two frames.</summary>
    static GameObject TileRow(GameObject parent, string name, bool clickable)
    {
        GameObject row = Child(parent, name);
        Sprite(row, "back1", "kuang1");
        Sprite(row, "back2", "kuang2");
        for (int i = 0; i < 9; i++)
        {
            GameObject t = Child(row, "mj" + i);
            // Every slot is a full tile with a collider, but only rows built with clickable true,
            // here OperSelect, enable UI events.
            Tile(t).uiEventsEnable = clickable;
        }
        return row;
    }

    static void Daojishi(GameObject ui)
    {
        GameObject w = Child(ui, "UIDaojishi");
        UIDaojishi d = w.AddComponent<UIDaojishi>();
        GameObject cover = Child(w, "cover");
        // The countdown cover is a filled sprite; zi gets its own Animation.
        d.cover = cover.AddComponent<UIFilledSprite>();
        d.cover.spriteName = "daojishi";
        d.zi = Label(w, "zi", "");
        Anim(d.zi.gameObject, "zi");
    }

    static void Laizi(GameObject ui)
    {
        GameObject w = Child(ui, "UILaizi");
        UILaizi l = w.AddComponent<UILaizi>();
        l.twe = new TweenTransform[] { w.AddComponent<TweenTransform>(), w.AddComponent<TweenTransform>() };
        // As in LoginPrize, the two tweens use mirrored endpoints, here siblings of UILaizi under
        // UIGame.
        l.twe[0].from = l.twe[1].to = Child(ui, "LaiziFrom").transform;
        l.twe[0].to = l.twe[1].from = Child(ui, "LaiziTo").transform;
        Label(w, "lbJiabei", "");
        Tile(Child(w, "mjLaizi"));
        GameObject pizi = Child(w, "Pizi");
        // The laizi and both pizi slots are full tiles with Majiang and colliders.
        Tile(Child(pizi, "mj0"));
        Tile(Child(pizi, "mj1"));
        Label(w, "lbBei", "底金");
        Label(w, "Label", "癞子");
        Sprite(w, "imgAni", "jiabei");
    }

    static void ChatBoxes(GameObject ui)
    {
        GameObject w = Child(ui, "ChatBoxex");
        ChatBoxex c = w.AddComponent<ChatBoxex>();
        // One chat box per seat, three in all, each a panel with a background sprite and a label.
        c.ChatBox = new UIGameTip[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject b = Child(w, "ChatBox" + i);
            b.AddComponent<UIPanel>();
            UIGameTip tip = b.AddComponent<UIGameTip>();
            tip.background = Sprite(b, "background", "chatbox");
            tip.labelTip = Label(b, "labelTip", "");
            c.ChatBox[i] = tip;
        }
    }

    /// <summary>The seats' player info, the dice and the settlement window.</summary>
    static void TableWindows(GameObject ui)
    {
        GameObject users = Child(ui, "UIUserInfo");
        for (int i = 0; i < 3; i++)
        {
            GameObject u = Child(users, "user" + i);
            Label(u, "lbNick", "");
            Label(u, "lbCoin", "");
        }
        users.AddComponent<UIUserInfo>();
        GameObject dice = Child(ui, "Saizi");
        // The dice sprites are given no sprite name, so spriteName stays null.
        Sprite(dice, "saizi1");
        Sprite(dice, "saizi2");
        dice.AddComponent<Saizi>();
        GameObject sf = Child(ui, "UISuanfen");
        GameObject frm = Child(sf, "frmSuanfen");
        Sprite(frm, "imgHuang", "huangzhuang");
        for (int i = 0; i < 3; i++)
        {
            GameObject p = Child(frm, "player" + i);
            foreach (string n in new[] { "lbName", "lbHu", "lbScore", "lbGang" }) Label(p, n, "");
            Sprite(p, "imgDafei", "dafei");
            // The lbGangfen labels go under UISuanfen itself, not under frmSuanfen like the
            // per-player labels.
            Label(sf, "lbGangfen" + i, "");
        }
        Btn(frm, "btnOK", "确定");
        sf.AddComponent<UISuanfen>();
    }

    // ---------------------------------------------------------------- tile prefab
    static GameObject TilePrefab()
    {
        GameObject p = Child(null, "Majiang");
        Tile(p);
        // The tile object is built as a root and then registered as the prefab.
        return EngineHost.Prefab(p);
    }

    /// <summary>A tile: Majiang with its face renderer, laizi glow, collider and animation.</summary>
    static Majiang Tile(GameObject go)
    {
        go.AddComponent<Animation>();
        BoxCollider box = go.AddComponent<BoxCollider>();
        // Sets the size of the tile's click box; the same box is stored in colliderEnable.
        box.size = new Vector3(0.28f, 0.4f, 0.3f);
        Majiang mj = go.AddComponent<Majiang>();
        mj.colliderEnable = box;
        GameObject r = Child(go, "PaiRender");
        r.transform.localRotation = Quaternion.Euler(0f, -180f, 90f);     // face up, as Majiang.Init lays it
        mj.currMesh = r.AddComponent<MeshFilter>();
        mj.currMesh.sharedMesh = BackMeshes[0];
        mj.PaiRender = r.AddComponent<MeshRenderer>();
        // Each tile gets its own new material, while the mesh starts as the shared BackMeshes[0].
        mj.PaiRender.material = new Material();
        mj.Shaoguang = Child(go, "Shaoguang");
        // The glow child starts inactive together with its descendants.
        mj.Shaoguang.SetActiveRecursively(false);
        return mj;
    }

    // ---------------------------------------------------------------- helpers
    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // Without a parent, the object becomes a scene root.
            go.transform.parent = parent.transform;
        }
        return go;
    }

    static GameObject Window<T>(GameObject parent, string name) where T : UIWindows
    {
        GameObject w = Child(parent, name);
        // The UIPanel goes on before the window component.
        w.AddComponent<UIPanel>();
        w.AddComponent<T>();
        return w;
    }

    static UILabel Label(GameObject parent, string name, string text)
    {
        UILabel l = Child(parent, name).AddComponent<UILabel>();
        l.text = text;
        return l;
    }

    static void Check(GameObject parent, string name, string caption)
    {
        GameObject go = Btn(parent, name, caption);
        // Reuses Btn for the collider and caption, then starts the box checked.
        go.AddComponent<UICheckbox>().isChecked = true;
    }

    static UISprite Sprite(GameObject parent, string name, string sprite = null)
    {
        UISprite s = Child(parent, name).AddComponent<UISprite>();
        // A null sprite name is allowed; the dice pass none.
        s.spriteName = sprite;
        return s;
    }

    static void Input(GameObject parent, string name, bool password)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<BoxCollider>();
        UIInput input = go.AddComponent<UIInput>();
        input.label = Label(go, "Label", "");
        input.isPassword = password;
        // The password flag is set on both the input and its label.
        input.label.password = password;
    }

    /// <summary>A button the code wires itself (UIEventListener): collider and caption.</summary>
    static GameObject Btn(GameObject parent, string name, string caption)
    {
        GameObject b = Child(parent, name);
        b.AddComponent<BoxCollider>();
        Label(b, "Label", caption);
        return b;
    }

    /// <summary>A button whose click sends functionName to target (UIButtonMessage), as the scene's sm_* buttons.</summary>
    static GameObject Button(GameObject parent, string name, GameObject target, string fn, string caption)
    {
        GameObject b = Btn(parent, name, caption);
        // The message is sent on click; Message can also add hover triggers.
        Message(b, target, fn, UIButtonMessage.Trigger.OnClick);
        return b;
    }

    static void Message(GameObject b, GameObject target, string fn, UIButtonMessage.Trigger trigger)
    {
        UIButtonMessage m = b.AddComponent<UIButtonMessage>();
        m.target = target;
        m.functionName = fn;
        m.trigger = trigger;
    }

    static Animation Anim(GameObject go, params string[] clips)
    {
        Animation a = go.AddComponent<Animation>();
        foreach (string c in clips)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = c;
            a.AddClip(clip, c);
        }
        // The first name becomes the default clip, so at least one name must be passed; every call
        // here passes one.
        a.clip = a[clips[0]].clip;
        return a;
    }

    static Renderer Textured(GameObject go, string texture)
    {
        Renderer r = go.AddComponent<MeshRenderer>();
        // Each call makes a new material and a texture named after the given string.
        r.material = new Material { mainTexture = new Texture { name = texture } };
        return r;
    }

    /// <summary>
    /// Makes n children named name0 to name(n minus 1), three by default; for example, Points(run,
    /// "Desk") makes Desk0, Desk1 and Desk2 under run.
    /// </summary>
    static Transform[] Points(GameObject parent, string name, int n = 3)
    {
        Transform[] t = new Transform[n];
        for (int i = 0; i < n; i++)
        {
            t[i] = Child(parent, name + i).transform;
        }
        return t;
    }
}
