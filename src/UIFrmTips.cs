/*
 * Shows one tip label, with its text chosen by a type code, and optionally hides it after a delay;
 * the instance publishes itself as Self and starts hidden.
 */
using UnityEngine;
using System.Collections;

//牌墙空  非空 等待他人
public class UIFrmTips : MonoBehaviour 
{
    public enum TIPTYPE { NULL = 0, TIME = 1, NOGAMBEGIN = 3 }
    UILabel lbTip;

    private static  UIFrmTips  self=null;
    public static  UIFrmTips  Self
    {
        get
        {
            return self;
        }
    }

	// Use this for initialization
	void Start () 
    {
        if (self == null)
        {
            self = this;
        }
        lbTip = gameObject.transform.FindChild("lbTip").GetComponent<UILabel>();
        HideTip();
	}
	
    //is  1 牌墙非空   2 打牌完毕
    public void ShowTip(int type,float time)
    {
        this.gameObject.SetActiveRecursively(true);
        if (type == 1)
        {
            lbTip.text = GameString.cnString.Tp_paidui;
        }
        else if (type == 2)
        {
            lbTip.text = GameString.cnString.Tp_likai;
        }
        else if (type == 3)
        {
            lbTip.text = GameString.cnString.Tp_wait;
        }

        // A type outside 1 to 4 leaves the label's previous text shown.
        if (type == 4)
        {
            lbTip.text = GameString.cnString.gametip_exitDesk;
        }
        // Cancels a pending timed hide from an earlier tip so it cannot close this one early; with
        // time 0 or less the tip stays until HideTip.
        StopAllCoroutines();
        if (time > 0)
        {
            StartCoroutine(Hide(time));
        }
    }

    IEnumerator Hide(float tm)
    {
        yield return new WaitForSeconds(tm);
        HideTip();
    }

    public void HideTip()
    {
            this.gameObject.SetActiveRecursively(false);
    }
}
