/*
 * Translates game messages with main command 4 between the network layer and the game logic. Start
 * subscribes DealGameMsg to MessageLogic.event_MessageArrivaled; it drops other main commands and
 * routes each known subcommand to a handler. The handlers read fields in wire order, convert site
 * ids to local player indices with Desk.GetPlayerIndexBySiteId, and pass the results to
 * GameRun.Self or another receiver. The SendMsg methods build outgoing packets with
 * InitMessageHead, write byte fields and hand them to MessageManage.SendMessage. Every read
 * consumes bytes, so unused fields are still read to keep the later fields aligned.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameMsg : MonoBehaviour
{
	private static GameMsg self = null;
	public static GameMsg Self
	{
		get 
		{
			return self;
		}
	}

	// Use this for initialization
	void Start ()
	{
		if(self == null) self = this;

		MessageLogic.event_MessageArrivaled += new Event_MessageArrivaled(DealGameMsg);
	}

	void DealGameMsg(MessageDate msg)
	{
		if(msg.MessageCmd != 4)
		{
			return;
		}

		// Subcommands not listed here are ignored.
		switch(msg.MessageSCmd)
		{
		case 1:
			DealMsg_4_1(msg);
			break;
		case 10:
			DealMsg_4_10(msg);
			break;
		case 11:
			DealMsg_4_11(msg);
			break;
		case 12:
			DealMsg_4_12(msg);
			break;
		case 13:
			DealMsg_4_13(msg);
			break;
		case 20:
			DealMsg_4_20(msg);
			break;
		case 21:
			DealMsg_4_21(msg);
			break;
		case 22:
			DealMsg_4_22(msg);
			break;
		case 49:
			DealMsg_4_49(msg);
			break;
		case 50:
			DealMsg_4_50(msg);
			break;
		case 60:
			DealMsg_4_60(msg);
			break;
		case 100:
			DealMsg_4_100(msg);
			break;
		}
	}

	public void SendMsg_4_1(bool isReady)
	{
		MessageDate msg = new MessageDate();
		MessageManage.InitMessageHead(msg,4,1);
		
		// Ready is sent as status 20 and not ready as 10.
		byte status = 10;
		if(isReady)
		{
			status = 20;
		}
		msg.WriteDate(status);
		
		MessageManage.SendMessage(msg);
	}
	/// <summary>
	/// 发送开局命令  41 10
	/// </summary>
	public void SendMsg_4_10()
	{
		MessageDate msg = new MessageDate();
		MessageManage.InitMessageHead(msg,4,10);
		
		byte siteid = Desk.GetMySiteID();
		msg.WriteDate(siteid);
		
		MessageManage.SendMessage(msg);
	}

	public void SendMsg_4_11()
	{
		MessageDate msg = new MessageDate();
		MessageManage.InitMessageHead(msg,4,11);
		
		byte siteid = Desk.GetMySiteID();
		msg.WriteDate(siteid);
		
		MessageManage.SendMessage(msg);
	}

	public void SendMsg_4_13(List<byte> Liangpai, byte annum)
	{
		MessageDate msg = new MessageDate();
		MessageManage.InitMessageHead(msg,4,13);
		
		byte b = 1;
		msg.WriteDate(b);
		
		byte siteId = Desk.GetMySiteID();
		msg.WriteDate(siteId);
		
		byte count = (byte)Liangpai.Count;
		msg.WriteDate(count);
		
		// Sort works in place, so the caller's list is reordered too.
		Liangpai.Sort();
		foreach(byte bb in Liangpai)
		{
			msg.WriteDate(bb);
		}

		// This is byte arithmetic: an annum of 2 is sent as 6, and values above 85 wrap around.
		annum*=3;
		msg.WriteDate(annum);//发送选中的暗杠
		
		MessageManage.SendMessage(msg);
	}

	public void SendMsg_4_21(PaiOper oper,byte pai)
	{
		MessageDate msg = new MessageDate();
		MessageManage.InitMessageHead(msg,4,21);
		
		byte siteId = Desk.GetMySiteID();
		msg.WriteDate(siteId);
		
		msg.WriteDate((byte)oper);
		msg.WriteDate(pai);
		msg.WriteDate((byte)0);
		
		MessageManage.SendMessage(msg);
	}

	public void SendMsg_4_22()
	{
		MessageDate msg = new MessageDate();
		MessageManage.InitMessageHead(msg,4,22);
		
		byte siteId = Desk.GetMySiteID();
		msg.WriteDate(siteId);
		msg.WriteDate((byte)0);//如果不是炸胡 则为0

		MessageManage.SendMessage(msg);
	}

	public void SendMsg_4_100()
	{
		MessageDate msg = new MessageDate();
		MessageManage.InitMessageHead(msg,4,100);
		msg.WriteDate((byte)1);//只有断线重连的时候才会发 发结算所有牌的数据包

		MessageManage.SendMessage(msg);
	}

	private void DealMsg_4_1(MessageDate msg)
	{
		byte desksiteid = msg.ReadByte();
		byte isready = msg.ReadByte();

		byte playerIndex = Desk.GetPlayerIndexBySiteId(desksiteid);
		
		GameRun.Self.G_PlayerReady(playerIndex,isready);
	}
	/// <summary>
	/// 处理开局发牌命令  41 10
	/// </summary>
	/// <param name="msg">Message.</param>
	private void DealMsg_4_10(MessageDate msg)
	{

		byte[] saizi = new byte[4];

		byte desksiteid = msg.ReadByte();
		byte zhuang = msg.ReadByte();
		saizi[0] = msg.ReadByte();
		saizi[1] = msg.ReadByte();
		saizi[2] = msg.ReadByte();
		saizi[3] = msg.ReadByte();

		// leftcount1 is read only to reach the tile count after it; leftcount2 tiles are then
		// read.
		byte leftcount1 = msg.ReadByte();
		byte leftcount2 = msg.ReadByte();
		List<byte> leftpais = new List<byte>();
		for(int i = 0;i < leftcount2;i++)
		{
			leftpais.Add(msg.ReadByte());
		}
		
		// Only the message whose seat maps to local index 0 starts the round; others are read and
		// dropped.
		byte siteindex = Desk.GetPlayerIndexBySiteId(desksiteid);
		byte zhuangindex = Desk.GetPlayerIndexBySiteId(zhuang);
		//必须是打乱的麻将出现在前面的只是开局展示的麻将而大部分的麻将是在四个玩家手里的
		//此处将剩下的麻将打乱
		if(siteindex == 0)
		{
			// Makes 100 random swaps, and skips them for 0 or 1 tiles. Random.Range(1,100) yields
			// 1 to 99, so with 10 tiles each index is that value % 10, from 0 to 9. Swapping a
			// slot with itself changes nothing.
			for(int j = 0; leftcount2 > 1 && j < 100;j++)
			{
				int a = Random.Range(1,100)%leftcount2;
				int b = Random.Range(1,100)%leftcount2;
				byte keepOneVar = leftpais[a];
				leftpais[a] = leftpais[b];
				leftpais[b] = keepOneVar;
			}
			GameRun.Self.G_Begin(zhuangindex,saizi,leftpais);
		}
	}
	/// <summary>
	/// 处理翻癞子的牌信息 41 11
	/// </summary>
	/// <param name="msg">Message.</param>
	private void DealMsg_4_11(MessageDate msg)
	{
		byte desk = msg.ReadByte();
		byte pizi = msg.ReadByte();
		List<byte> laiziArr = new List<byte>();
		byte pcount = msg.ReadByte();
		for(int i = 0;i < pcount;i++)
		{
			laiziArr.Add(msg.ReadByte());
		}

		List<byte> gangArr = new List<byte>();
		
		// Tiles already in the laizi list are read but left out of gangArr.
		byte lcount = msg.ReadByte();
		for(int i = 0;i < lcount;i++)
		{
			byte pai = msg.ReadByte();
			if(!laiziArr.Contains(pai))
			{
				gangArr.Add(pai);
			}
		}
		GameRun.Self.G_Fanlaizi(pizi,laiziArr,gangArr);
	}
	/// <summary>
	/// 设置财富 41 12
	/// </summary>
	/// <param name="msg">Message.</param>
	private void DealMsg_4_12(MessageDate msg)
	{
		int caifu = msg.ReadInt32();
		int daipiao = msg.ReadInt32();
		int fangjiandijing = msg.ReadInt32();
		// r4 is read only to consume the fourth field; the wire order is caifu, daipiao,
		// fangjiandijing.
		int r4 = msg.ReadInt32();
		GameRun.Self.G_SetCaifu(caifu,daipiao,fangjiandijing);
	}
	/// <summary>
	///如果玩家选择亮倒则通知其它玩家是否可以进行游戏 41 13
	/// </summary>
	/// <param name="msg">Message.</param>
	private void DealMsg_4_13(MessageDate msg)
	{
		byte desk = msg.ReadByte();
		byte player = msg.ReadByte();
		byte count = msg.ReadByte();
		List<byte> paiarrary = new List<byte>();
		for(int i = 0;i < count;i++)
		{
			paiarrary.Add(msg.ReadByte());
		}

		byte annum = msg.ReadByte();

		byte playerIndex = Desk.GetPlayerIndexBySiteId(player);

		GameRun.Self.G_LiangDao(playerIndex,paiarrary,annum);
	}
	/// <summary>
	/// 玩家请求出牌的回复 41 20
	/// </summary>
	/// <param name="msg">Message.</param>
	private void DealMsg_4_20(MessageDate msg)
	{
		byte desk = msg.ReadByte();
		// The operation is four bytes wide here, while subcommand 21 reads it as one byte.
		PaiOper oper = (PaiOper)msg.ReadInt32();
		byte pai = msg.ReadByte();
		//剩余牌数
		int leftnum = msg.ReadInt32();

		byte playerIndex = Desk.GetPlayerIndexBySiteId(desk);
		
		GameRun.Self.G_Qipai(playerIndex,oper,pai,leftnum);
	}
	/// <summary>
	/// 玩家请求出牌的返回 41 21
	/// </summary>
	/// <param name="msg">Message.</param>
	private void DealMsg_4_21(MessageDate msg)
	{
		byte desk = msg.ReadByte();
		PaiOper oper = (PaiOper)msg.ReadByte();
		byte pai = msg.ReadByte();
		byte hold = msg.ReadByte();

		byte playerIndex = Desk.GetPlayerIndexBySiteId(desk);
		
		GameRun.Self.G_Oper(playerIndex,oper,pai,hold);
	}
	/// <summary>
	/// 有玩家要胡 CMD_41_22 41 22
	/// </summary>
	/// <param name="msg">Message.</param>
	private void DealMsg_4_22(MessageDate msg)
	{
		byte siteId = msg.ReadByte();
		byte hupai = msg.ReadByte();
		// Only hupai and hutype are passed on; siteId and the other two fields are read and
		// dropped.
		long iRev1 = msg.ReadInt64();
		long hutype = msg.ReadInt64();
		long iRev3 = msg.ReadInt64();

		MJHelper.AskHuCallBack(hupai,hutype);
	}
	/// <summary>
	///  处理发送结算命令 CMD_41_49 41 49
	/// </summary>
	/// <param name="msg">Message.</param>
	private void DealMsg_4_49(MessageDate msg)
	{
		byte count1 = msg.ReadByte();
		
		// Slots are indexed by player index, so a player index not below count1 aborts the whole
		// message without calling G_SetLeftPai. Seats that are not sent keep null lists.
		List<byte>[] paiarray = new List<byte>[count1];
		
		for(byte zuoweishu = 0; zuoweishu < count1; zuoweishu++)
		{
			byte siteIndex = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
			if(siteIndex >= paiarray.Length)
			{
				return;
			}
			paiarray[siteIndex] = new List<byte>();
			byte zuoweipaishu = msg.ReadByte();
			
			// Tiles arrive as (tile, repeat) pairs until the repeats add up to zuoweipaishu. With
			// 5 and the pairs (12,3),(15,2), the list is 12,12,12,15,15.
			for(byte paishu = 0;paishu < zuoweipaishu;)
			{
				byte pai = msg.ReadByte();
				byte pais = msg.ReadByte();
				for(int k = 0;k < pais;k++)
				{
					paiarray[siteIndex].Add(pai);
				}
				paishu = (byte)(paishu + pais);
			}
		}
		byte leftcount1 = msg.ReadByte();
		List<byte> leftpai = new List<byte>();
		for(int i = 0;i < leftcount1;i++)
		{
			leftpai.Add(msg.ReadByte());
		}
		byte useleftcount = msg.ReadByte();
		// The second per-seat block holds agang tiles, anpu tiles and one hupai byte per seat. It
		// is sized by useleftcount and indexed by player index, with the same early abort.
		List<byte>[] agangpais = new List<byte>[useleftcount];
		List<byte>[] anpupais = new List<byte>[useleftcount];
		byte[] hupaivals = new byte[useleftcount];
		for(byte zwcount = 0;zwcount < useleftcount; zwcount++)
		{
			byte desk = msg.ReadByte();
			byte siteIndex = Desk.GetPlayerIndexBySiteId(desk);
			if(siteIndex >= agangpais.Length)
			{
				return;
			}
			agangpais[siteIndex] = new List<byte>();
			anpupais[siteIndex] = new List<byte>();
			
			byte wcount = msg.ReadByte();
			for(int k = 0;k < wcount;k++)
			{
				agangpais[siteIndex].Add(msg.ReadByte());
			}
			
			byte wzhuapai = msg.ReadByte();
			for(int k = 0; k < wzhuapai;k++)
			{
				anpupais[siteIndex].Add(msg.ReadByte());
			}
			
			hupaivals[siteIndex] = msg.ReadByte();

		}

		GameRun.Self.G_SetLeftPai(paiarray,agangpais,leftpai,anpupais,hupaivals);
	}
	/// <summary>
	///  处理结算数据包 CMD_41_4_3 41 50
	/// </summary>
	/// <param name="msg">Message.</param>
	private void DealMsg_4_50(MessageDate msg)
	{
		byte distype = msg.ReadByte();
		byte gametype = msg.ReadByte();
		int fangjiandijing = msg.ReadInt32();
		int caifu = msg.ReadInt32();
		int daipiao = msg.ReadInt32();
		int fengdinglevel = msg.ReadInt32();
		int dands = msg.ReadInt32();
		byte hushu = msg.ReadByte();
		byte ispizigang = msg.ReadByte();
		byte phuleixing = msg.ReadByte();
		byte siteCount = msg.ReadByte();
		// Gang points are built per position in message order and allow at most three seats.
		long[]tempfen = new long[3];
		RetSuanfen suanfen = new RetSuanfen();
		suanfen.caifubeilv = caifu;
		suanfen.daipiao = daipiao;
		suanfen.fangjiandijing = fangjiandijing;
		suanfen.fengdinglevel = fengdinglevel;
		byte[]sitearray = new byte[siteCount];
		for(byte j = 0; j < siteCount; j++)
		{
			byte siteId = msg.ReadByte();
			byte zhuangjia = msg.ReadByte();
			
			sitearray[j] = Desk.GetPlayerIndexBySiteId(siteId);
			
			long huleixing = msg.ReadInt64();
			long tempgf_hu = msg.ReadInt64();
			long req3 = msg.ReadInt64();
			
			if(tempgf_hu != 0)
			{
				suanfen.WinerIndex.Add(sitearray[j]);
			}
			
			suanfen.Sethutype(huleixing,tempgf_hu,req3,sitearray[j]);
			suanfen.AllAddAniString(sitearray[j]);

			byte isliangdao = msg.ReadByte();
			if(isliangdao == 1)
			{
				suanfen.isliangdao[sitearray[j]] = true;
			}
			else
			{
				suanfen.isliangdao[sitearray[j]] = false;
			}
			long score = msg.ReadInt64();
			suanfen.defen[sitearray[j]] = score;
			// A seat whose coin, after adding score, falls under the room's minimum limit is
			// flagged in isdafei.
			long destcoin = Desk.Players[sitearray[j]].m_Coin0;
			long jiangchangMinCoin = Room.GetRoomTypeByRoomIndex(Room.currRoomInfo.roomIndex).LimitCoin[Room.currRoomInfo.coinType].limitMin;
			long aftercoin = destcoin + score;
			if(aftercoin < jiangchangMinCoin)
			{
				suanfen.isdafei[sitearray[j]] = true;
			}
			long gangfen = msg.ReadInt64();
			byte rev1 = msg.ReadByte();
			byte dianpaosite = msg.ReadByte();

			// The paying seat is recorded only when suanfen.isdianpao is already true, this seat
			// won, and the site id is below 3.
			if(suanfen.isdianpao && tempgf_hu != 0 && dianpaosite > -1 && dianpaosite < 3)
			{
				suanfen.dianpao = Desk.GetPlayerIndexBySiteId(dianpaosite);
			}
			byte rev2 = msg.ReadByte();
			byte lixingnum = msg.ReadByte();
			for(int k = 0;k < lixingnum;k++)
			{
				byte leixing = msg.ReadByte();
				byte targetsite = msg.ReadByte();
				byte pai = msg.ReadByte();
				byte supplementarysite = msg.ReadByte();
				// The multiplier is 2 to the power of pai, so pai 2 gives 4.
				int beishu = (int)Mathf.Pow(2,pai);
				// All four bytes are read before this skip, so skipped entries keep the stream
				// aligned. Entries for positions 3 and up are ignored, and so are type 1 entries
				// whose supplementarysite is 3 or more.
				if(j >= tempfen.Length || (leixing == 1 && supplementarysite >= tempfen.Length))
				{
					continue;
				}
				// Example with beishu 4, fangjiandijing 10 and caifu 1: type 1 moves 80 from
				// supplementarysite to this seat. Type 2 takes 80 from each other seat and gives
				// this seat 160, and type 3 takes 40 from each and gives 80. Other types change
				// nothing.
				if(leixing == 1)
				{
					tempfen[supplementarysite] -= beishu * fangjiandijing * 2 * caifu;
					tempfen[j] += beishu * fangjiandijing * 2 * caifu;
				}
				else
				{
					for(int i = 0;i < 3;i++)
					{
						if(i != j)
						{
							if(leixing == 2)
							{
								tempfen[i] -= beishu * fangjiandijing * 2 * caifu;
							}
							else if(leixing == 3)
							{
								tempfen[i] -= beishu * fangjiandijing * caifu;
							}
						}
					}
					if(leixing == 2)
					{
						tempfen[j] += beishu * fangjiandijing * 2 * 2 * caifu;
					}
					else if(leixing == 3)
					{
						tempfen[j] += beishu * fangjiandijing * 2 * caifu;
					}
				}

			}
			
			// The copy repeats after every seat, and sitearray entries not yet read are 0. Only
			// the pass after the last seat leaves final values for all seats.
			for(int i = 0;i < 3 && i < sitearray.Length;i++)
			{
				suanfen.gangfen[sitearray[i]] = tempfen[i];
			}
			byte bpaicount = msg.ReadByte();
			suanfen.baopaicount[sitearray[j]] = bpaicount;
		}
		// Names come from the first three local player slots.
		for(int i = 0;i < 3;i++)
		{
			suanfen.userNames[i] = Desk.Players[i].Nick;
		}
		
		GameRun.Self.G_Suanfen(suanfen);
	}
	/// <summary>
	///  断线重连的牌局数据 CMD_41_4_4_1 41 60
	/// </summary>
	/// <param name="msg">Message.</param>
	private void DealMsg_4_60(MessageDate msg)
	{
		// nothingFlag, rev1 and daipaio are read only to move past them.
		byte nothingFlag = msg.ReadByte();
		
		int fangjiandijing = msg.ReadInt32();

		int rev1 = msg.ReadInt32();

		int daipaio = msg.ReadInt32();

		byte[] pais = new byte[3];
		byte[] paiarrayNum = new byte[3];
		msg.ReadDate(ref pais);
		// Hand sizes arrive by site id 0 to 2 and are stored by player index, so paiarrayNum[0] is
		// the local player's.
		for(byte i = 0;i < 3;i++)
		{
			byte playerIndex = Desk.GetPlayerIndexBySiteId(i);
			paiarrayNum[playerIndex] = pais[i];
		}
		
		List<byte> mypai = new List<byte>();
		byte paishu = 0;
		// Only the local hand is sent as tiles, in the same (tile, repeat) pairs as subcommand 49.
		while(paishu < paiarrayNum[0])
		{
			byte pai = msg.ReadByte();
			byte pais1 = msg.ReadByte();
			for(int k = 0;k < pais1;k++)
			{
				mypai.Add(pai);
			}
			paishu = (byte)(paishu + pais1);
		}
		
		byte[] saizi = new byte[4];
		msg.ReadDate(ref saizi);
		byte pizi = msg.ReadByte();
		byte laiziCount = msg.ReadByte();
		List<byte> laiziArr = new List<byte>();
		for(int i = 0;i < laiziCount;i++)
		{
			laiziArr.Add(msg.ReadByte());
		}
		byte gangCount = msg.ReadByte();
		List<byte> gangArr = new List<byte>();
		for(int i = 0;i < gangCount;i++)
		{
			byte pai = msg.ReadByte();
			// Gang tiles that are also laizi are dropped, as in subcommand 11.
			if(laiziArr.Contains(pai))
			{
				continue;
			}
			else
			{
				gangArr.Add(pai);
			}

		}
		
		byte dachuCount = msg.ReadByte();
		
		List<byte[]> dachuArr = new List<byte[]>();
		for(int i = 0;i < dachuCount;i++)
		{
			// Each discard record is four bytes, kept as read for G_ReConnect.
			byte[] dachu = new byte[4];
			msg.ReadDate(ref dachu);
			dachuArr.Add(dachu);
		}
		
		byte waitfor = msg.ReadByte();
		byte leftNum = msg.ReadByte();
		// The zhuang site id is converted to a player index before use.
		byte zhuangidx = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
		int caifu = msg.ReadInt32();
		byte lastpai = msg.ReadByte();

		GameRun.Self.G_ReConnect(paiarrayNum,mypai,leftNum,zhuangidx,saizi,pizi,laiziArr,gangArr,
		                         caifu,fangjiandijing,dachuArr,waitfor,lastpai);
	}

	/// <summary>
	/// 处理申请重连CMD_41_4_6接收 41 100
	/// </summary>
	/// <param name="msg">Message.</param>
	void DealMsg_4_100(MessageDate msg)
	{
		byte temp = msg.ReadByte();
		// 1 sets UISuanfen.Self.needSend4_100. 2 calls GameRun.Self.G_Init and, when
		// MessageLogic.OnGameOver returns 0, shows game operation 2. Other values do nothing.
		if(temp == 1)
		{
			UISuanfen.Self.needSend4_100 = true;
		}
		if(temp == 2)
		{
			GameRun.Self.G_Init();
			if(MessageLogic.OnGameOver() == 0)
			{
				UIMainOper.Self.ShowGameOper(2);
			}

		}
	}
}
