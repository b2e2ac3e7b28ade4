/*
 * Fills the three seat panels from Desk.Players. Start caches each seat's nick and coin labels and
 * hides every seat, and ShowUserInfo later shows one seat or hides it when empty.
 */
using UnityEngine;

/// <summary>
/// 座位上的玩家信息 user0..2 (0 自己 1 下家 2 上家), 数据来自 Desk.Players
/// </summary>
public class UIUserInfo : MonoBehaviour
{
    GameObject[] users = new GameObject[3];
    UILabel[] lbNick = new UILabel[3];
    UILabel[] lbCoin = new UILabel[3];

    private static UIUserInfo self = null;
    public static UIUserInfo Self
    {
        get { return self; }
    }

    // Use this for initialization
    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        for (int i = 0; i < 3; i++)
        {
            Transform u = transform.FindChild("user" + i);
            users[i] = u.gameObject;
            lbNick[i] = u.FindChild("lbNick").GetComponent<UILabel>();
            lbCoin[i] = u.FindChild("lbCoin").GetComponent<UILabel>();
            users[i].SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// index must be 0 to 2, since the arrays hold three seats; any other value throws.
    /// </summary>
    public void HideUser(byte index)
    {
        users[index].SetActiveRecursively(false);
    }

    //空座(Uid 为 0)隐藏
    public void ShowUserInfo(byte index)
    {
        Player p = Desk.Players[index];
        if (p.Uid == 0)
        {
            HideUser(index);
            return;
        }
        lbNick[index].text = p.Nick;
        // Coins print as a bare number here, with no coin name.
        lbCoin[index].text = p.m_Coin0.ToString();
        users[index].SetActiveRecursively(true);
    }
}
