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
    // Use this for initialization
    void Start()
    {
  
    }


    void InitAllPos()
    {

    }

    //退出房间 重新开始时需要调用该方法先初始化
    public void Init()
    {

    }

    public void Show()
    {

    }

    /// <summary>
    /// 断线重连
    /// </summary>
    public void ReConncet(byte zhuangIdx,byte[] saizi,int leftpai,int ganpai,byte laizi)
    {

    }

    public void Fapai(int num,bool ishead)
    {
    }

    public void Fapai(int indx)
    {
    }

    /// <summary>
    /// 设置骰子数
    /// </summary>
    public void SetSaiziArr(byte zhuangIdx, byte[] saizi)
    {
      
    }

    public void UpdateLaiziPos(bool playanim)
    {
    }

    public void SetLeftPai(List<byte> DeskPai)
    {
        StartCoroutine(FenLeftPai(DeskPai));
    }
    IEnumerator FenLeftPai(List<byte> DeskPai)
    {
        // Yielding a non-null value pauses the coroutine until the next frame, after which it
        // ends.
        yield return 1;
    }

    
	public void FindPaiChangecol(byte val)
	{
		
	}

    public void SetBackColor(int index)
    {
    }
}
