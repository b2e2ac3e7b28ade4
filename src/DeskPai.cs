/*
 * Subclass of PaiArr holding the table-tile calls the view makes for reset, dealing, dice,
 * reconnect and colour. SetLeftPai passes its list to the FenLeftPai coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//牌桌牌说明,牌桌只负责发牌和分牌
public class DeskPai : PaiArr
{
    // 84 张牌,每家面前 28 张(14 墩两层),AllPai 按摸牌顺序绕桌一圈; 骰子和庄家定牌头(SetSaiziArr),
    // 杠牌从牌尾摸,牌尾那张翻开(翻出的皮子)表示癞子(UpdateLaiziPos)
    const int cnPaiNum = 84;        //牌墙总数
    const int cnSideNum = 28;       //每家牌墙数量 14墩两层
    const int cnFapaiNum = 40;      //开局发出的牌数 13*3+1
    private List<Majiang> AllPai = new List<Majiang>();   //所有牌,按摸牌顺序
    Vector3[] allPaiPos = new Vector3[cnSideNum];         //每家牌墙的牌位置
    int headIndex = 0;              //牌头位置,牌尾是它的前一张
    Majiang laiziPai = null;        //牌墙上翻开的癞子牌
    byte laiziVal = 0;

    // Use this for initialization
    void Start()
    {
        InitAllPos();
        for (int i = 0; i < cnPaiNum; i++)
        {
            GameObject p1 = Instantiate(PrefPai) as GameObject;
            p1.transform.parent = KeyPoint[i / cnSideNum];
            p1.transform.localRotation = Quaternion.identity;
            p1.transform.localPosition = allPaiPos[i % cnSideNum];

            Majiang maj = p1.GetComponent<Majiang>();
            maj.LocalPos = maj.transform.localPosition;
            maj.Visible = false;
            AllPai.Add(maj);
        }
    }


    void InitAllPos()
    {
        for (int i = 0; i < cnSideNum; i++)
        {
            // 每墩两张,先摸上层(偶数)再摸下层,上层叠在下层之上
            allPaiPos[i] = xoffset * (i / 2);
            if (i % 2 == 0)
            {
                allPaiPos[i] -= yoffset;
            }
        }
    }

    //退出房间 重新开始时需要调用该方法先初始化
    public void Init()
    {
        headIndex = 0;
        laiziPai = null;
        laiziVal = 0;
        foreach (Majiang maj in AllPai)
        {
            maj.ReColor();
            maj.Init();
        }
    }

    public void Show()
    {
        laiziPai = null;
        laiziVal = 0;
        foreach (Majiang maj in AllPai)
        {
            maj.Init();
            maj.ReColor();
            maj.Visible = true;
            maj.TurnRound = true;   //扣着
        }
    }

    /// <summary>
    /// 断线重连
    /// </summary>
    public void ReConncet(byte zhuangIdx,byte[] saizi,int leftpai,int ganpai,byte laizi)
    {
        SetSaiziArr(zhuangIdx, saizi);
        Show();
        laiziVal = laizi;
        // 翻开的癞子不算在剩余牌里
        Fapai(ganpai, false);
        Fapai(cnPaiNum - 1 - leftpai - ganpai, true);
        UpdateLaiziPos(false);
    }

    public void Fapai(int num,bool ishead)
    {
        for (int i = 0; i < num; i++)
        {
            Majiang maj = FindPai(0, ishead);
            if (maj != null)
            {
                maj.Visible = false;
            }
        }
        // 发完牌后的第一次摸牌时癞子已经翻出,在牌尾亮出来
        if (ishead && laiziPai == null && LeftCount() < cnPaiNum - cnFapaiNum)
        {
            UpdateLaiziPos(false);
        }
    }

    //跳牌: 拿掉牌头起第 indx 张
    public void Fapai(int indx)
    {
        Majiang maj = FindPai(indx, true);
        if (maj != null)
        {
            maj.Visible = false;
        }
    }

    //从牌头(或牌尾)数起第 indx 张还在的牌
    Majiang FindPai(int indx, bool ishead)
    {
        for (int i = 0; i < cnPaiNum; i++)
        {
            Majiang maj = AllPai[(headIndex + (ishead ? i : cnPaiNum - 1 - i)) % cnPaiNum];
            if (maj.Visible && indx-- == 0)
            {
                return maj;
            }
        }
        return null;
    }

    int LeftCount()
    {
        int cnt = 0;
        foreach (Majiang maj in AllPai)
        {
            if (maj.Visible)
            {
                cnt++;
            }
        }
        return cnt;
    }

    /// <summary>
    /// 设置骰子数
    /// </summary>
    public void SetSaiziArr(byte zhuangIdx, byte[] saizi)
    {
        // 从庄家起数到第 sum 家(逆时针)的牌墙,再从右边数 sum 墩开始摸; sum 为 7 庄家 0 时从下家牌墙第 7 墩
        int sum = saizi[0] + saizi[1];
        headIndex = ((zhuangIdx + sum + cnPlayerNum - 1) % cnPlayerNum) * cnSideNum + (sum * 2) % cnSideNum;
    }

    public void UpdateLaiziPos(bool playanim)
    {
        // 牌墙上亮出的是翻出的皮子(4_11), 没有皮子时亮癞子
        if (laiziVal == 0)
        {
            laiziVal = GameRun.Self.PiziArr.Count > 0 ? GameRun.Self.PiziArr[0] : GameRun.Self.LaiziArr[0];
        }
        // 杠牌从牌尾摸走了癞子,就翻开新的牌尾
        if (laiziPai != null && laiziPai.Visible)
        {
            return;
        }
        laiziPai = FindPai(0, false);
        if (laiziPai == null)
        {
            return;
        }
        laiziPai.TurnRound = false;
        laiziPai.PaiVal = laiziVal;
        PaiArr.setLaiziFlgToPai(laiziPai);
        if (playanim)
        {
            laiziPai.transform.localPosition = laiziPai.LocalPos - yoffset;
            laiziPai.MoveTo(laiziPai.LocalPos, 0.3f);
        }
    }

    public void SetLeftPai(List<byte> DeskPai)
    {
        StartCoroutine(FenLeftPai(DeskPai));
    }
    IEnumerator FenLeftPai(List<byte> DeskPai)
    {
        // 从牌头起依次翻开剩下的牌;服务器的牌不含翻开的癞子,所以牌尾的癞子保持不变
        int idx = 0;
        for (int i = 0; i < cnPaiNum && idx < DeskPai.Count; i++)
        {
            Majiang maj = AllPai[(headIndex + i) % cnPaiNum];
            if (maj.Visible)
            {
                maj.TurnRound = false;
                maj.PaiVal = DeskPai[idx++];
                PaiArr.setLaiziFlgToPai(maj);
                yield return new WaitForSeconds(0.02f);
            }
        }
    }

    
	public void FindPaiChangecol(byte val)
	{
		// 扣着的牌值为 0,只有翻开的牌会变色
		foreach (Majiang maj in AllPai)
		{
			if (maj.Visible && maj.PaiVal == val)
			{
				maj.ChangeColor(col_SamePai);
				GameRun.Self.bianse.Add(maj);
			}
		}
	}

    public void SetBackColor(int index)
    {
        foreach (Majiang maj in AllPai)
        {
            maj.BackColorIndex = index;
        }
    }
}
