// Small replacement for NGUI 2's TweenTransform: moves its transform between the `from` and `to` transforms
// (position, rotation, scale); without `from` it starts where the object stood when first sampled.
using UnityEngine;

public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;

    bool mCached;
    Vector3 mPos, mScale;
    Quaternion mRot;

    protected override void Sample(float factor)
    {
        if (to == null) return;
        Transform t = transform;
        if (!mCached)
        {
            mCached = true;
            mPos = t.position;
            mRot = t.rotation;
            mScale = t.localScale;
        }
        Vector3 p = from != null ? from.position : mPos;
        Quaternion r = from != null ? from.rotation : mRot;
        Vector3 s = from != null ? from.localScale : mScale;
        t.position = Vector3.Lerp(p, to.position, factor);
        t.rotation = Quaternion.Slerp(r, to.rotation, factor);
        t.localScale = Vector3.Lerp(s, to.localScale, factor);
    }
}
