/*
 * Shows each of three players' discards with twenty-four tile objects per player, four rows of
 * six, created hidden in Start under the player's KeyPoint. Chupai fills the next slot, counted
 * per player in DachuIndex, but places the tile at the player's DachuPoint and makes it PaiArr's
 * current discard. Mid2Desk later moves it down to its slot, while Hide takes it away and frees
 * the slot. ReConncet rebuilds the rows and shows the given player's last discard as current
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DachuPai : PaiArr
{
    const int cnRowNum = 6;       //每层数量   
    const int cnLineNum = 4;      //层数
    public Transform[] DachuPoint;   //玩家开始打牌位置
    private List<Majiang>[] AllPai = new List<Majiang>[cnPlayerNum];    //所有牌
    Vector3[] allPaiPos = new Vector3[24];                    //所有牌位置
    //用来记下一个显示的牌值
    byte[] DachuIndex = new byte[cnPlayerNum];
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < cnPlayerNum; i++)
        {
            AllPai[i] = new List<Majiang>();
            DachuIndex[i] = 0;
        }
        InitAllPos();
        for (int i = 0; i < cnPlayerNum; i++) //迭代玩家
        {
            for (int j = 0; j < cnLineNum; j++) //迭代行数
            {
                for (int k = 0; k < cnRowNum; k++) //迭代列数
                {
                    //每一张牌
                    int index = j * cnRowNum + k;
                    // Slot j*6+k follows InitAllPos, so slots fill a row of six before moving to
                    // the next.
                    GameObject p1 = Instantiate(PrefPai) as GameObject;
                    p1.transform.parent = KeyPoint[i];
                    p1.transform.localRotation = Quaternion.identity;
                    p1.transform.localPosition = allPaiPos[index];

                    Majiang maj = p1.GetComponent<Majiang>();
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
        for (int i = 0; i < cnLineNum; i++) //迭代行
        {
            for (int j = 0; j < cnRowNum; j++) //迭代列
            {
                int index = i * cnRowNum + j;
                // Slots run left to right, each row one zoffset further on: slot 7 (row 1, column
                // 1) is at xoffset + zoffset, plus a ±3% zoffset jitter.
                allPaiPos[index] = (xoffset * j + zoffset * i);
                allPaiPos[index] += zoffset * Random.Range(-1f, 1f) * 0.03f;
            }
        }
    }

    //退出房间 重新开始时需要调用该方法先初始化
    public void Init()
    {
       for (int j = 0; j < cnPlayerNum; j++) //迭代玩家
        {
            DachuIndex[j] = 0;
        }
       // Clearing the current discard keeps Mid2Desk and Hide from acting on a tile from the
       // previous game.
       currDachupai = null;
       for (int i = 0; i < cnPlayerNum; i++) //迭代玩家
        {
            foreach (Majiang maj in AllPai[i])
            {
                maj.Init();
            }
        }
    }

    /// <summary>
    /// 断线重连
    /// </summary>
    public void ReConncet(List<byte>[] DacPai,byte player)
    {
        for (int i = 0; i < cnPlayerNum; i++)
        {
            if (player == i && DacPai[i].Count > 0)
            {
                // For the given player all but the last value go straight to their slots and the
                // last goes through Chupai, so it shows at DachuPoint with the arrow: [3, 7, 9]
                // fills slots 0 and 1, then Chupai puts 9 in slot 2 and moves the counter to 3.
                DachuIndex[i] = (byte)(DacPai[i].Count - 1);
                for (int j = 0; j < DacPai[i].Count - 1; j++)
                {
                    AllPai[i][j].Visible = true;
                    AllPai[i][j].PaiVal = DacPai[i][j];
                    //赋值上层mesh
                    PaiArr.setLaiziFlgToPai(AllPai[i][j]);
                }
                Chupai(player, DacPai[player][DacPai[i].Count - 1]);
            }
            else
            {
                // Other players' discards are placed at once, with the counter past the last one.
                DachuIndex[i] = (byte)DacPai[i].Count;
                for (int j = 0; j < DacPai[i].Count; j++)
                {
                    AllPai[i][j].Visible = true;
                    AllPai[i][j].PaiVal = DacPai[i][j];
                    //赋值上层mesh
                    PaiArr.setLaiziFlgToPai(AllPai[i][j]);
                }
            }
        }
    }

    /// <summary>
    /// 处理打出牌
    /// </summary>
    public void Chupai(byte playerIndex, byte val)
    {
        // The tile is shown in the counter's slot but moved to DachuPoint's world position and
        // scale; its LocalPos still holds the slot position that Mid2Desk returns it to.
        AllPai[playerIndex][DachuIndex[playerIndex]].Visible = true;
        AllPai[playerIndex][DachuIndex[playerIndex]].PaiVal = val;
        AllPai[playerIndex][DachuIndex[playerIndex]].transform.position = DachuPoint[playerIndex].transform.position;
        AllPai[playerIndex][DachuIndex[playerIndex]].transform.localScale = DachuPoint[playerIndex].transform.localScale;
        //设置当前打出的牌
        currDachupai = AllPai[playerIndex][DachuIndex[playerIndex]];
        currDachupai.Owner = playerIndex;
        //设置显示的箭头
        EffectHelper.Self.ShowCurrDachu(currDachupai.transform);
        //赋值上层mesh
        PaiArr.setLaiziFlgToPai(currDachupai);
        //重置
        DachuIndex[playerIndex]++;
    }

    public void Mid2Desk()
    {
        if (CurrDachupai != null)
        {
            //动画向上边移动
            CurrDachupai.MoveTo(CurrDachupai.LocalPos, new Vector3(1, 1, 1), 0.4f);
            StartCoroutine(PlaySound());
        }
        // The current discard and the arrow are cleared even when there was none.
        currDachupai = null;
        EffectHelper.Self.HideCurrDachu();
    }

    IEnumerator PlaySound()
    {
        yield return new WaitForSeconds(0.2f);
        SoundHelper.Self.PlaySound("dapai", SoundType.majiangSound);
    }

    /// <summary>
    /// 打出牌放回
    /// </summary>
    public void Hide()
    {
        if (CurrDachupai != null)
        {
            byte ownerindex = CurrDachupai.Owner;
            //打出牌序减一
            DachuIndex[ownerindex]--;
            if (DachuIndex[ownerindex] < 0)
            {
                DachuIndex[ownerindex] = 0;
            }
            //设置当前打出的牌回到牌桌
            currDachupai.ReColor(); 
            // The tile is recoloured, zeroed and hidden so the slot reads as empty to
            // GetPlayerPai-style reads and the next Chupai.
            currDachupai.PaiVal = 0;
            currDachupai.Visible = false;
            currDachupai = null;
            EffectHelper.Self.HideCurrDachu();
        }
    }

    public void FindPaiChangecol(byte val)
    {
        // 最先调用: 先还原上一次变色的牌
        foreach (Majiang maj in GameRun.Self.bianse)
        {
            maj.ReColor();
        }
        GameRun.Self.bianse.Clear();
        for (int i = 0; i < cnPlayerNum; i++)
        {
            foreach (Majiang maj in AllPai[i])
            {
                if (maj.Visible && maj.PaiVal == val)
                {
                    maj.ChangeColor(col_SamePai);
                    GameRun.Self.bianse.Add(maj);
                }
            }
        }
    }

    public void SetBackColor(int index)
    {
        for (int playerindex = 0; playerindex < cnPlayerNum; playerindex++)
        {
            foreach (Majiang maj in AllPai[playerindex])
            {
                // Every slot gets the back colour index, shown or not.
                maj.BackColorIndex = index;
            }
        }
    }

}
