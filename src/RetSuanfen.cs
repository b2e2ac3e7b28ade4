using System.Collections.Generic;

/// <summary>
/// 一局的结算 (4_50)
/// 胡牌类型位: 第 i 位对应 CNString 中第 i 个 Hu_ 字段:
/// 0 风一色 1 将一色 2 清一色 3 碰碰胡 4 全求人 5 海底捞 6 杠上开花 7 屁胡 8 七对 9 小三元 10 大三元
/// 11 龙七对 12 双龙七对 13 三龙七对 14 卡五星 15 四归一 16 明四归 17 暗四归 18 手抓一 19 杠上炮 20 亮倒 21 抢杠胡
/// </summary>
public class RetSuanfen
{
    public int caifubeilv;
    public int daipiao;
    public int fangjiandijing;
    public int fengdinglevel;
    public List<byte> WinerIndex = new List<byte>();    //胡牌玩家
    public long[] hutype = new long[3];                 //胡牌类型位
    public List<string>[] aniString = new List<string>[] { new List<string>(), new List<string>(), new List<string>() };
    public bool[] isliangdao = new bool[3];
    public long[] defen = new long[3];
    public bool[] isdafei = new bool[3];                //输到低于场次下限
    public bool isdianpao;                              //点炮胡
    public byte dianpao;                                //点炮玩家
    public long[] gangfen = new long[3];
    public byte[] baopaicount = new byte[3];
    public string[] userNames = new string[3];

    //荒庄: 没有人胡
    public bool ishuangzhuang
    {
        get { return WinerIndex.Count == 0; }
    }

    /// <summary>
    /// huleixing 胡牌类型位, gfhu 不为 0 表示胡牌, req 为 1 表示点炮(否则自摸)
    /// </summary>
    public void Sethutype(long huleixing, long gfhu, long req, byte player)
    {
        if (gfhu == 0)
        {
            return;
        }
        hutype[player] = huleixing;
        if (req == 1)
        {
            isdianpao = true;
        }
    }

    public void AllAddAniString(byte player)
    {
        CNString cn = GameString.cnString;
        string[] names = new string[] { cn.Hu_FengYiSe, cn.Hu_JiangYiSe, cn.Hu_QingYiSe, cn.Hu_PengPengHu, cn.Hu_QuanQiuRen,
            cn.Hu_HaiDiLao, cn.Hu_GangKai, cn.Hu_PiHu, cn.Hu_QiDui, cn.Hu_XiaoSanYuan, cn.Hu_DaSanYuan, cn.Hu_Long,
            cn.Hu_Shuang, cn.Hu_SanYuan, cn.Hu_KaWuXing, cn.Hu_SiGuiYi, cn.Hu_Ming, cn.Hu_An, cn.Hu_ShouZhuaYi,
            cn.Hu_GangShangPao, cn.Hu_LiangDao, cn.Hu_QiangGang };
        aniString[player].Clear();
        for (int i = 0; i < names.Length; i++)
        {
            if ((hutype[player] & (1L << i)) != 0)
            {
                aniString[player].Add(names[i]);
            }
        }
        if (WinerIndex.Contains(player) && !isdianpao)
        {
            aniString[player].Add(cn.Sf_zimo);
        }
    }
}
