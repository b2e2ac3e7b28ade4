/*
 * Spawns visual effects at table positions. prfEffect holds the effect prefabs indexed by
 * EffectNameIndex, and KeyPoint holds one spawn point per player index. ShowOperEffect maps a tile
 * operation to an effect and ShowEffect spawns a timed one, each destroying its copy later. Slot 0
 * is handled differently: Start replaces it with one scene instance, which ShowCurrDachu attaches
 * to a tile and HideCurrDachu hides.
 */
using UnityEngine;

/// <summary>
/// Values are used directly as indices into EffectHelper.prfEffect, so that array's order must
/// match them.
/// </summary>
public enum EffectNameIndex : int
{  //特效名
	EN_shubaoji = 0,         //输包的特效
	EN_dachu = 1,             //打出的当前牌的效果
	EN_zhaniao = 2,          //扎鸟的效果
	EN_chi = 3,
	EN_peng = 4,
	EN_gang = 5,
	EN_hu = 6,
	EN_zhuaniao = 7,
	EN_HU_liangdao = 8,
	Huang = 9,
	Fangpao = 10,
	Zimo = 11,
}

public class EffectHelper : MonoBehaviour
{
	public GameObject[] prfEffect;        //所有的特效预设
	public Transform[] KeyPoint;         //动画效果的出现点

	private static EffectHelper self = null;
	public static EffectHelper Self
	{
		get 
		{
			return self;
		}
	}

	void Start()
	{
		if(null == self)
		{
			self = this;
		}
		//生成当前打出的牌的特效
		int index = 0;
		// Slot 0 now holds the scene instance rather than the prefab, which ShowCurrDachu and
		// HideCurrDachu rely on.
		prfEffect[index] = (GameObject)GameObject.Instantiate(prfEffect[index]);
		prfEffect[index].SetActiveRecursively(false);
	}
	
	public void ShowOperEffect(byte playerIndex,PaiOper oper)
	{
		int n = -1;

		switch(oper)
		{
		case PaiOper.OPER_CHI_L:
		case PaiOper.OPER_CHI_M:
		case PaiOper.OPER_CHI_R:
			n = (int)EffectNameIndex.EN_chi;
			break;
		case PaiOper.OPER_PENG:
			n = (int)EffectNameIndex.EN_peng;
			break;
		case PaiOper.OPER_MGANG:
		case PaiOper.OPER_BGANG:
		case PaiOper.OPER_AGANG:
		case PaiOper.OPER_PIZI:
		case PaiOper.OPER_LAIZIG:
			n = (int)EffectNameIndex.EN_gang;
			break;
		case PaiOper.OPER_BUHUA:
			break;
		case PaiOper.OPER_TING:
			break;
		case PaiOper.OPER_JIABEI:
			break;
		case PaiOper.OPER_HU:
			n = (int)EffectNameIndex.EN_hu;
			break;
		case PaiOper.OPER_ZHAHU:
			break;
		case PaiOper.OPER_HAIDILAO:
			break;
		case PaiOper.OPER_NULL:
			break;
		case PaiOper.OPER_LIANGDAO:
			n = (int)EffectNameIndex.EN_HU_liangdao;
			break;
		default :
			break;
		}

		// Only indices above 0 spawn, so operations left at -1 show nothing and the shared slot 0
		// instance is never cloned here.
		if(n > 0)
		{
			GameObject eff = (GameObject)GameObject.Instantiate(prfEffect[n],KeyPoint[playerIndex].position,KeyPoint[playerIndex].rotation);
			Destroy(eff,1.5f);
		}
	}
	
	public void ShowCurrDachu(Transform trans)
	{
		int index = 0;
		prfEffect[index].SetActiveRecursively(true);
		prfEffect[index].transform.parent = trans;
		// The zeroed local transform centres the effect on its new parent, regardless of where it
		// sat before.
		prfEffect[index].transform.localPosition = Vector3.zero;
		prfEffect[index].transform.localScale = new Vector3(1f,1f,1f);
		prfEffect[index].transform.localRotation = Quaternion.identity;
	}

	public void HideCurrDachu()
	{
		int index = 0;
		prfEffect[index].SetActiveRecursively(false);
	}

	/// <summary>
	/// 结算结果效果
	/// </summary>
	/// <param name="eff">Eff.</param>
	/// <param name="trans">Trans.</param>
	/// <param name="time">Time.</param>
	public void ShowEffect(EffectNameIndex eff,Transform trans,float time)
	{
		int eindex = (int)eff;
		// A time of zero or less shows nothing.
		if(time > 0f)
		{
			GameObject effect = (GameObject)GameObject.Instantiate(prfEffect[eindex],trans.position,Quaternion.identity);
			Destroy(effect,time);
		}
	}

}
