/*
 * Declares the numeric codes for tile faces, tile operations and tile categories. Honors take 1 to
 * 7, and each suit takes nine consecutive values from its own base. Every operation and category
 * has a fixed integer value.
 */
using UnityEngine;

public enum MajiangVal
{
    DONGFENG_MAJIANG = 1,		//東
    NANFENG_MAJIANG = 2,		//南 
    XIFENG_MAJIANG = 3,			//西
    BEIFENG_MAJIANG = 4,		//北
    HONGZHONG_MAJIANG = 5,		//中

    FACAI_MAJIANG = 6,			//发财	
    BAIBAN_MAJIANG = 7,			//白板

    /// <summary>
    /// Suits start at 10, 21 and 32, so the gaps between ranges keep them from overlapping: YITIAO
    /// 10 plus 8 gives JIUTIAO 18.
    /// </summary>
    YITIAO_MAJIANG = 10,	
    ERTIAO_MAJIANG = 11,
    SANTIAO_MAJIANG = 12,
    SITIAO_MAJIANG = 13,
    WUTIAO_MAJIANG = 14,
    LIUTIAO_MAJIANG = 15,
    QITIAO_MAJIANG = 16,
    BATIAO_MAJIANG = 17,
    JIUTIAO_MAJIANG = 18,

    YIWAN_MAJIANG = 21,
    ERWAN_MAJIANG = 22,
    SANWAN_MAJIANG = 23,
    SIWAN_MAJIANG = 24,
    WUWAN_MAJIANG = 25,
    LIUWAN_MAJIANG = 26,
    QIWAN_MAJIANG = 27,
    BAWAN_MAJIANG = 28,
    JIUWAN_MAJIANG = 29,

    YITONG_MAJIANG = 32,
    ERTONG_MAJIANG = 33,
    SANTONG_MAJIANG = 34,
    SITONG_MAJIANG = 35,
    WUTONG_MAJIANG = 36,
    LIUTONG_MAJIANG = 37,
    QITONG_MAJIANG = 38,
    BATONG_MAJIANG = 39,
    JIUTONG_MAJIANG = 40,
    /// <summary>
    /// 43 lies above every suit range, which ends at 40.
    /// </summary>
    ANYTHING_MAJIANG = 43,
}

public enum PaiOper
{
    /// <summary>
    /// Operation values run consecutively from 0 to 21 with no gaps.
    /// </summary>
    OPER_FAPAI = 0,			//发牌
    OPER_GUO = 1,			//跳过
    OPER_HUANPAI = 2,		//换牌
    OPER_CHUPAI = 3,		//出牌
    OPER_CHI_L = 4,			//左吃
    OPER_CHI_M = 5,			//中吃
    OPER_CHI_R = 6,			//右吃
    OPER_PENG = 7,			//碰牌
    OPER_MGANG = 8,			//明杠
    OPER_BGANG = 9,			//补杠
    OPER_AGANG = 10,		//暗杠
    OPER_PIZI = 11,			//定皮子
    OPER_LAIZIG = 12,		//癞子杠
    OPER_BUHUA = 13,		//补花
    OPER_TING = 14,			//听
    OPER_JIABEI = 15,		// 加倍
    OPER_HU = 16,			//胡牌
    OPER_ZHAHU = 17,		//扎胡
    OPER_HAIDILAO = 18,		//海底捞
    OPER_LIANGDAO = 19,		//亮倒牌操作
    OPER_NULL = 20,			//空操作
    OPER_ZHUA = 21,			//抓牌
}

public enum PaiHuase
{
    /// <summary>
    /// None is 0, the default value of an unassigned PaiHuase.
    /// </summary>
    None = 0,
    Hua = 1,
    Pizi = 2,
    Laizi = 3,
    Tong = 4,
    Wan = 5,
    Tiao = 6,
    Feng = 7
}
