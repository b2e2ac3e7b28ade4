/*
 * Runs the turn countdown. ShowOper starts playAni, which fills the cover sprite over the allowed
 * time and shows each of the last five seconds on zi with a tick sound. If time runs out while the
 * countdown is still active, it takes the action for the operation type and counts a missed turn.
 * The second missed turn switches to auto mode, where each countdown lasts one second. Hide stops
 * the countdown without that action.
 */
using UnityEngine;
using System.Collections;

public class UIDaojishi : MonoBehaviour
{
    public UIFilledSprite cover;
    public UILabel zi;

    private bool flgAni = false;
    private bool isAutoState = false;
    private int Daojishi2Auto = 0;//如果有两次没有选择过牌  就难钱，不管是不是听牌
    public byte currOperType=0;
    float ExpAniTime = 1f;

    private static  UIDaojishi  self=null;
    /// <summary>
    /// Write-only; setting it also clears the missed-turn counter, so leaving auto mode restarts
    /// the two-timeout count.
    /// </summary>
    public bool ISAutoState
    {
        set
        {
            this.Daojishi2Auto = 0;
            this.isAutoState = value;
        }
    }

    public static  UIDaojishi  Self
    {
        get
        {
            return self;
        }
    }

    // Use this for initialization
    void Start()
    {
        // The first instance to start becomes Self and later ones leave it unchanged; the object
        // then stays inactive until ShowOper is called.
        if (self == null)
        {
            self = this;
        }
        gameObject.SetActiveRecursively(false);
    }

    //0动作已经过了(setActive返回GameObject 不行) 1摸牌 2打牌 3吃碰杠
    public void ShowOper(byte oper, float tm)
    {
        // Ignored while a countdown runs, so a second call neither restarts the timer nor changes
        // the operation; ShowOperAddTime extends it instead.
        if (!flgAni)
        {
            gameObject.SetActiveRecursively(true);
            zi.gameObject.SetActiveRecursively(false);

            flgAni = true;
            ExpAniTime = tm;
            currOperType = oper;
            StartCoroutine(playAni(oper));
        }
    }

    public void ShowOperAddTime(float tm)
    {
        if (flgAni)
        {
            // playAni reads the limit every frame, so added time takes effect on the running
            // countdown and rescales the fill.
            ExpAniTime += tm;
        }
    }

    public void Hide()
    {
        if (flgAni)
        {

            gameObject.SetActiveRecursively(false);

            // Clearing the flag makes a running playAni leave its loop and skip the timeout
            // actions.
            flgAni = false;
        }
    }

    float getExpAnitime()
    {
        // In auto mode every countdown ends after one second, while fill and digits still scale by
        // ExpAniTime.
        if (this.isAutoState)
        {
            return 1f;
        }

        return this.ExpAniTime;
    }

    IEnumerator playAni(byte oper)
    {
        float begTime = Time.time;
        float deltTime = 0;
        float smoothval = 0;
        int lastTime=0;

        while(deltTime < getExpAnitime() && flgAni)
        {
            deltTime = (Time.time - begTime);
            smoothval = deltTime / ExpAniTime;
            // Whole seconds left, rounded up: with ExpAniTime 10 and 5.3 s elapsed, (int)(5.7)
            // gives 5, so the digit 5 appears; lastTime makes each value show only once.
            int leftTime = (int)(ExpAniTime-deltTime+1);
            cover.fillAmount = smoothval;
            if (leftTime < 6 && leftTime != lastTime)
            {
                zi.text = leftTime.ToString();
                zi.gameObject.SetActiveRecursively(true);
                zi.gameObject.animation.Play();
                SoundHelper.Self.PlaySound("second",SoundType.uiSound);
                lastTime=leftTime;
            }
            // Yielding a plain value resumes the coroutine on the next frame.
            yield return 3;
        }

        if (flgAni)//时间结束
        {
            //关闭倒计时
            switch (oper)
            {
                case 1://摸牌
                    UIOperHelper.Self.DaojishiOver();
                    GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                    break;
                case 2://打牌
                    GameRun.Self.DaojishiOver();
                    GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                    break;
                case 3://吃碰杠
                    if (Desk.Players[0].State != (byte)MJCommData.MJ_PlayerState.MPS_Init)//已坐下
                    {
                        if (Desk.DeskType == (byte)MJCommData.UserScenesType.USTYPE_FreeScenes)//房间类型
                        {
                            MessageLogic.SendMsg_3_1((byte)MJCommData.PlayerEvent.PUE_StandUp, 0, 0);
                        }
                        else if (Desk.DeskType == (byte)MJCommData.UserScenesType.USTYPE_RoomScenes && Desk.Owner != Desk.Players[0].Uid)
                        {
                            MessageLogic.SendMsg_3_1((byte)MJCommData.PlayerEvent.PUE_StandUp, 0, 0);
                            MessageLogic.SendMsg_2_11((byte)MJCommData.RoomEvents.SC_BeginQuitMj, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);
                        }
                    }
                    UIMainOper.Self.ShowGameOper(1);
                    break;
            }

            //变自动
            if (!isAutoState)
            {
                // First timeout makes this 1; the second makes it 2 and switches to auto unless
                // Liangdao[0] is set.
                Daojishi2Auto++;
                if (Daojishi2Auto > 1 && !GameRun.Self.Liangdao[0])
                {
                    this.ISAutoState = true;
                    UIMainOper.Self.ShowGameOper(3);
                }
            }

            Hide();
        }

    }
}
