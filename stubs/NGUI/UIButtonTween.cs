// Small replacement for NGUI 2's UIButtonTween: a click toggles the tweens of tweenTarget (this object if unset),
// i.e. plays them forward, then back on the next click.
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
    public GameObject tweenTarget;

    void OnClick()
    {
        if (!enabled) return;
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        foreach (UITweener tw in go.GetComponents<UITweener>())
        {
            tw.Toggle();
        }
    }
}
