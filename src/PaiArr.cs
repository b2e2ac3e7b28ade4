/*
 * Holds shared layout offsets and highlight colours for a three-player table, a static tile
 * reference that other classes read through CurrDachupai, and the routine that flags a tile
 * against the game's Laizi and Pizi lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class PaiArr:MonoBehaviour{
    public const int cnPlayerNum = 3;
    public const bool flgInitRndPos = true;
    
    public Transform[] KeyPoint;
    public GameObject PrefPai;
    public static readonly Vector3 xoffset = new Vector3(0.3f, 0, 0);
    public static readonly Vector3 yoffset = new Vector3(0, 0.22f, 0);
    public static readonly Vector3 zoffset = new Vector3(0, 0, 0.4f);
    public static readonly Color32 col_SamePai = new Color32(0, 231, 223, 255);
    public static readonly Color32 col_OperPai = new Color32(255, 245, 93, 255);
    public static readonly Color32 col_Tingpai = new Color32(160, 160, 160, 255);
    public static readonly Color32 col_Gangpai = new Color32(255, 240, 90, 255);
    protected static Majiang currDachupai = null;
    public static Majiang CurrDachupai{
        get { return currDachupai; }
    }
    /// <summary>
    /// Laizi values are checked first and return at once, so a value in both lists gets the
    /// Shaoguang effect but never the Pizi suit; a value in neither list leaves the tile untouched.
    /// </summary>
    public static void setLaiziFlgToPai(Majiang pai) {
        List<byte> laiziVals = GameRun.Self.LaiziArr;
        List<byte> piziVals = GameRun.Self.PiziArr;
        foreach (byte i in laiziVals) {
            if (pai.PaiVal == i) {
                pai.PlayShaoguang = true;
                return;
            }
        }
        foreach (byte p in piziVals) {
            if (pai.PaiVal == p) {
                pai.Huase = PaiHuase.Pizi;
                return;
            }
        }
    }
}
