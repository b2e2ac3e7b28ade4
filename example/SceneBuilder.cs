/*
 * The host's part of the scene file: builds the objects a Unity scene of this game holds (the lobby
 * UI and the table), with the game's components and the children and inspector references they
 * use, the way the editor would have serialized them. Build loads it as Unity loads a scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SceneBuilder
{
    static readonly string[] AniNames = { "mjIdleAni", "mjStandAni", "mjStandAni1", "mjTurnOverAni", "mjNextAni",
        "mjMoveToAni", "mjMoveUpAni", "mjStandBigAni", "mjDaopai", "mjPupai" };

    /// <summary>Builds and loads the scene (Awake on all active objects); Starts run on the first frame.</summary>
    public static List<GameObject> Build()
    {
        EngineHost.BeginScene();
        GameObject tile = TilePrefab();
        GameObject hall = Hall();
        GameObject table = Table(tile);
        GameObject ui = TableUI(tile);
        EngineHost.EndScene();
        return new List<GameObject> { hall, table, ui };
    }

    // ---------------------------------------------------------------- lobby
    static GameObject Hall()
    {
        GameObject root = Child(null, "UIRoot");
        GameObject cam = Child(root, "Camera");
        Camera camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        cam.AddComponent<UICamera>();
        Window<UIWindows>(root, "Panelbackground");
        GameObject center = Child(root, "Center");
        GameObject topLeft = Child(root, "TopLeftAnchor");
        GameObject topRight = Child(root, "TopRightAnchor");
        GameObject bottomLeft = Child(root, "BottomLeftAnchor");

        UIHall hall = root.AddComponent<UIHall>();
        hall.hallUICamera = camera;
        hall.hallRoot = root.transform;
        hall.hallCenter = center.transform;
        hall.pre_MatchWidget = MatchWidgetPrefab();

        Login(center);
        LoginPrize(center);
        Top(topRight);
        TopLeft(topLeft);
        MainFuncPad(bottomLeft);
        LobbyWindows(center);

        UIPad pad = root.AddComponent<UIPad>();
        pad.UICenterRoot = center.transform;
        pad.UIPadAniPos = center.transform;
        pad.FromWebAniPos = Child(root, "FromWebAniPos").transform;
        pad.FromWebAniPos2 = Child(root, "FromWebAniPos2").transform;
        pad.ToWebAniPos = Child(root, "ToWebAniPos").transform;
        pad.FromPadAniPos = Child(root, "FromPadAniPos").transform;
        pad.ToPadAniPos = Child(root, "ToPadAniPos").transform;
        pad.TopLeft = topLeft.transform;
        pad.TopRight = topRight.transform;
        pad.BottomLeft = bottomLeft.transform;
        return root;
    }

    static void Login(GameObject center)
    {
        GameObject w = Window<UIFrmLogin>(center, "Login");
        Input(w, "InputUName", false);
        Input(w, "InputPwd", true);
        Label(w, "LabelTip", "");
        GameObject check = Child(w, "CheckShowPwd");
        check.AddComponent<BoxCollider>();
        check.AddComponent<UICheckbox>();
        Label(check, "Label", "显示密码");
        Label(w, "LabelGameName", "");
        Btn(w, "btn_close", "X");
        Btn(w, "btnLogin", "登录");
        Btn(w, "btnRegiest", "注册");
        Btn(w, "btnTryPlay", "试玩");
        Label(w, "LabelForget", "忘记密码?").gameObject.AddComponent<BoxCollider>();
    }

    static void LoginPrize(GameObject center)
    {
        GameObject w = Child(center, "LoginPrize");
        w.AddComponent<UIPanel>();
        TweenTransform show = w.AddComponent<TweenTransform>();
        TweenTransform hide = w.AddComponent<TweenTransform>();
        show.from = hide.to = Child(center, "LoginPrizeOut").transform;
        show.to = hide.from = Child(center, "LoginPrizeIn").transform;
        w.AddComponent<UIFrmLoginPrize>().panentTranf = center.transform;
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
        Anim(Child(tips, "btnsaoguang"), "saoguang");
    }

    static void MainFuncPad(GameObject anchor)
    {
        GameObject w = Window<UIFrmMainFuncPad>(anchor, "MainFuncPad");
        GameObject panel = Child(w, "PanelBtns");
        TweenTransform tw = panel.AddComponent<TweenTransform>();
        tw.from = Child(w, "PanelBtnsHidden").transform;
        tw.to = Child(w, "PanelBtnsShown").transform;
        tw.to.localPosition = new Vector3(0, -300, 0);
        GameObject func = Btn(w, "btnFunc", "功能");
        UIButtonTween bt = func.AddComponent<UIButtonTween>();
        bt.tweenTarget = panel;
        foreach (string n in new[] { "btnRoom", "btnMatch", "btnPlayer", "btnSafeBox", "btnRule", "btnInput", "btnScore",
            "btnReward", "btnSet", "btnExitApp" })
        {
            Btn(panel, n, n.Substring(3));
        }
    }

    /// <summary>The windows whose classes live beside the lobby's (room list, matches, register, settings...).</summary>
    static void LobbyWindows(GameObject center)
    {
        Window<UIFrmRoom>(center, "roomList");
        Window<UIFrmMatch>(center, "matchListRoot");
        Window<UIFrmRegeist>(center, "Regeist");
        Window<UIFrmGameSet>(center, "GameSet");
        Window<UIFrmAward>(center, "Award");
        Window<UIFrmPlayerInfo>(center, "PlayerInfo");
        Window<UIWindows>(center, "SafeBox");
        Window<UIWindows>(center, "GameRule");
        Window<UIWindows>(center, "InputMoney");
        Window<UIFrmMatchTips1>(center, "MatchTips1");
        Window<UIFrmMatchTips2>(center, "MatchTips2");
        Window<HallMsgBox>(center, "HallMsgBox");
        Window<UIFrmProgress>(center, "progress");
        Window<UIShowLable>(center, "tips");
    }

    static GameObject MatchWidgetPrefab()
    {
        GameObject p = Child(null, "MatchWidget");
        p.AddComponent<BoxCollider>();
        Label(p, "Label", "");
        return EngineHost.Prefab(p);
    }

    // ---------------------------------------------------------------- table
    static GameObject Table(GameObject tile)
    {
        GameObject root = Child(null, "GameRoot");
        GameObject run = Child(root, "GameRun");
        Anim(run, "DeskAni1");
        Pais<DeskPai>(run, "Desk", tile);
        Pais<HandsPai>(run, "Hands", tile);
        DachuPai dachu = Pais<DachuPai>(run, "Dachu", tile);
        dachu.DachuPoint = Points(run, "DachuPoint");
        Pais<CpgPai>(run, "Cpg", tile);
        Pais<BuhuaPai>(run, "Buhua", tile);
        run.AddComponent<GameRun>();

        // player 0's hand lies in front of the hands camera, so a touch lands on its tiles
        run.transform.FindChild("Hands0").localPosition = new Vector3(2.1f, 2.2f, -10f);

        DeskShowOper show = Child(root, "DeskShowOper").AddComponent<DeskShowOper>();
        show.transSeat = Points(show.gameObject, "Seat", 8);
        show.colorBar = Points(show.gameObject, "colorBar", 4);
        foreach (Transform t in show.colorBar) Anim(t.gameObject, "colorBar");
        show.num_rect = new Renderer[] { Render(show.gameObject, "num1"), Render(show.gameObject, "num2") };

        EffectHelper eff = Child(root, "EffectHelper").AddComponent<EffectHelper>();
        eff.KeyPoint = Points(eff.gameObject, "EffectPoint");
        string[] effs = Enum.GetNames(typeof(EffectNameIndex));
        eff.prfEffect = new GameObject[effs.Length];
        foreach (string n in effs)
        {
            GameObject e = Child(null, "eff_" + n);
            Anim(e, n);
            eff.prfEffect[(int)Enum.Parse(typeof(EffectNameIndex), n)] = EngineHost.Prefab(e);
        }

        SoundHelper sound = Child(root, "SoundHelper").AddComponent<SoundHelper>();
        string[] types = Enum.GetNames(typeof(SoundType));
        sound.targets = new AudioSource[types.Length];
        foreach (string n in types)
        {
            sound.targets[(int)Enum.Parse(typeof(SoundType), n)] = Child(sound.gameObject, n).AddComponent<AudioSource>();
        }
        sound.targets[(int)SoundType.backSound].loop = true;

        Anim(Child(root, "MJAniRes"), AniNames).gameObject.AddComponent<MJAniRes>();
        Child(root, "ChangeCol").AddComponent<ChangeCol>().AllMesh = new Mesh[] { new Mesh(), new Mesh() };
        GameObject click = Child(root, "HandPaiClick");
        Camera hc = Child(click, "handsCamera").AddComponent<Camera>();
        hc.orthographic = true;
        hc.orthographicSize = 1.34f;
        hc.transform.localPosition = new Vector3(0f, 2.62f, -12.89848f);
        click.AddComponent<HandPaiClick>().handsCamera = hc;
        Child(root, "MessageManage").AddComponent<MessageManage>();
        Child(root, "GameMsg").AddComponent<GameMsg>();

        return root;
    }

    /// <summary>The table's 2D UI: main buttons, operations, countdown, laizi, tips, chat, seats, dice, settlement.</summary>
    static GameObject TableUI(GameObject tile)
    {
        GameObject ui = Child(null, "UIGame");
        MainOper(ui);
        OperHelper(ui, tile);
        Daojishi(ui);
        Laizi(ui);
        GameObject tips = Child(ui, "UIFrmTips");
        Label(tips, "lbTip", "");
        tips.AddComponent<UIFrmTips>();
        ChatBoxes(ui);
        TableWindows(ui);
        return ui;
    }

    /// <summary>A tile area: its component with the tile prefab and one key point per player.</summary>
    static T Pais<T>(GameObject run, string name, GameObject tile) where T : PaiArr
    {
        T p = run.AddComponent<T>();
        p.PrefPai = tile;
        p.KeyPoint = Points(run, name);
        return p;
    }

    static void MainOper(GameObject ui)
    {
        GameObject w = Child(ui, "UIMainOper");
        UIMainOper oper = w.AddComponent<UIMainOper>();
        foreach (string n in new[] { "Begin", "Ready", "Leave", "UnAuto" })
        {
            GameObject b = Button(w, "btn" + n, w, "sm_" + n + "_Click", n);
            b.AddComponent<UIImageButton>();
        }
    }

    static void OperHelper(GameObject ui, GameObject tile)
    {
        GameObject w = Child(ui, "UIOperHelper");
        UIOperHelper h = w.AddComponent<UIOperHelper>();
        Func<string, string, string, Transform> opBtn = (name, click, over) =>
        {
            GameObject b = Button(w, name, w, click, name.Substring(3));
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
        h.OperBtns = new Transform[] {
            opBtn("btnChi", "sm_chi_click", "sm_chi_MouseIn"), opBtn("btnPeng", "sm_peng_click", "sm_peng_MouseIn"),
            opBtn("btnGang", "sm_gang_click", "sm_gang_MouseIn"), opBtn("btnHu", "sm_hu_click", null),
            opBtn("btnGuo", "sm_guo_click", null), TileRow(w, "OperSelect", true).transform,
            opBtn("btnLiang", "sm_Liang_click", null), TileRow(w, "LiangSelect", false).transform, anpu.transform };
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
            h.Imgni[i] = Sprite(w, "Imgni" + i).transform;
        }
        h.zhaHuAni = Label(w, "zhaHuAni", "诈胡");
    }

    /// <summary>A row of 9 tiles shown in the UI (choice of chi/gang, liang, winning tiles) with its two frames.</summary>
    static GameObject TileRow(GameObject parent, string name, bool clickable)
    {
        GameObject row = Child(parent, name);
        Sprite(row, "back1");
        Sprite(row, "back2");
        for (int i = 0; i < 9; i++)
        {
            GameObject t = Child(row, "mj" + i);
            Tile(t).uiEventsEnable = clickable;
        }
        return row;
    }

    static void Daojishi(GameObject ui)
    {
        GameObject w = Child(ui, "UIDaojishi");
        UIDaojishi d = w.AddComponent<UIDaojishi>();
        GameObject cover = Child(w, "cover");
        d.cover = cover.AddComponent<UIFilledSprite>();
        d.zi = Label(w, "zi", "");
        Anim(d.zi.gameObject, "zi");
    }

    static void Laizi(GameObject ui)
    {
        GameObject w = Child(ui, "UILaizi");
        UILaizi l = w.AddComponent<UILaizi>();
        l.twe = new TweenTransform[] { w.AddComponent<TweenTransform>(), w.AddComponent<TweenTransform>() };
        l.twe[0].from = l.twe[1].to = Child(ui, "LaiziFrom").transform;
        l.twe[0].to = l.twe[1].from = Child(ui, "LaiziTo").transform;
        Label(w, "lbJiabei", "");
        Tile(Child(w, "mjLaizi"));
        Label(w, "lbBei", "底金");
        Label(w, "Label", "癞子");
        Sprite(w, "imgAni");
    }

    static void ChatBoxes(GameObject ui)
    {
        GameObject w = Child(ui, "ChatBoxex");
        ChatBoxex c = w.AddComponent<ChatBoxex>();
        c.ChatBox = new UIGameTip[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject b = Child(w, "ChatBox" + i);
            b.AddComponent<UIPanel>();
            UIGameTip tip = b.AddComponent<UIGameTip>();
            tip.background = Sprite(b, "background");
            tip.labelTip = Label(b, "labelTip", "");
            c.ChatBox[i] = tip;
        }
    }

    /// <summary>The seats' player info, the dice and the settlement window.</summary>
    static void TableWindows(GameObject ui)
    {
        Child(ui, "UIUserInfo").AddComponent<UIUserInfo>();
        Child(ui, "Saizi").AddComponent<Saizi>();
        Child(ui, "UISuanfen").AddComponent<UISuanfen>();
    }

    // ---------------------------------------------------------------- tile prefab
    static GameObject TilePrefab()
    {
        GameObject p = Child(null, "Majiang");
        Tile(p);
        return EngineHost.Prefab(p);
    }

    /// <summary>A tile: Majiang with its face renderer, laizi glow, collider and animation.</summary>
    static Majiang Tile(GameObject go)
    {
        go.AddComponent<Animation>();
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(0.28f, 0.4f, 0.3f);
        Majiang mj = go.AddComponent<Majiang>();
        mj.colliderEnable = box;
        GameObject r = Child(go, "PaiRender");
        mj.currMesh = r.AddComponent<MeshFilter>();
        mj.PaiRender = r.AddComponent<MeshRenderer>();
        mj.PaiRender.material = new Material();
        mj.Shaoguang = Child(go, "Shaoguang");
        mj.Shaoguang.SetActiveRecursively(false);
        return mj;
    }

    // ---------------------------------------------------------------- helpers
    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        return go;
    }

    static GameObject Window<T>(GameObject parent, string name) where T : UIWindows
    {
        GameObject w = Child(parent, name);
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

    static UISprite Sprite(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<UISprite>();
    }

    static void Input(GameObject parent, string name, bool password)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<BoxCollider>();
        UIInput input = go.AddComponent<UIInput>();
        input.label = Label(go, "Label", "");
        input.isPassword = password;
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
        a.clip = a[clips[0]].clip;
        return a;
    }

    static Renderer Render(GameObject parent, string name)
    {
        Renderer r = Child(parent, name).AddComponent<MeshRenderer>();
        r.material = new Material();
        return r;
    }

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
