/*
 * Drives the wild-tile panel: Start binds child widgets by name and hides the panel, then callers
 * set the tile and multiplier and call ShowLaizi or ReShow. ShowLaizi shows the tile with the hint
 * and keeps the multiplier hidden until ShowBeilv swaps them with tween 1, a sound and a brief
 * flash. ReShow runs the same intro and reveals the multiplier itself. Tween 0 carries the intro,
 * and both tweens are reset after the reveal.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// UILaizi.cs
/// 
/// 癞子面板
/// </summary>
public class UILaizi : MonoBehaviour {

    public TweenTransform[] twe;

    /// <summary>
    /// 倍率值显示
    /// </summary>
    UILabel lbbei;

    /// <summary>
    /// 癞子父级
    /// </summary>
    Transform Pizi;

    		
    /// <summary>
    /// 癞子麻将
    /// </summary>
    Majiang mj;

    /// <summary>
    /// 加倍动画
    /// </summary>
    Transform imgAni;

    UILabel roomName;

    /// <summary>
    /// 低金子节点
    /// </summary>
    UILabel dijin;
    
    /// <summary>
    /// 皮子
    /// </summary>
    Majiang[] mjp = new Majiang[2];

    /// <summary>
    /// 提示文本
    /// </summary>
    UILabel tishi;


    private static UILaizi self = null;

    public static UILaizi Self
    {
        get { return UILaizi.self; }
    }

	// Use this for initialization
	void Start () {

		// Only the first instance to run Start becomes Self, and Self stays null until then.
		if (self == null )
		{
			self = this ;
		}

        lbbei = transform.FindChild("lbJiabei").GetComponent<UILabel>();
        mj = transform.FindChild("mjLaizi").GetComponent<Majiang>();
        dijin = transform.FindChild("lbBei").GetComponent<UILabel>();
        tishi = transform.FindChild("Label").GetComponent<UILabel>();
        Pizi = transform.FindChild("Pizi");
        for (int i = 0; i < mjp.Length; i++)
        {
            mjp[i] = Pizi.FindChild("mj" + i).GetComponent<Majiang>();
        }

        imgAni = transform.FindChild("imgAni");
        // 隐藏自己
        Hide();
	}

    /// <summary>
    /// 设置癞子
    /// </summary>
    public void SetLaizi(byte val)
    {
        mj.PaiVal = val;
    }

    /// <summary>
    /// 设置倍率
    /// </summary>
    public void SetBeilv(int val)
    {
        // For example, SetBeilv(4) shows "X 4", but the label stays hidden until ShowBeilv turns
        // it on.
        lbbei.text = "X " + val;
    }
    /// <summary>
    /// 设置皮子
    /// </summary>
    public void SetPizi(byte val01, byte val02, byte val03)
    {
        mjp[0].PaiVal = val02;
        mjp[1].PaiVal = val03;
    }

    /// <summary>
    /// 显示癞子
    /// </summary>
    public void ShowLaizi()
    {
        // Recursive activation turns every child on, so the next lines switch the multiplier label
        // and flash back off until the reveal.
        gameObject.SetActiveRecursively(true);
        dijin.active = false;
        tishi.active = true;

        twe[0].Play(true);


        lbbei.gameObject.SetActiveRecursively(false);
        imgAni.gameObject.SetActiveRecursively(false);

        // 刷新癞子牌面
        mj.Visible = false;
        mj.Visible = true;
		
		PaiArr.setLaiziFlgToPai(mj);
    }

    /// <summary>
    /// 重新显示
    /// </summary>
    public void ReShow()
    {
        // The object must be active before StartCoroutine, and calling Hide later also stops a
        // pending reveal.
        gameObject.SetActiveRecursively(true);

        StartCoroutine(playreshow());
    }

    IEnumerator playreshow()
    {

        dijin.active = false;
        tishi.active = true;

        twe[0].Play(true);


        lbbei.gameObject.SetActiveRecursively(false);
        imgAni.gameObject.SetActiveRecursively(false);

        // 刷新癞子牌面
        mj.Visible = false;
        mj.Visible = true;
		
		PaiArr.setLaiziFlgToPai(mj);		

        // After 2.5 seconds the multiplier is revealed automatically, while ShowLaizi leaves that
        // step to its caller.
        yield return new WaitForSeconds(2.5f);
        ShowBeilv();
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// 显示倍率
    /// </summary>
    public void ShowBeilv()
    {
        StartCoroutine(showBeilv());
    }

    IEnumerator showBeilv()
    {
        tishi.active = false;
        twe[1].Play(true);

        SoundHelper.Self.PlaySound("btnChi", SoundType.uiSound);

        // This wait lets tween 1 play before the multiplier appears, and the flash then lasts 0.5
        // seconds.
        yield return new WaitForSeconds(0.7f);

        dijin.active = true;
        imgAni.gameObject.SetActiveRecursively(true);

        lbbei.gameObject.SetActiveRecursively(true);

        yield return new WaitForSeconds(0.5f);

        imgAni.gameObject.SetActiveRecursively(false);

        // Both tweens are reset so that the next intro and reveal can play again from the start.
        twe[0].Reset();
        twe[1].Reset();
    }

}
