/*
 * Adapts the lobby layout to the device. On a tablet, Awake points the child UIAniTransform
 * animations at the tablet anchor points instead of the web ones and subscribes to the shared
 * screen-type event; other builds just shrink the center root to 0.8. One frame after Start, the
 * first instance to find CurrPadScreen still at ReadIng (0) sorts the screen's width/height ratio
 * into a ScreenType and raises initScreenEvents. Every subscriber then rescales its own
 * transforms. Later instances see the stored type and skip both the sorting and the event.
 */
using UnityEngine;
using System.Collections;

public delegate void InitScreen(ScreenType stype);

/// <summary>
/// Aspect-ratio buckets; ReadIng (0) means not yet classified, which laterInit tests for.
/// </summary>
public enum ScreenType
{
    ReadIng=0,
    Maybe_16x9 = 1,//理论1.77
    Maybe_5x3 = 2,//理论1.67
    Maybe_16x10 =3,//理论1.6
    Maybe_3x2 = 4,//理论1.5
    Maybe_4x3 = 5,//理论1.34
    
} 

public class UIPad : MonoBehaviour
{
    /// <summary>
    /// Static, so every UIPad shares one result; it stays ReadIng until GetCurrPadScreen runs.
    /// </summary>
    public static ScreenType CurrPadScreen = ScreenType.ReadIng;

    /// <summary>
    /// Static event, so one raise reaches the handlers of every tablet instance at once.
    /// </summary>
    public static event InitScreen initScreenEvents;

    public Transform UICenterRoot;

    public Transform UIPadAniPos;
    public Transform FromWebAniPos;
    public Transform FromWebAniPos2;
    public Transform ToWebAniPos;
    public Transform FromPadAniPos;
    public Transform ToPadAniPos;
    public Transform TopLeft;
    public Transform TopRight;
    public Transform BottomLeft;


    void Awake()
    {
        if (GameSDK.IsPad())
        {
            // Only tablet builds subscribe, so non-tablet layouts are never rescaled by the ratio
            // event.
            initScreenEvents += UIPad_initScreenEvents;

            UIAniTransform[] anis = UIPadAniPos.GetComponentsInChildren<UIAniTransform>();
            for (int i = 0; i < anis.Length; i++)
            {
                // The start point is redirected if it is either web anchor, and the end point is
                // checked on its own, so an animation can have one or both ends swapped.
                if (anis[i].from == FromWebAniPos || anis[i].from == FromWebAniPos2)
                {
                    anis[i].from = FromPadAniPos;
                }
                if (anis[i].to == ToWebAniPos)
                {
                    anis[i].to = ToPadAniPos;
                }
            }

        }
        else
        {
            UICenterRoot.localScale = new Vector3(0.8f, 0.8f, 0.8f);                       
        }
    }

    void UIPad_initScreenEvents(ScreenType stype)
    {
        // Ratios of 1.5 and up keep full size with TopLeft enlarged to 1.2, while the 4:3 bucket
        // shrinks all four roots to 0.8; ReadIng matches no case and leaves scales unchanged.
        switch (stype)
        {
            case ScreenType.Maybe_16x9:
            case ScreenType.Maybe_5x3:
            case ScreenType.Maybe_16x10:
            case ScreenType.Maybe_3x2:
                UICenterRoot.localScale = new Vector3(1f, 1f, 1f);
                TopLeft.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                TopRight.localScale = new Vector3(1f, 1f, 1f);
                BottomLeft.localScale = new Vector3(1f, 1f, 1f);
                break;
            case ScreenType.Maybe_4x3:
                
                UICenterRoot.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                TopLeft.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                TopRight.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                BottomLeft.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                break;
        }
    }

    void Start()
    {        
        StartCoroutine(laterInit());
    }
    
    IEnumerator laterInit()
    {
        // Waits one frame, so handlers added in other components' Start are subscribed before the
        // event fires.
        yield return 1;

        if (CurrPadScreen == ScreenType.ReadIng)
        {
            GetCurrPadScreen();
            if (initScreenEvents != null)
            {
                //此事件为了场景UI使用 因为有3种机型 网页 大机型 pad机型
                initScreenEvents(CurrPadScreen);
            }
        }
    }

    private void GetCurrPadScreen()
    {
        // Example: 2048x1536 gives 1.333, below every threshold, so Maybe_4x3; 1920x1080 gives
        // 1.778 > 1.72, so Maybe_16x9. Each threshold sits between neighbouring nominal ratios in
        // the enum comments.
        float p = (float)Screen.width / (float)Screen.height;

        if (p > 1.72f)
        {
            CurrPadScreen = ScreenType.Maybe_16x9;
        }
        else if (p > 1.63f)
        {
            CurrPadScreen = ScreenType.Maybe_5x3;
        }
        else if (p > 1.55f)
        {
            CurrPadScreen = ScreenType.Maybe_16x10;
        }
        else if (p > 1.42f)
        {
            CurrPadScreen = ScreenType.Maybe_3x2;
        }
        else
        {
            CurrPadScreen = ScreenType.Maybe_4x3;
        }	
	}
}
