/*
 * Shows each of three players' flower tiles using a fixed pool of twelve tile objects per player,
 * three layers of four, created hidden in Start under that player's KeyPoint. ShowOper fills the
 * next free slot, counted per player in BuhuaIndex, and ReConncet refills the pool from per-player
 * value lists. Init hides everything again. GetPlayerPai reads the pool back slot by slot, and
 * FindPaiChangecol and SetBackColor restyle tiles in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuhuaPai : PaiArr
{
    const int cnRowNum = 4;       //每层数量   
    const int cnLineNum = 3;      //层数
    private List<Majiang>[] AllPai = new List<Majiang>[cnPlayerNum];    //所有牌
    Vector3[] allPaiPos = new Vector3[12];                    //所有牌位置
    //用来记下一个显示的牌值
    byte[] BuhuaIndex = new byte[cnPlayerNum];

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < cnPlayerNum; i++)
        {
            AllPai[i] = new List<Majiang>();
            BuhuaIndex[i] = 0;
        }
        InitAllPos();
        for (int i = 0; i < cnPlayerNum; i++)   //迭代玩家     
        {
            for (int j = 0; j < cnLineNum; j++) //迭代行数
            {
                for (int k = 0; k < cnRowNum; k++)  //迭代列数
                {
                    //每一张牌
                    int index = j * cnRowNum + k;
                    // Slot j*4+k follows the same order as InitAllPos, so slot 0 is the first
                    // flower tile a player shows.
                    GameObject p1 = Instantiate(PrefPai) as GameObject;
                    p1.transform.parent = KeyPoint[i];
                    p1.transform.localRotation = Quaternion.identity;
                    p1.transform.localPosition = allPaiPos[index];

                    Majiang maj = p1.GetComponent<Majiang>();
                    // LocalPos records this slot's resting position from the layout.
                    maj.LocalPos = maj.transform.localPosition;

                    maj.Visible = false;

                    AllPai[i].Add(maj);
                }
            }
        }
    }

    /// <summary>
    /// 初始化牌位置
    /// </summary>
    void InitAllPos()
    {
        for (int i = 0; i < cnLineNum; i++) //迭代层
        {
            for (int j = 0; j < cnRowNum; j++) //迭代长度
            {
                int index = i * cnRowNum + j;
                // Columns run right to left: slot 0 sits at 3*xoffset and slot 3 at zero, and each
                // layer steps back one zoffset, so slot 5 (layer 1, column 1) is at 2*xoffset -
                // zoffset.
                allPaiPos[index] = (xoffset * ((cnRowNum - j) - 1) - zoffset * i);
                // Adds a random shift of at most ±3% of zoffset, drawn once per slot when the pool
                // is built.
                allPaiPos[index] += zoffset * Random.Range(-1f, 1f) * 0.03f;
            }
        }
    }

    //退出房间 重新开始时需要调用该方法先初始化
    public void Init()
    {
        for (int j = 0; j < cnPlayerNum; j++) //迭代玩家
        {
            BuhuaIndex[j] = 0;
        }

        for (int i = 0; i < cnPlayerNum; i++) //迭代玩家
        {
            foreach (Majiang maj in AllPai[i])
            {
                // Every slot is reset, and the counters above go back to zero, so the next
                // ShowOper starts at slot 0.
                maj.Init();
            }
        }
    }
    /// <summary>
    /// 获得玩家补花牌
    /// </summary>
    /// <param name="playerindex"></param>
    /// <returns></returns>
    public List<byte> GetPlayerPai(byte playerindex)
    {
        // The result always has twelve entries in slot order, with 0 for a hidden slot.
        List<byte> playerPai = new List<byte>();
        foreach (Majiang maj in AllPai[playerindex])
        {
            if (maj.Visible)
            {
                playerPai.Add(maj.PaiVal);
            }
            else
            {
                playerPai.Add(0);
            }
        }
        return playerPai;
    }
    /// <summary>
    /// 获得玩家最里面的牌
    /// </summary>
    /// <param name="playerindex"></param>
    /// <returns></returns>
    public Majiang GetFarPai(byte playerindex)
    {
        //从最后面检查是否存在牌
        for (int i = 3; i >= 0; i--)
        {
            // Only the first layer's four slots are checked, from the back; if none is shown, slot
            // 0 is returned even though it is hidden.
            if (AllPai[playerindex][i].Visible)
            {
                return AllPai[playerindex][i];
            }
        }
        return AllPai[playerindex][0];
    }
    public void ShowOper(byte playerIndex, PaiOper oper, byte val)
    {
        // Once all twelve slots are used the call does nothing; the oper argument is not read at
        // all.
        if (BuhuaIndex[playerIndex] > AllPai[playerIndex].Count - 1)
        {
            return;
        }
        // The counter only advances when the slot it points at is still hidden.
        if (AllPai[playerIndex][BuhuaIndex[playerIndex]].Visible == false)
        {
            SoundHelper.Self.PlaySound("gangpai", SoundType.effectSound);
            AllPai[playerIndex][BuhuaIndex[playerIndex]].Visible = true;
            AllPai[playerIndex][BuhuaIndex[playerIndex]].PaiVal = val;
            AllPai[playerIndex][BuhuaIndex[playerIndex]].Owner = playerIndex;
            //赋值上层mesh 
            PaiArr.setLaiziFlgToPai(AllPai[playerIndex][BuhuaIndex[playerIndex]]);

            //重置
            BuhuaIndex[playerIndex]++;
        }
    }
    /// <summary>
    /// 变色显示某张牌
    /// </summary>
    /// <param name="val"></param>
    public void FindPaiChangecol(byte val)
    {
        for (int i = 0; i < cnPlayerNum; i++)
        {
            foreach (Majiang maj in AllPai[i])
            {
                // Hidden slots are skipped whatever value they still hold.
                if (maj.Visible && maj.PaiVal == val)
                {
                    maj.ChangeColor(col_SamePai);
                    GameRun.Self.bianse.Add(maj);
                }
            }
        }
    }
    /// <summary>
    /// 断线重连
    /// </summary>
    public void ReConncet(List<byte>[] buhua)
    {
        for (int i = 0; i < cnPlayerNum; i++)
        {
            // Each list may hold at most twelve values, written straight into slots 0..Count-1;
            // the counter then points past the last one so ShowOper continues after them.
            BuhuaIndex[i] = (byte)buhua[i].Count;
            for (int j = 0; j < buhua[i].Count; j++)
            {
                AllPai[i][j].Visible = true;
                AllPai[i][j].PaiVal = buhua[i][j];
                //赋值上层mesh
                PaiArr.setLaiziFlgToPai(AllPai[i][j]);
            }
        }
    }
    /// <summary>
    /// Applies to every slot of every player, shown or hidden.
    /// </summary>
    public void SetBackColor(int index)
    {
        for (int playerindex = 0; playerindex < cnPlayerNum; playerindex++)
        {
            foreach (Majiang maj in AllPai[playerindex])
            {
                maj.BackColorIndex = index;
            }
        }
    }
}
