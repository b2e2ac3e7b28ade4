/*
 * Exposes one shared instance whose legacy Animation component supplies clips by the state names
 * held in the constants below.
 */
using UnityEngine;

public class MJAniRes : MonoBehaviour {

    public const string mjIdleAni = "mjIdleAni";
    public const string mjStandAni = "mjStandAni";
    public const string mjStandAni1 = "mjStandAni1";
    public const string mjTurnOverAni = "mjTurnOverAni";
    public const string mjNextAni = "mjNextAni";
    public const string mjMoveToAni = "mjMoveToAni";
    public const string mjMoveUpAni = "mjMoveUpAni";
    public const string mjStandBigAni = "mjStandBigAni";
    public const string mjDaopai = "mjDaopai";
    public const string mjPupai = "mjPupai";



    /// <summary>
    /// Stays null until the first instance's Awake runs.
    /// </summary>
    private static MJAniRes self = null;
    public static MJAniRes Self
    {
        get
        {
            return self;
        }
    }

    /// <summary>
    /// Only the first instance to wake registers; later instances leave Self unchanged.
    /// </summary>
    void Awake()
    {
        if (self == null)
        {
            self = this;
        }
    }
    /// <summary>
    /// Looks up the named AnimationState on this object's Animation component and returns that
    /// state's clip.
    /// </summary>
    public AnimationClip GetAni(string name)
    {
        return this.animation [name].clip;
    }

}
