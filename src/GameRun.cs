/*
 * Drives a three-seat mahjong table on the client. It keeps the round's shared state: game phase,
 * laizi and pizi lists, anpu and liangdao selections, each seat's visible tiles and the haidilao
 * flag. The public G_ methods update that state and start coroutines that move tiles between the
 * desk, hand, discard, chi/peng/gang and buhua components on this GameObject. Tile clicks come
 * through Majiang_paiClick, which sends discards and maintains the anpu selection with mjHelper.
 * Start must run first, because it sets the static Self and the component references. A round then
 * follows G_Init, G_Begin, G_Fanlaizi, repeated G_Qipai/G_Oper, and ends with G_Suanfen or
 * G_Huangzhuang.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameRun : MonoBehaviour{
	/// <summary>
	/// Length of the per-tile count arrays built in playOperAni and playLiangdaoAni, so every tile
	/// byte used as an index there must be below 46.
	/// </summary>
	private const int CNT_STRING_MAX_MAJIANG = 46;
	private const int ANYTHING_MAJIANG = 43;
    DeskPai playerDeskPai;
    
    public HandsPai playerHandsPai;

    DachuPai playerDachupai;                            //打出的牌
    
    CpgPai playerCpgPai;                                //吃碰杠牌

    BuhuaPai playerBuhuaPai;                            //补花和赖皮杠牌

    /// <summary>
    /// Set in G_Begin to the last tile of the dealt hand; G_Qipai passes it to CheckOperZimo when
    /// it is called with pai 0.
    /// </summary>
    public byte lastpaival;

    public MJHelper mjHelper=new MJHelper();            //牌算胡工具

    public List<byte> LaiziArr;                         //癞子牌

    public List<byte> PiziArr;                          //痞子牌

    /// <summary>
    /// Assigned only in Start, so Self returns null until the first instance has started.
    /// </summary>
    private static GameRun self =null;                  //静态实例

    public static GameRun Self{
        get{
			return self;
		}
    }

    //游戏状态
    public enum gameState{
        INTT = 1, BEGIN, SUANFEN
    }
    
    /// <summary>
    /// Held as an int; G_Init sets INTT, G_Begin sets BEGIN and G_Suanfen sets SUANFEN, and the
    /// Full desk event reads it to decide whether to show the operation panel.
    /// </summary>
    int currGameState=(int)gameState.INTT;              //当前游戏状态

    public int CurrGameState{
        get{
            return currGameState;
        }
    }

    /// <summary>
    /// Filled in G_Oper after the local seat pengs a tile whose count check passes; cleared only in
    /// G_Init.
    /// </summary>
    public List<byte> notBugang=new List<byte>();           //不能补杠有的牌

    /// <summary>
    /// Read right after mjHelper.CanAnpu() to decide which visible hand tiles stay clickable during
    /// anpu selection.
    /// </summary>
    public List<byte> canAnpu=new List<byte>();             //可以暗铺的牌

    public bool isliangpaiing;                              //是否处于亮牌之中

    public List<byte> LiangcanGang=new List<byte>();        //亮牌之后可以提杠的牌

    public bool isAnpuing;                                   //是否处于暗铺之中

    /// <summary>
    /// Values the local player picked for anpu; sorted before its count is sent with SendMsg_4_13,
    /// and rebuilt in playLiangdaoAni on reconnect.
    /// </summary>
    public List<byte> Anpu=new List<byte>();                //已经暗铺的牌

    public bool isReconcet;                                 //是否是断线重连进来

    public byte ReconcetMopai;                              //重连时摸牌最后的牌

    public bool canliangdao;                                //是否可以亮倒

    bool LiangDapai;

    public List<Majiang> bianse;

    public List<int> Ancandachu=new List<int>();            //亮倒时可以打的牌

    /// <summary>
    /// Slots are created in playLiangdaoAni; playOperAni reads a slot only when Liangdao is true
    /// for that seat, so it is never read before creation.
    /// </summary>
    public List<byte>[] Allseenum=new List<byte>[3];        //每个玩家所有的可见牌

    public bool[] Liangdao=new bool[3];                     //每个玩家是否已经亮到


	// Use this for initialization
	void Start () {
        // Only the first instance to start becomes Self.
        if (self == null) {
			self = this;
		}
        // All five components are fetched from this same GameObject, and the handlers below use
        // them directly, so they must be present here.
        playerDeskPai = GetComponent<DeskPai>();
        playerHandsPai = GetComponent<HandsPai>();
        playerDachupai = GetComponent<DachuPai>();
        playerCpgPai = GetComponent<CpgPai>();
        playerBuhuaPai = GetComponent<BuhuaPai>();
        // Subscriptions are to static events, so OnDestroy must remove them or the events would
        // keep calling into a destroyed object.
        Majiang.paiClick += new paiEvents(Majiang_paiClick);
        Majiang.paiMouseIn += new paiEvents(Majiang_paiMouseIn);
        Majiang.paiMouseOut += new paiEvents(Majiang_paiMouseOut);
        MessageLogic.event_DecodeMsg_2_11 += MessageLogic_event_DecodeMsg_2_11;
		MessageLogic.event_Desk += MessageLogic_event_Desk;
		MessageLogic.event_DeskPlayerChangeInfo += MessageLogic_event_DeskPlayerChangeInfo;
		MessageLogic.event_ChangeDeskColor += MessageLogic_event_ChangeDeskColor;
        
	}

    void OnDestroy()
    {
        // Unsubscribing with a new delegate works because delegates compare equal when they share
        // target and method.
        Majiang.paiClick -= new paiEvents(Majiang_paiClick);
        Majiang.paiMouseIn -= new paiEvents(Majiang_paiMouseIn);
        Majiang.paiMouseOut -= new paiEvents(Majiang_paiMouseOut);
        MessageLogic.event_DecodeMsg_2_11 -= MessageLogic_event_DecodeMsg_2_11;
        MessageLogic.event_Desk -= MessageLogic_event_Desk;
        MessageLogic.event_DeskPlayerChangeInfo -= MessageLogic_event_DeskPlayerChangeInfo;
        MessageLogic.event_ChangeDeskColor -= MessageLogic_event_ChangeDeskColor;
    }

    private  void MessageLogic_event_DecodeMsg_2_11(int ret, int opt, CurrRoomInfo roomInfo, string desc)
	{
		// Only the combination ret 1 with opt 2 hides the main panel, countdown and tip; any other
		// result is ignored.
		if (ret == 1 && opt == 2)
		{
            UIMainOper.Self.Hide();
            UIDaojishi.Self.Hide();
            UIFrmTips.Self.HideTip();
		}
	}

	private void MessageLogic_event_ChangeDeskColor(byte type, int index)
	{
		playerDeskPai.SetBackColor(index);
		playerHandsPai.SetBackColor(index);
		playerDachupai.SetBackColor(index);
		playerCpgPai.SetBackColor(index);
		playerBuhuaPai.SetBackColor(index);
	}

	private void MessageLogic_event_DeskPlayerChangeInfo(Player p, int type)
	{
		switch ((DeskPlayerChange)type) {
            case DeskPlayerChange.State:
                // A State change hides the info of other seats only; any other change type shows
                // info for any seat, including seat 0.
                if (p.PlayerIndex != 0) {
                    UIUserInfo.Self.HideUser(p.PlayerIndex);
                }
                break;
            default:
                UIUserInfo.Self.ShowUserInfo(p.PlayerIndex);
                break;
		}
	}

	private void MessageLogic_event_Desk(int type, string desc)
	{
		switch ((DeskEnum)type)
		{
            case  DeskEnum.Zhunbei:
                // When MessageLogic.G_SuanFenOverState equals 8, the same SendMsg_4_1(true) used
                // for StartGame is sent before the panels are updated.
                if (MessageLogic.G_SuanFenOverState == 8)//大局结束检测
                {
                    GameMsg.Self.SendMsg_4_1(true);
                }
				if (Desk.DeskType == DeskType.Normal) {
					UIMainOper.Self.Hide();
					UIFrmTips.Self.HideTip();
				} else {
                    UIFrmTips.Self.ShowTip((int)UIFrmTips.TIPTYPE.NOGAMBEGIN, 0f);//"等待玩家准备开始,快去祭邀好友吧!"
					UIMainOper.Self.ShowGameOper(1);
				}
                break;
            case DeskEnum.StartGame:
                GameMsg.Self.SendMsg_4_1(true);//开始
                break;
            case DeskEnum.Full:
                if (CurrGameState != (int)gameState.SUANFEN) {
					UIMainOper.Self.ShowGameOper(1);
				}

				// A DeskPwd of 0 shows the TIME tip; any other password shows tip 4, both for 4
				// seconds.
				if (Desk.DeskPwd == 0)
				{
                    UIFrmTips.Self.ShowTip((int)UIFrmTips.TIPTYPE.TIME, 4f);
				}
				else
				{
                    UIFrmTips.Self.ShowTip(4, 4f);
				}

                break;
            case DeskEnum.Checkout:
                UIFrmTips.Self.ShowTip((int)UIFrmTips.TIPTYPE.NULL, -1f);//"游戏开始"
                UIMainOper.Self.Hide();
                break;
            default :
                break;
		}
	}

    

    /// <summary>
    /// Acts only when the hand allows discarding and the clicked tile has events enabled. It takes
    /// one of three paths. While choosing anpu tiles, a click toggles the tile in or out of Anpu.
    /// In liangpai mode without anpu, the click discards and lays down the rest. Otherwise it is a
    /// plain discard.
    /// </summary>
    private void Majiang_paiClick(Majiang mj)
    {
		if (playerHandsPai.CanChupai)
		{
			if (mj.EventsEnable) {
				//选择暗铺吃的牌
				if (isliangpaiing) {
					//通过来判断是否处于暗铺
					if (isAnpuing) {
						// An unselected tile is added; clicking it again, now selected, takes the
						// removal branch, so one value can be toggled back and forth.
						if(!mj.ISelected){
							playerHandsPai.AnpupaiClick(mj.PaiVal,true);
							Anpu.Add(mj.PaiVal);
							//剩余牌改变的
							mjHelper.CanAnpu();
							// After each change, every visible tile is disabled and tinted, then
							// only the values listed in the recomputed canAnpu are re-enabled and
							// recoloured.
							foreach(Majiang m in playerHandsPai.MyPaiArr){
								if(m.Visible){
									m.EventsEnable=false;
									m.ChangeColor(PaiArr.col_Tingpai);
									if(canAnpu.Contains(m.PaiVal)){
										m.EventsEnable=true;
										m.ReColor();
									}
								}
							}
						}else{
							//撤销之前暗铺的
							foreach(byte b in Anpu){
								// Only the first matching value is removed; the break is required
								// because removing from a list while enumerating it makes the next
								// MoveNext throw.
								if(b==mj.PaiVal){
									Anpu.Remove(b);
									break;
								}
							}
							playerHandsPai.AnpupaiClick(mj.PaiVal,false);
							mjHelper.CanAnpu();
							foreach(Majiang m in playerHandsPai.MyPaiArr){
								if(m.Visible){
									m.EventsEnable=false;
									m.ChangeColor(PaiArr.col_Tingpai);
									if(canAnpu.Contains(m.PaiVal)){
										m.EventsEnable=true;
										m.ReColor();
									}
								}
							}
						}
					} else {
						// The discard is sent first; the laid-down tiles, minus one copy of the
						// discarded value, follow with the Anpu count cast to a byte.
						Anpu.Sort();
						GameMsg.Self.SendMsg_4_21(PaiOper.OPER_CHUPAI, mj.PaiVal);
						// 剩余牌打在桌上!
						List<byte> lpaiArr = playerHandsPai.Liangpai();
						lpaiArr.Remove(mj.PaiVal);
						//在这里还原可以烈到Flag值,便于在后面判断打一张牌之后,能否烈到
                        canliangdao=false;
						//将还暗铺已经执行
						isliangpaiing=false;
						LiangDapai=true;
                        GameMsg.Self.SendMsg_4_13(lpaiArr, (byte)Anpu.Count);
						UIOperHelper.Self.Hide();

						// The local discard is animated here at once; G_Oper skips the CHUPAI
						// animation for seat 0, so it is not played twice.
						StartCoroutine(playDapaiAni(0, mj.PaiVal));

						SoundHelper.Self.PlaySound("mouseClick", SoundType.majiangSound);
					}
				} else {
					//发送YC报文给server端
					GameMsg.Self.SendMsg_4_21(PaiOper.OPER_CHUPAI, mj.PaiVal);
					UIOperHelper.Self.Hide();
					
					StartCoroutine(playDapaiAni(0, mj.PaiVal));

					SoundHelper.Self.PlaySound("mouseClick", SoundType.majiangSound);
				}
			}
		}
    }

    /// <summary>
    /// 获取最左的牌
    /// </summary>
    /// <param name="playerindex">玩家编号</param>
    /// <returns>牌对象</returns>
    public Majiang GetFarLeftPai(byte playerindex) 
         
    {
        // Delegates to the buhua component, while GetFarRightPai below delegates to the hands
        // component.
        return playerBuhuaPai.GetFarPai(playerindex);
    }

    /// <summary>
    /// 获取最右侧牌
    /// </summary>
    /// <param name="playerindex">玩家编号</param>
    /// <returns>牌对象</returns>
    public Majiang GetFarRightPai(byte playerindex) 
    {
        return playerHandsPai.GetFarPai(playerindex);
    }

    /// <summary>
    /// 倒计时结束，计算出之前的所有牌，如果登计时之前处理了牌则还原，如果没有就推送一张牌
    /// </summary>
    public void DaojishiOver() 
    {
        // On timeout, any half-finished liangpai/anpu choice is dropped. Flags are cleared, both
        // lists are emptied, and visible tiles are deselected, enabled and recoloured. A random
        // hand tile then goes through Majiang_paiClick. Because the reset turns liangpai mode off,
        // that tile takes the plain discard path, still subject to the CanChupai and EventsEnable
        // checks.
        if (isliangpaiing) {
            isliangpaiing=false;
            isAnpuing=false;
            Anpu.Clear();
            canAnpu.Clear();

            foreach (Majiang m in playerHandsPai.MyPaiArr) {
                if (m.Visible) {
                    if (m.ISelected) {
                        m.ISelected=false;
                    }
                    m.EventsEnable=true;
                    m.ReColor();
                }
            }
        }
        Majiang_paiClick(playerHandsPai.GetMyHandRandomPai());
    }





    /// <summary>
    /// Hover is ignored during anpu selection because ISelected then marks chosen anpu tiles, and
    /// paiClick reads it to decide add or remove.
    /// </summary>
    private void Majiang_paiMouseIn(Majiang mj)
    {
        if (isAnpuing==false) {
            // 鼠标覆盖手里的牌上时，显示此牌的效果
            mj.ISelected=true;
            playerDachupai.FindPaiChangecol(mj.PaiVal);
            playerCpgPai.FindPaiChangecol(mj.PaiVal);
            playerBuhuaPai.FindPaiChangecol(mj.PaiVal);
            playerDeskPai.FindPaiChangecol(mj.PaiVal);
            SoundHelper.Self.PlaySound("mouseIn", SoundType.majiangSound);
        }
    }

	private void Majiang_paiMouseOut(Majiang mj)
    {
        if (isAnpuing==false) {
            mj.ISelected=false;
        }
    }


    public bool init;

    /// <summary>
    /// G_Begin clears none of these lists or flags, so this reset is what keeps notBugang, Anpu,
    /// Liangdao, the haidilao flag and CaifuPower from carrying into the next round.
    /// </summary>
    public void G_Init()
	{
		init = true;

        currGameState=(int)gameState.INTT;
        playerDeskPai.Init();
        playerHandsPai.Init();
        playerDachupai.Init();
        playerCpgPai.Init();
        playerBuhuaPai.Init();
        mjHelper.Init();
        UIOperHelper.Self.Init();

        CaifuPower=1;
        flgHaidilaoqian=false;
        notBugang.Clear();
        canAnpu.Clear();
        Anpu.Clear();
        for(int i=0;i<3;i++){
            Liangdao[i]=false;
        }

        canliangdao=false;
        isliangpaiing=false;
        isAnpuing=false;
        isReconcet=false;
        //重置几个数值 
        init=false;
        

        DeskShowOper.Self.Init();

        UILaizi.Self.Hide();
    }

    /// <summary>
    /// 玩家准备
    /// </summary>
    /// <param name="playerindex"></param>
    /// <param name="state"></param>
    public void G_PlayerReady(byte playerindex, byte state)
    {
        Desk.Players[playerindex].State=state;
    }


    /// <summary>
    /// 开始游戏，播放动画
    /// </summary>
    /// <param name="zhuangIdx">庄家id</param>
    /// <param name="saizi">骰子两颗数字</param>
    /// <param name="paiArr">牌</param>
	public void G_Begin( byte zhuangIdx, byte[] saizi, List<byte> paiArr)
	{
		// paiArr must be non-empty; its last element becomes lastpaival for the first G_Qipai
		// check.
		lastpaival = paiArr[paiArr.Count - 1];
		MessageLogic.OnGameStart();//游戏开始之前需要重置一些数据,调用此委托
		UIMainOper.Self.Hide();
        UIFrmTips.Self.HideTip();

        //背景音乐降低
        SoundHelper.Self.SetSmoothSound(SoundType.backSound, 0.5f, 100);

        // The phase switches to BEGIN before mjHelper receives the hand, and the deal animation
        // only starts after the hand component has the tiles.
        currGameState = (int)gameState.BEGIN;
        mjHelper.AddPai(paiArr);
        playerDeskPai.SetSaiziArr(zhuangIdx,saizi);
        playerHandsPai.SetPlayerHandsPai(0, paiArr);
        StartCoroutine(playFapaiAni(zhuangIdx, saizi));
		DeskShowOper.Self.ShowSeat(zhuangIdx);
        
    }



    /// <summary>
    /// 翻皮子
    /// </summary>
    /// <param name="pizi"></param>
    /// <param name="laiziArr"></param>
	public void G_Fanlaizi(byte pizi, List<byte> laiziArr, List<byte> gangArr)
	{
		// laiziArr must have at least one entry for the UI; the multiplier shown is the current
		// CaifuPower, which is 1 after G_Init unless G_SetCaifu ran earlier.
		mjHelper.SetLaizi(laiziArr, gangArr);
        LaiziArr=laiziArr;
        PiziArr=gangArr;
		UILaizi.Self.SetLaizi(laiziArr[0]);
        UILaizi.Self.SetBeilv(CaifuPower);
		StartCoroutine(playFanlaiziAni(pizi));
	}

    public int CaifuPower = 1;
    public  int Fangjiandijing=1;
    public  void G_SetCaifu(int caifu,int daipiao,int fangjiandijing){
        CaifuPower=caifu;
        Fangjiandijing=fangjiandijing;
    }

    public bool canhu=true;
    bool flgHaidilaoqian=false;

    /// <summary>
    /// 切牌
    /// </summary>
    /// <param name="playerIndex"></param>
    /// <param name="oper"></param>
    /// <param name="pai"></param>
    /// <param name="leftnum"></param>
    public void G_Qipai(byte playerIndex, PaiOper oper, byte pai,int leftnum)
    {

        // Only the local seat's non-zero tiles are recorded in mjHelper.
        if (playerIndex == 0 && pai != 0)
        {
            mjHelper.AddPai(oper,pai);
        }
        DeskShowOper.Self.ShowLeftPai(leftnum);
        // With leftnum 1 or 0 the flag becomes true and stays true until G_Init, so later zimo and
        // discard checks are told the wall is at its end.
        if (leftnum<2) {
            flgHaidilaoqian=true;//是否已经捞到海底前
        }
        // A pai of 0 skips the draw animation. For seat 0 the zimo check uses lastpaival, then
        // liangdao and the operation buttons are checked and an 8-second discard timer starts. Any
        // other value goes to playQipaiAni, which runs its own checks.
        if (pai == 0)
        {
            //管理自己的这方牌
            foreach (Majiang m in playerHandsPai.MyPaiArr)
				m.EventsEnable = true;
            if (playerIndex == 0){
                mjHelper.CheckOperZimo(lastpaival,flgHaidilaoqian);
                mjHelper.Checkliangdao();
                UIOperHelper.Self.CheckOper(false);
                UIDaojishi.Self.ShowOper((int)DaojishiType.CHUPAI, 8f);
            }
        }
        else
        {
            StartCoroutine(playQipaiAni(playerIndex, oper, pai));
        }
        DeskShowOper.Self.ShowOper(playerIndex);
    }


    /// <summary>
    /// 亮倒
    /// </summary>
    /// <param name="playerIndex"></param>
    /// <param name="seepai"></param>
    /// <param name="annum"></param>
    public void G_LiangDao(byte playerIndex, List<byte> seepai, byte annum)
    {
        StartCoroutine(playLiangdaoAni(playerIndex, seepai, annum));
    }


    /// <summary>
    /// 玩家操作
    /// </summary>
    /// <param name="playerIndex"></param>
    /// <param name="oper"></param>
    /// <param name="pai"></param>
    /// <param name="hold"></param>
    public void G_Oper(byte playerIndex, PaiOper oper, byte pai, byte hold)
    {
        // For the local seat, a peng's count check runs before mjHelper.Oper records the
        // operation.
        UIDaojishi.Self.Hide();
        //我的操作,添加进入判断下一个操作列表里面
        if (playerIndex == 0)
        {
            //操作之后啊可以胡牌
            canhu = true;
            //通过判断碰牌之后的牌是否是可以补杠的牌	
            if (oper == PaiOper.OPER_PENG)
            {
                if (mjHelper.CheckPaicount(pai, 3))
                {
                    notBugang.Add(pai);
                }
            }
            mjHelper.Oper(oper, pai);
        }
        //操作特效和音效的那播放
        EffectHelper.Self.ShowOperEffect(playerIndex, oper);
        SoundHelper.Self.OperPaiSound(playerIndex, oper, pai);
        //操作之后换座的显示要管理
        DeskShowOper.Self.ShowOper(playerIndex);
        // The gang variants also show gang scoring before the shared chi/peng/gang animation.
        // TING, JIABEI and ZHAHU only get the effect and sound above.
        switch (oper)
        {
            case PaiOper.OPER_CHUPAI://出牌肯定一开始是我自己先出，其他人再随着服务器端出的牌会有一个下落的过程
                if (playerIndex != 0)
                {
                    StartCoroutine(playDapaiAni(playerIndex, pai));
                }
                break;
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
            case PaiOper.OPER_PENG:
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
                if(oper==PaiOper.OPER_MGANG ||oper==PaiOper.OPER_BGANG||oper==PaiOper.OPER_AGANG){
                    UISuanfen.Self.ShowGangfen(playerIndex, oper, hold, Fangjiandijing);
                }
                StartCoroutine(playOperAni(playerIndex, oper, pai));
                break;
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
            case PaiOper.OPER_BUHUA:
                StartCoroutine(playLzgangAni(playerIndex, oper, pai));
                break;
            case PaiOper.OPER_TING:
                break;
            case PaiOper.OPER_JIABEI:
                break;
            case PaiOper.OPER_HU:
                // On a hu, every own tile is disabled and the visible ones are turned to 3D before
                // the hand plays the hu display.
                foreach (Majiang m in playerHandsPai.MyPaiArr)
                {
                    m.EventsEnable = false;
                    if (m.Visible)
                        m.To3D = true;
                }
                playerHandsPai.PlayerHu(playerIndex);
                break;
            case PaiOper.OPER_ZHAHU:
                break;
        }
    }



    /// <summary>
    /// 大局结束
    /// </summary>
    /// <param name="sf"></param>
    public void G_Suanfen(RetSuanfen sf)
    {
        MessageLogic.OnGameSuanFen();
        currGameState=(int)gameState.SUANFEN;

        UIMainOper.Self.Hide();//拿到之前保证39.35倒计时隐藏

        StartCoroutine(playSuanfenAni(sf));
    }

    /// <summary>
    /// 断线重连
    /// </summary>
    /// <param name="hands"></param>
    /// <param name="mypai"></param>
    /// <param name="leftNum"></param>
    /// <param name="zhuangidx"></param>
    /// <param name="saizi"></param>
    /// <param name="pizi"></param>
    /// <param name="laiziArr"></param>
    /// <param name="gangArr"></param>
    /// <param name="caifu"></param>
    /// <param name="fangjiandijing"></param>
    /// <param name="dachuArr"></param>
    /// <param name="waitfor"></param>
    /// <param name="lastpai"></param>
    public void G_ReConnect(byte[] hands,List< byte> mypai, byte leftNum, byte zhuangidx, byte[] saizi,
	byte pizi, List<byte> laiziArr, List<byte> gangArr, int caifu, int fangjiandijing, List<byte[]> dachuArr,
	byte waitfor,byte lastpai)
	{
		// Rebuilds the table from the operation history. Each dachuArr entry holds operation, site
		// id and tile at indexes 0, 1 and 2. An entry whose operation is 0 is skipped. Multi-tile
		// operations zero the operation byte of their follow-up entries, which also changes the
		// caller's arrays. Chi and peng need two following entries, and MGANG and AGANG need
		// three, or indexing throws.
		int cnt = dachuArr.Count;
		int gcnt = 0;
		
        isReconcet=true;
        LaiziArr=laiziArr;
        PiziArr=gangArr;
		CaifuPower = caifu;
		Fangjiandijing = fangjiandijing;
		MessageLogic.OnGameStart();
		UIMainOper.Self.Hide();
		UIFrmTips.Self.HideTip();

		DeskShowOper.Self.ShowSeat(zhuangidx);

        //PlayerIndex吃碰杠牌
        List<byte>[] cpglist = new List<byte>[4];
		//PlayerIndex打出牌
		List<byte>[] dalist = new List<byte>[4];
		//PlayerIndex补花牌
		List<byte>[] bhlist = new List<byte>[4];
		//PlayerIndex操作类型牌
		List<PaiOper>[] oplist = new List<PaiOper>[4];
        // Slots 0 to 2 are allocated and slot 3 stays null; the loop below indexes these arrays
        // only through ts_playidx.
        for (int i=0;i<3;i++)
        {
            cpglist[i] = new List<byte>();
            dalist[i] = new List<byte>();
            bhlist[i] = new List<byte>();
            oplist[i] = new List<PaiOper>();

        }

		// Translates site ids 0 to 2 into player indexes, so every site id in the history must be
		// in that range.
		byte[] ts_playidx = new byte[3];
        for (byte i = 0; i < 3; ++i)
        {
            ts_playidx[i] = Desk.GetPlayerIndexBySiteId(i);
        }
        for (int i = 0; i < cnt; ++i)
        {
            if (dachuArr[i][0] > 0)
            {
                PaiOper oper = (PaiOper)dachuArr[i][0];
                byte idx1 = ts_playidx[dachuArr[i][1]], idx2;
                byte paiVal = dachuArr[i][2];
                switch (oper)
                {
                    case PaiOper.OPER_CHUPAI:
                        dalist[idx1].Add(paiVal);
                        break;
                    case PaiOper.OPER_CHI_L:
                    case PaiOper.OPER_CHI_M:
                    case PaiOper.OPER_CHI_R:
                    case PaiOper.OPER_PENG:
                        // The owner of a chi or peng is taken from the next entry. The stored tile
                        // is the smallest of the three values: a chi of 5 with 4 and 6 is stored
                        // as 4.
                        idx2 = ts_playidx[dachuArr[i + 1][1]];//操作碰的牌是杠牌的话有四个元素,但是吃碰的话就只有二个元素
                        byte tsPaiVal = paiVal;
                        if (dachuArr[i + 1][2] < tsPaiVal)
                        {
                            tsPaiVal = dachuArr[i + 1][2];
                        }
                        if (dachuArr[i + 2][2] < tsPaiVal)
                        {
                            tsPaiVal = dachuArr[i + 2][2];
                        }
                        cpglist[idx2].Add(tsPaiVal);
                        oplist[idx2].Add(oper);
                        dachuArr[i + 1][0] = 0;
                        dachuArr[i + 2][0] = 0;
                        break;
                    case PaiOper.OPER_MGANG:
                        idx2 = ts_playidx[dachuArr[i + 1][1]];
                        cpglist[idx2].Add(paiVal);
                        oplist[idx2].Add(oper);
                        dachuArr[i + 1][0] = 0;
                        dachuArr[i + 2][0] = 0;
                        dachuArr[i + 3][0] = 0;
                        // Gang, pizi, laizig and buhua entries are counted in gcnt, which is
                        // passed to the desk component below.
                        gcnt++;
                        break;
                    case PaiOper.OPER_BGANG:
                        cpglist[idx1].Add(paiVal);
                        oplist[idx1].Add(oper);
                        gcnt++;
                        break;
                    case PaiOper.OPER_AGANG:
                        cpglist[idx1].Add(paiVal);
                        oplist[idx1].Add(oper);
                        dachuArr[i + 1][0] = 0;
                        dachuArr[i + 2][0] = 0;
                        dachuArr[i + 3][0] = 0;
                        gcnt++;
                        break;
                    case PaiOper.OPER_PIZI:
                    case PaiOper.OPER_LAIZIG:
                    case PaiOper.OPER_BUHUA:
                        bhlist[idx1].Add(paiVal);
                        gcnt++;
                        break;
                    default:
                        break;
                }
            }
        }

        // endIdx stays 100 unless waitfor is above 1, in which case it is the player index of the
        // last history entry's site.
        byte endIdx = 100;
        if (waitfor > 1)
        {
            endIdx = ts_playidx[dachuArr[dachuArr.Count - 1][1]];
        }
        playerHandsPai.ReConncet(hands, mypai);
		playerCpgPai.ReConnect(cpglist, oplist);
		playerBuhuaPai.ReConncet(bhlist);
		playerDeskPai.ReConncet(zhuangidx, saizi, leftNum,gcnt, pizi);
		playerDachupai.ReConncet(dalist, endIdx);
		mjHelper.ReConncet(laiziArr, PiziArr, mypai, cpglist[0], oplist[0]);
		UILaizi.Self.SetBeilv(caifu);
		UILaizi.Self.SetLaizi(laiziArr[0]);
		UILaizi.Self.ReShow();
        ReconcetMopai=lastpai;
        // Waiting for OPER starts an 8-second discard timer; waiting for CHUPAI immediately sends
        // a GUO with tile 0.
        if (waitfor==(int)WAITING_FOR.OPER)
        {
            UIDaojishi.Self.ShowOper((int)DaojishiType.CHUPAI, 8f);
        }else if (waitfor==(int)WAITING_FOR.CHUPAI)
        {
            GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0);
        }

    }

    /// <summary>
    /// 大局算分动画
    /// </summary>
    /// <param name="sf"></param>
    /// <returns></returns>
    System.Collections.IEnumerator playSuanfenAni(RetSuanfen sf)
	{
		// The winning path waits 1.5 s. It reveals the winners' hands, waits 1 s, fades the music
		// to 0, waits 1 s, then reveals every non-winner. After 0.5 s more and the sound, plus 1
		// s, the panel appears: 5 s in all. The huangzhuang path turns own tiles to 3D and reveals
		// all three seats at once, reaching the panel after 3 s.
		yield return new WaitForSeconds(1.5f);
		if (sf.ishuangzhuang == false)
		{
			for (byte i = 0; i < sf.WinerIndex.Count; ++i)
			{
				//胡牌玩家翻手牌
				playerHandsPai.playhuDaoPaiAnim(sf.WinerIndex[i]);
			}
			yield return new WaitForSeconds(1f);

            SoundHelper.Self.SetSmoothSound(SoundType.backSound, 0f, 100);
            yield return new WaitForSeconds(1f);
            
            for (byte i = 0; i < 3; ++i)
			{
				// WinerIndex is scanned for each seat, so a seat listed twice is still treated as
				// a single winner.
				bool iswinner = false;
				foreach(byte b in sf.WinerIndex)
				{
					if (b == i)
						iswinner = true;
				}
				if (!iswinner)
				{
					playerHandsPai.playhuDaoPaiAnim(i);
				}
			}
		}
		else
        {
			foreach (Majiang m in playerHandsPai.MyPaiArr)
			{
				if (m.Visible)
					m.To3D = true;
            }

            for (byte i = 0; i < 3; ++i)
			{
                playerHandsPai.playhuDaoPaiAnim(i);
			}
		}
		yield return new WaitForSeconds(0.5f);

        SoundHelper.Self.PlaySound("hupai", SoundType.uiSound);
		yield return new WaitForSeconds(1.0f);

		UISuanfen.Self.ShowSuanfen(sf, false);
	}

    public void G_SetLeftPai(List<byte>[] PlayerHandpai, List<byte>[] PlayeragangPai, List<byte> DeskPai, List<byte>[] PlayeranpuPai, byte[] hupaival)
    {
        playerDeskPai.SetLeftPai(DeskPai);
        playerHandsPai.SetLeftPai(PlayerHandpai, PlayeranpuPai, hupaival);
        playerCpgPai.SetLeftPai(PlayeragangPai);
    }

    public void G_Huangzhuang()
	{
		UIMainOper.Self.Hide();

		StartCoroutine(huanzhaung());
	}

    /// <summary>
    /// 荒庄动画
    /// </summary>
    /// <returns></returns>
    IEnumerator huanzhaung()
    {
        // Visible own tiles turn 3D and the effect plays. After 3 s the hands fall, and after 2 s
        // plus one frame (yield return 1 waits a frame) the draw settlement panel opens with no
        // score data.
        foreach (Majiang m in playerHandsPai.MyPaiArr){
            if (m.Visible){
                m.To3D = true;
            }
        }
        EffectHelper.Self.ShowEffect(EffectNameIndex.Huang, gameObject.transform, 5f);
		yield return new WaitForSeconds(3f);
        playerHandsPai.PlayDaoPaiAnim(10);
        yield return new WaitForSeconds(2f); 
        yield return 1;
        UISuanfen.Self.ShowSuanfen(null, true);
    }

    // 发牌动画
    IEnumerator playFapaiAni(byte zhuangIdx, byte[] saizi)
	{
		// The legacy animation property plays a clip on this GameObject, so it needs an Animation
		// component holding DeskAni1. Dealing starts after 0.5 s, 1.2 s and 1.5 s waits.
		float aniDeltaTime = 0.1f;

		//牌桌出现,播放上牌音效
		SoundHelper.Self.PlaySound("begin", SoundType.deskSound);
		//play抽出，摔下动画
		animation.Play("DeskAni1");
		yield return new WaitForSeconds(0.5f);
		playerDeskPai.Show();
        
        yield return new WaitForSeconds(1.2f);
        //播放骰子动画
        Saizi.Self.Play(saizi[0], saizi[1], 1.5f);
        SoundHelper.Self.PlaySound("saizi", SoundType.deskSound);
		yield return new WaitForSeconds(1.5f);
		// Three rounds of 4 tiles to each seat fill hand slots starting at 1, 5 and 9. The seat
		// advances mod 3 from the dealer. After 9 steps it is back on the dealer: dealer 1 goes
		// 1,2,0,1,2,0,1,2,0, then 1 again.
		for (int i = 0; i < 3; ++i)
		{
			for (int j = 0; j < 3; ++j)
			{
				playerDeskPai.Fapai(4, true);
				playerHandsPai.Fapai(zhuangIdx, i * 4 + 1, 4);
				zhuangIdx = ((byte)((zhuangIdx + 1) % 3));
				yield return new WaitForSeconds(aniDeltaTime);
			}
		}

		//补牌
		playerDeskPai.Fapai(0);
		playerDeskPai.Fapai(3);
		playerHandsPai.Fapai(zhuangIdx, 13, 1);
		playerHandsPai.Fapai(zhuangIdx, 0, 1);
		zhuangIdx = ((byte)((zhuangIdx + 1) % 3));
		yield return new WaitForSeconds(aniDeltaTime);
		for (int i = 0; i < 2; ++i)
		{
			playerDeskPai.Fapai(1, true);
			playerHandsPai.Fapai(zhuangIdx, 13, 1);
			zhuangIdx = ((byte)((zhuangIdx + 1) % 3));
			yield return new WaitForSeconds(aniDeltaTime);
        }
        GameMsg.Self.SendMsg_4_10();

	}

    /// <summary>
    /// 翻皮子动画
    /// </summary>
    /// <returns></returns>
	IEnumerator playFanlaiziAni(byte pizi)
    {
        // The laizi flags are set before sorting, so the sort after 0.5 s can place them.
        // SendMsg_4_11 goes out 3.5 s after the start.
        playerHandsPai.SetLaiziFlg(0);
        yield return new WaitForSeconds(0.5f);
        playerHandsPai.SortHandsPai(0, true);
		UILaizi.Self.ShowLaizi();
		yield return new WaitForSeconds(2.5f);
        UILaizi.Self.ShowBeilv();
		yield return new WaitForSeconds(0.5f);
		GameMsg.Self.SendMsg_4_11();
    }
    
	IEnumerator playQipaiAni(byte palyeridx,PaiOper oper, byte pai)
	{
        //桌子上出牌往中间移动
		playerDachupai.Mid2Desk();
		float aniDeltaTime = 0.5f;
        // yield return 1 waits one frame, after the discard is moved to the middle, before any
        // drawn tile is placed.
        yield return 1;
        if(oper==PaiOper.OPER_ZHUA){
            playerDeskPai.Fapai(1, true);
            playerHandsPai.Qipai(palyeridx,oper, pai);
        }else if(oper == PaiOper.OPER_HAIDILAO){
            playerDeskPai.Fapai(1, true);
            playerHandsPai.Qipai(palyeridx, oper, pai);
            if(palyeridx==0){
                foreach(Majiang m in playerHandsPai.MyPaiArr){
                    m.EventsEnable=false;
                }
            }
        }else if(oper==PaiOper.OPER_MGANG|| oper == PaiOper.OPER_BGANG||oper == PaiOper.OPER_AGANG||oper == PaiOper.OPER_BUHUA)
        {
            playerDeskPai.Fapai(1, false);
            playerDeskPai.UpdateLaiziPos(true);
            playerHandsPai.Qipai(palyeridx, oper, pai);
            if(palyeridx==0){
                foreach(Majiang m in playerHandsPai.MyPaiArr){
                    m.EventsEnable=false;
                }
                yield return new WaitForSeconds(0.3f);
            }
        }


		if (palyeridx == 0)//自己
        {
            //切牌之后操作之后都是可以胡牌的
            canhu = true;

            // A haidilao draw only checks that tile and shows buttons with true. Every other draw
            // checks the liang gang when already liangdao, then zimo, then liangdao eligibility
            // when not yet liangdao.
            if (oper==PaiOper.OPER_HAIDILAO) {
                mjHelper.CheckHaidinao(pai);
                UIOperHelper.Self.CheckOper(true);
            }else{
                if(Liangdao[0]){
                    mjHelper.CheckLiangGang(true, pai);
                }
                mjHelper.CheckOperZimo(pai, flgHaidilaoqian);
                if(Liangdao[0]==false){
                    mjHelper.Checkliangdao();
                }
                UIOperHelper.Self.CheckOper(false);
                // Timer length depends on state. Not liangdao gives 12 s. Liangdao with no pending
                // operation in MJHelper.CurrOper gives 0.5 s, otherwise 8 s. When canliangdao was
                // set it is 20 s.
                if(canliangdao==false){
                    if(Liangdao[0]==false){
                        //计时
                        UIDaojishi.Self.ShowOper((int)DaojishiType.CHUPAI, 12f);
                    }
                    else if(MJHelper.CurrOper.Count==0){
                        UIDaojishi.Self.ShowOper((int)DaojishiType.CHUPAI,0.5f);
                    }else{
                        UIDaojishi.Self.ShowOper((int)DaojishiType.CHUPAI, 8f);
                    }
                }else{
                    //具体是几秒时间也是有讲究的
                    UIDaojishi.Self.ShowOper((int)DaojishiType.CHUPAI,20f);
                }
				yield return new WaitForSeconds(0.2f);
				// The first element of MyPaiArr is enabled in every case; the rest are enabled
				// only when the local seat has not liangdao'd.
				playerHandsPai.MyPaiArr[0].EventsEnable = true;
                if(Liangdao[0]==false){
                    foreach (Majiang m in playerHandsPai.MyPaiArr)  {
                        m.EventsEnable = true;
                    }
                }
			}
		}
	}

    /// <summary>
    /// 玩家操作动画   亮倒的牌是可见的牌
    /// </summary>
    /// <param name="playIndex"></param>
    /// <param name="oper"></param>
    /// <param name="pai"></param>
    /// <returns></returns>
    IEnumerator playOperAni(byte playIndex, PaiOper oper, byte pai)
	{
        // After a seat that has liangdao'd makes an AGANG or MGANG, up to four copies of the tile
        // leave its visible list. Each List.Remove takes one copy and ignores absent ones. The
        // rest is recounted for Getcanhu. Example: visible 3,3,3,3,7,8 with a gang on 3 leaves
        // 7,8, giving counts[7]=1 and counts[8]=1.
        if (oper==PaiOper.OPER_AGANG|| oper==PaiOper.OPER_MGANG) {
            if (Liangdao[playIndex])
            {
                if (Allseenum[playIndex].Contains(pai))
                {
                    Allseenum[playIndex].Remove(pai);
                    Allseenum[playIndex].Remove(pai);
                    Allseenum[playIndex].Remove(pai);
                    Allseenum[playIndex].Remove(pai);
                }

                byte[] m_cntString = new byte[CNT_STRING_MAX_MAJIANG];
                foreach (byte p in Allseenum[playIndex])
                {
                    m_cntString[p]++;
                }
                List<byte> getcanhu = mjHelper.Getcanhu(m_cntString);
                if (getcanhu != null)
                {
                    //顺序按照吃柜的顺序来
                    UIOperHelper.Self.Allhuarr[playIndex].Clear();
                    UIOperHelper.Self.Allhuarr[playIndex] = getcanhu;
                }
            }
         
        }

        playerHandsPai.HideOperPai(playIndex, oper, pai);
		playerCpgPai.ShowOper(playIndex, oper, pai);
		playerHandsPai.SortHandsPai(playIndex, false);
		// A BGANG takes no discard, so only the other operations hide the discard display.
		if (oper != PaiOper.OPER_BGANG)
        {
			playerDachupai.Hide();
		}
		yield return 1;
		// After one frame, the local seat that may discard checks operations without hu, checks
		// liangdao only after a peng, and gets an 8-second timer. When another seat bgangs, the
		// local seat checks CheckOperQG against the current discard instead.
		if (playIndex == 0 && playerHandsPai.CanChupai)
        {
            mjHelper.CheckOperNoHu(flgHaidilaoqian);
            if(Liangdao[0]==false&&oper==PaiOper.OPER_PENG){
               mjHelper.Checkliangdao();
            }
            UIOperHelper.Self.CheckOper(false);
            //马上显示计时
            UIDaojishi.Self.ShowOper((int)DaojishiType.CHUPAI, 8f);
		}

        //如果是被人补杠	
        else if(playIndex != 0 && oper == PaiOper.OPER_BGANG)
		{
			mjHelper.CheckOperQG(PaiArr.CurrDachupai);
			UIOperHelper.Self.CheckOper(true);
		}
	}

    /// <summary>
    /// 打牌动画
    /// </summary>
    /// <param name="playIndex"></param>
    /// <param name="val"></param>
    /// <returns></returns>
    IEnumerator playDapaiAni(byte playIndex, byte val)
    {
        //播放出牌和手牌
        playerHandsPai.Chupai(playIndex, val);
        playerDachupai.Chupai(playIndex, val);
        SoundHelper.Self.playDapaiSound(val, Desk.Players[playIndex].SoundID);
        yield return new WaitForSeconds(0.1f);
		playerHandsPai.SortHandsPai(playIndex, playIndex!=0);//对方出牌，排序

        //如果不是自己打出的牌，检查是否可以吃杠碰
        if (playIndex != 0)
        {
            //通过亮倒了之后的牌，如果别人还没有杠，当你的手牌有四张，还可以提杠
            if (Liangdao[0])
            {
                // The liang gang check runs before the general operation check on the current
                // discard, and only after the local seat has liangdao'd.
                mjHelper.CheckLiangGang(false, val);
            }
            mjHelper.CheckOper(PaiArr.CurrDachupai, flgHaidilaoqian);
            UIOperHelper.Self.CheckOper(true);
        }
    }

    IEnumerator playLzgangAni(byte playIndex, PaiOper oper, byte pai)
	{
		// Pizi, laizi gang and buhua tiles leave the hand for the buhua row rather than the
		// chi/peng/gang row, then the hand is re-sorted.
		playerHandsPai.HideOperPai(playIndex, oper, pai);
		playerBuhuaPai.ShowOper(playIndex, oper, pai);
        playerHandsPai.SortHandsPai(playIndex, false);
		yield return 1;
	}

    /// <summary>
    /// 亮倒动画
    /// </summary>
    /// <param name="playerIndex"></param>
    /// <param name="seepai"></param>
    /// <param name="annum"></param>
    /// <returns></returns>
    IEnumerator playLiangdaoAni(byte playerIndex, List<byte> seepai, byte annum) 
    {
        //1.通知玩家亮倒
        EffectHelper.Self.ShowOperEffect(playerIndex, PaiOper.OPER_LIANGDAO);
        // The seat's visible list is replaced by a new list holding seepai, so a second liangdao
        // for the same seat replaces it rather than appending.
        Liangdao[playerIndex]=true;
        for(int i=0;i<3;i++){
           Allseenum[playerIndex]=new List<byte>();
        }

        foreach(byte b in seepai){
            Allseenum[playerIndex].Add(b);
        }
        // On reconnect for the local seat, Anpu is rebuilt from visible hand values that are
        // absent from seepai, not yet in Anpu, and not the reconnect draw. Example: seepai 1,2,3,
        // a hand of 1,2,3,9,9,5 and draw 5 gives Anpu 9.
        if (isReconcet && playerIndex == 0) {
            foreach(Majiang m in playerHandsPai.MyPaiArr){
                if (seepai.Contains(m.PaiVal) == false && m.Visible && Anpu.Contains(m.PaiVal) == false&&m.PaiVal!=ReconcetMopai)
                {
                    Anpu.Add(m.PaiVal);
                }
            }
            
        }
        playerHandsPai.changeHuase(playerIndex,annum);
        playerHandsPai.PlayPupaiAnim(playerIndex, seepai, annum);
        yield return new WaitForSeconds(2);

        // Two seconds after the lay-down animation starts, the shown tiles are counted by value
        // and the hu button appears only when Getcanhu returns a list.
        byte[] m_cntString = new byte[CNT_STRING_MAX_MAJIANG];
        foreach (byte p in seepai) {
            m_cntString[p]++;
        }
        List<byte> getcanhu=mjHelper.Getcanhu(m_cntString);
        if (getcanhu != null)
        {
            UIOperHelper.Self.ShowcanhuBtn(true, playerIndex, getcanhu);
        }

         
        
    }
}
