/*
 * Drives one tile: its value picks the face texture and suit, property setters pose, lift, show or
 * hide it, input messages become static events that all tiles share, and coroutines slide it
 * between poses. The first LocalPos write records a home position. Init restores that position and
 * leaves the tile hidden, face-down and with events off, so one tile object can be reset and
 * reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Majiang : MonoBehaviour {
    /// <summary>
    /// Its local transform, not the tile's, is what TurnRound, TurnDown and ISelected rotate and
    /// offset, so those calls never disturb the tile's layout position.
    /// </summary>
    public Renderer PaiRender;
    public GameObject Shaoguang;
    public MeshFilter currMesh;
    /// <summary>
    /// Init zeroes this field directly and skips the PaiVal setter, so the old face texture stays
    /// on the hidden tile until a new value is set.
    /// </summary>
    private byte paiVal = 0;
    private byte owner;
    [HideInInspector]
    public PaiHuase Huase;
    private bool eventEnable;
    // UIEventEnable 仅可选择
    public bool uiEventsEnable = false;
    public BoxCollider colliderEnable;
    private int backColorIndex;

    private bool iselected = false;
    private bool visible = false;
    private bool bInit = false;
    private Vector3 initPos;

    public static event paiEvents paiClick;
    public static event paiEvents uipaiClick;
    public static event paiEvents paiMouseIn;
    public static event paiEvents uipaiMouseIn;
    public static event paiEvents paiMouseOut;
    public static event paiEvents uipaiMouseOut;

    #region **************** propertys
    public byte Owner {
        get { return owner; }
        set { owner = value; }
    }
    public bool EventsEnable {
        get { return eventEnable; }
        set {
            eventEnable = value;
            colliderEnable.enabled = value;
        }
    }
    public byte PaiVal {
        get { return paiVal; }
        set {
            paiVal = value;
            updateHuase();
            // Looks up the raw value (isNormal false); a value with no loaded texture returns null
            // and leaves the material without a texture.
            PaiRender.material.mainTexture = ResHelper.GetMJRes(value,false);
        }
    }
    public int BackColorIndex {
        set {
            if (backColorIndex != value) {
                backColorIndex = value;
                currMesh.mesh = ChangeCol.GetMesh(value);
            }
        }
    }
    void updateHuase() {
        // Bounds are tested in order: 21 fails <8 and <19 but passes <30, so it becomes Wan; 0 is
        // Feng, and 41 or anything higher is Hua.
        if (paiVal < 8) { // 东南西北中发白
            Huase = PaiHuase.Feng;
        }
        else if (paiVal < 19) {
            Huase = PaiHuase.Tiao;
        }
        else if (paiVal < 30) {
            Huase = PaiHuase.Wan;
        }
        else if (paiVal < 41) {
            Huase = PaiHuase.Tong;
        }
        else {
            Huase = PaiHuase.Hua;
        }
    }
    public bool TurnRound {
        set {
            if (value)
                PaiRender.transform.localRotation = Quaternion.Euler(0, 0, -90);
            else
                PaiRender.transform.localRotation = Quaternion.Euler(0, -180, 90);
        }
    }
    public bool TurnDown {
        set {
            if (value)
                PaiRender.transform.localRotation = Quaternion.Euler(0, 180, 90);
            else
                PaiRender.transform.localRotation = Quaternion.Euler(90, 90, 0);
        }
    }
    public bool ISelected {
        get { return iselected; }
        set {
            iselected = value;
            if (value == true) {
                // Only the render child moves, 0.06 along local z, so deselecting puts it back
                // exactly.
                PaiRender.transform.localPosition = new Vector3(0, 0, -0.06f);
            }
            else {
                PaiRender.transform.localPosition = Vector3.zero;
            }
        }
    }
    public bool Visible {
        get { return visible; }
        set {
            // The flag is stored even when the object is already in that state; the activation
            // work runs only when the two differ.
            visible = value;
            if (gameObject.active != value) {
                if (value == true) {
                    gameObject.active = true;
                    PaiRender.gameObject.active = true;
                }
                else {
                    // 收起牌时，直接取消选中状态
                    ISelected = false;
                    // enabled 对GameObject无效
                    gameObject.SetActiveRecursively(false);
                }
            }
        }
    }
    // 显示牌，并设置层次
    public bool To2D {
        // False is ignored and neither hides the tile nor changes its layer; To3D below does the
        // same but passes false to LayerHelper.SetLayer.
        set {
            if (value == true) {
                Visible = value;
                LayerHelper.SetLayer(transform, true);
            }
        }
    }
    // 显示牌，并设置层次
    public bool To3D {
        set {
            if (value == true) {
                Visible = value;
                LayerHelper.SetLayer(transform, false);
            }
        }
    }
    public Vector3 LocalPos {
        get { return initPos; }
        set {
            // Only the first write sticks, so later layout writes cannot shift the position Init
            // returns to; until then it is Vector3.zero.
            if (bInit != true) {
                bInit = true;
                initPos = value;
            }
        }
    }
    public bool PlayShaoguang {
        set {
            if (Shaoguang.active != value) {
                Shaoguang.SetActiveRecursively(value);
            }
        }   
    }
    #endregion


    #region *************** funcs
    /// <summary>
    /// Needs a parent transform, an Animation component and colliderEnable. Events go off before
    /// the object is hidden, and Huase is cleared by hand because paiVal is zeroed without the
    /// setter that derives it.
    /// </summary>
    public void Init() {
        transform.localPosition = initPos;
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        transform.rotation = transform.parent.rotation;
        animation.Stop();
        PaiRender.transform.localRotation = Quaternion.Euler(0, -180, 90);
        PaiRender.transform.localPosition = Vector3.zero;
        EventsEnable = false;
        paiVal = 0;
        Visible = false;
        Huase = PaiHuase.None;
    }
    public void ChangeColor(Color32 col) {
        PaiRender.material.color = col;
    }
    public void ReColor() {
        PaiRender.material.color = Color.white;
    }

    /// <summary>
    /// The indexer returns null while the clip is missing, so each name is added only once.
    /// </summary>
    public void AddAni(string name) {
        if (null == animation[name]) {
            animation.AddClip(MJAniRes.Self.GetAni(name), name);
        }
    }
    #endregion

    #region *************** click events
    /// <summary>
    /// A press raises mouse-in and the release raises mouse-out, the same pair OnHover raises, so
    /// listeners cannot tell a press from a hover.
    /// </summary>
    private void OnPress(bool isPressed)
    {
        if(isPressed)
            G_OnMouseEnter();
        else
            G_OnMouseExit();
    }
    private void OnClick()
    {
        G_OnMouseDown();
    }
    private void OnHover(bool isOver)
    {
        if(isOver)
            G_OnMouseEnter();
        else
            G_OnMouseExit();
    }
    // 点击牌
    public void G_OnMouseDown() {
        if (EventsEnable && paiClick != null) {
            paiClick(this);
        }
        if (uiEventsEnable && uipaiClick != null) {
            uipaiClick(this);
        }
    }
    // 选中状态
    public void G_OnMouseEnter() {
        if (EventsEnable && paiMouseIn != null) {
            paiMouseIn(this);
        }
        if (uiEventsEnable && uipaiMouseIn != null) {
            uipaiMouseIn(this);
        }
    }
    // 未选中状态
    public void G_OnMouseExit() {
        if (EventsEnable && paiMouseOut != null) {
            paiMouseOut(this);
        }
        if (uiEventsEnable && uipaiMouseOut != null) {
            uipaiMouseOut(this);
        }
    }
    #endregion
    #region ******* 动画
    public void MoveTo(Vector3 pos, float time) {
        // Coroutines cannot start on an inactive object, so a hidden tile, like a zero or negative
        // time, jumps straight to the target.
        if (time > 0.0f && gameObject.active) {
            StartCoroutine(move(pos, time));
        }
        else {
            transform.localPosition = pos;
        }
    }

    IEnumerator move(Vector3 endPos, float time) {
        float val = 0.0f;
        float smoothval = 0;
        float bTime = Time.time;
        Vector3 begPos = transform.localPosition;
        // Elapsed time drives the blend, so the duration does not depend on frame rate. With time
        // 0.5 the tile is halfway after 0.25 s; on the last pass the fraction is 1 or more, which
        // Lerp clamps, so the tile ends exactly on endPos.
        while (val < time) {
            val = Time.time - bTime;
            smoothval = val / time;
            transform.localPosition = Vector3.Lerp(begPos, endPos, smoothval);
            yield return 2;
        }
    }

    public void MoveTo(Vector3 pos, Vector3 scale, float time) {
        if (time > 0.0f && gameObject.active) {
            StartCoroutine(moveScale(pos, scale, time));
        }
        else {
            transform.localPosition = pos;
            transform.localScale = scale;
        }
    }

    IEnumerator moveScale(Vector3 endPos, Vector3 endScale, float time) {
        float val = 0.0f;
        float smoothval = 0;
        float bTime = Time.time;
        Vector3 begPos = transform.localPosition;
        Vector3 begScale = transform.localScale;
        while (val < time) {
            val = Time.time - bTime;
            smoothval = val / time;
            // Blends from the current value, not begPos, so each frame covers a share of the
            // remaining distance and the motion eases out; the last pass still lands on the
            // target.
            transform.localPosition = Vector3.Lerp(transform.localPosition, endPos, smoothval);
            transform.localScale = Vector3.Lerp(transform.localScale, endScale, smoothval);
            yield return 2;
        }
    }

    public void MoveTo(Transform fromTrans, Transform toTrans, float time) {
        if (time > 0.0f && gameObject.active) {
            StartCoroutine(moveTrans(fromTrans, toTrans, time));
        }
        else {
            transform.position = toTrans.position;
            transform.rotation = toTrans.rotation;
            transform.localScale = toTrans.localScale;
        }
    }
    IEnumerator moveTrans(Transform fromTrans, Transform toTrans, float time) {
        float val = 0.0f;
        float smoothval = 0;
        float bTime = Time.time;

        // Both transforms are sampled once, so later movement of either is ignored; positions and
        // rotation are world values, and scale is local.
        Vector3 fpos = fromTrans.position;
        Vector3 tpos = toTrans.position;
        Vector3 fscale = fromTrans.localScale;
        Vector3 tscale = toTrans.localScale;
        Quaternion fqua = fromTrans.rotation;
        Quaternion tquat = toTrans.rotation;
        while (val < time) {
            val = Time.time - bTime;
            smoothval = val / time;
            transform.position = Vector3.Lerp(fpos, tpos, smoothval);
            transform.rotation = Quaternion.Slerp(fqua, tquat, smoothval);
            transform.localScale = Vector3.Lerp(fscale, tscale, smoothval);
            yield return 2;
        }
    }
    #endregion
}
