// Small replacement for NGUI 2's UITweener: runs a factor from 0 (from) to 1 (to) over duration seconds in Update,
// forward or reverse; when it arrives it sends callWhenFinished (by name) to its own object.
// Unlike NGUI a tween waits for Play/Toggle instead of playing when the scene starts.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public string callWhenFinished;

    float mFactor;
    float mDirection = 1f;
    bool mPlaying;

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        mPlaying = true;
        enabled = true;
    }

    // Plays back from where it is now; from the start it plays forward (NGUI's Toggle).
    public void Toggle()
    {
        Play(mFactor <= 0f ? true : mDirection < 0f);
    }

    // Back to the start of the current direction, and sampled there.
    public void Reset()
    {
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor);
    }

    void Update()
    {
        if (!mPlaying) return;
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor = Mathf.Clamp01(mFactor + step * mDirection);
        Sample(mFactor);
        if ((mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f))
        {
            mPlaying = false;
            if (!string.IsNullOrEmpty(callWhenFinished))
            {
                gameObject.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    protected abstract void Sample(float factor);
}
