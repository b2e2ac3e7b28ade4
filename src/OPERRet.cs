/*
 * Pairs one tile operation with the tile value it acts on.
 */
using UnityEngine;

// 牌的操作返回状态，描述此牌的操作指令和牌值
public class OPERRet{
	public PaiOper Oper;
	public byte Pai;
	public OPERRet(PaiOper oper,byte pai){
		Oper=oper;
		Pai=pai;
	}
}
