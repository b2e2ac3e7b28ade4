/*
 * Shows a roll of two dice by cycling random faces, then the given faces, and hides the object
 * afterwards. Start caches both sprites and hides the object, so Play needs Start to have run
 * first.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 骰子: 两个 UISprite 子物体 saizi1/saizi2, 点数 n 显示 sprite "saizi" + n
/// </summary>
public class Saizi : MonoBehaviour
{
    UISprite[] saizi = new UISprite[2];

    private static Saizi self = null;
    public static Saizi Self
    {
        get { return self; }
    }

    // Use this for initialization
    void Start()
    {
        // Only the first instance to start becomes Self.
        if (self == null)
        {
            self = this;
        }
        saizi[0] = transform.FindChild("saizi1").GetComponent<UISprite>();
        saizi[1] = transform.FindChild("saizi2").GetComponent<UISprite>();
        gameObject.SetActiveRecursively(false);
    }

    //前一半时间滚动,后一半显示点数,然后隐藏
    public void Play(byte val1, byte val2, float time)
    {
        gameObject.SetActiveRecursively(true);
        // A new roll cancels the previous coroutine, so an older roll cannot hide the dice partway
        // through this one.
        StopAllCoroutines();
        StartCoroutine(play(val1, val2, time));
    }

    IEnumerator play(byte val1, byte val2, float time)
    {
        float endTime = Time.time + time / 2;
        while (Time.time < endTime)
        {
            // The integer upper bound is exclusive, so faces run from 1 to 6, changing every 0.1
            // s. With time 2, they roll for 1 s and then show val1 and val2 for 1 s.
            saizi[0].spriteName = "saizi" + Random.Range(1, 7);
            saizi[1].spriteName = "saizi" + Random.Range(1, 7);
            yield return new WaitForSeconds(0.1f);
        }
        saizi[0].spriteName = "saizi" + val1;
        saizi[1].spriteName = "saizi" + val2;
        yield return new WaitForSeconds(time / 2);
        gameObject.SetActiveRecursively(false);
    }
}
