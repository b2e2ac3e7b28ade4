/*
 * Maps tile values to face textures, which are loaded once into a static cache on the first
 * lookup, and loads the string table.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResHelper : MonoBehaviour {
    private static Dictionary<byte, Texture> MjRes = new Dictionary<byte, Texture>();
    private static bool mjInited = false;
    private static readonly byte[] mjkey = new byte[]{1,2,3,4,5,6,7,10,11,12,13,14,15,16,17,18,21,22,23,24,25,26,27,28,29,32,33,34,35,36,37,38,39,40,46,47,48,49,50,51,52,53};
    /// <summary>
    /// Each key k stores mjTexture/k under k and mjTexture/kn under k+100, so 12 gives entries 12
    /// and 112; a missing file is stored as null.
    /// </summary>
    private static void InitMjRes() {
        if (!mjInited) {
            foreach (byte a in mjkey) {
                string str = a.ToString();
                byte nvalue = (byte)(a + 100);
                MjRes.Add(a, Resources.Load("mjTexture/" + str) as Texture);
                str = str + "n";
                MjRes.Add(nvalue, Resources.Load("mjTexture/" + str) as Texture);
            }
            mjInited = true;
        }
    }
    public static byte TestRandomPai() {
        // The remainder is always a valid index, so the result is always one of the table's
        // values.
        int rndindex = Random.Range(0, 10000) % mjkey.Length;
        return mjkey[rndindex];
    }
    public static Texture GetMJRes(byte val,bool isNormal) {
        InitMjRes();
        if (isNormal) {
            // Byte addition wraps past 255, so only values up to 155 reach their +100 entry.
            val += 100;
        }
        if (MjRes.ContainsKey(val)) {
            return MjRes[val];
        }
        return null;
    }
    // 字符串表
    public static TextAsset ChinestString() {
        TextAsset txtAsset = Resources.Load("Chinese/chineseString") as TextAsset;
        if (txtAsset == null) {
            Debug.LogError(" load Chinese/chineseString  false");
        }
        return txtAsset;
    }
}
