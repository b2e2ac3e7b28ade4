/*
 * Floating text (e.g. "+500金币" after the login prize): CreateLable puts a label under the lobby's
 * hallCenter, which rises and fades out over showTime seconds and is then destroyed. Needs no
 * scene object of its own.
 */
using UnityEngine;

public class UIShowLable : MonoBehaviour
{
    const float showTime = 2f;
    const float riseSpeed = 60f;

    UILabel label;
    float beginTime;

    public static void CreateLable(string text, Color bColor, Color eColor)
    {
        GameObject go = new GameObject("ShowLable");
        go.transform.parent = UIHall.static_hallCenter;
        go.transform.localPosition = Vector3.zero;
        UILabel lb = go.AddComponent<UILabel>();
        lb.text = text;
        lb.color = bColor;
        lb.bColor = bColor;
        lb.eColor = eColor;
        go.AddComponent<UIShowLable>().label = lb;
    }

    void Start()
    {
        beginTime = Time.time;
        Destroy(gameObject, showTime);
    }

    void Update()
    {
        transform.localPosition += new Vector3(0, riseSpeed * Time.deltaTime, 0);
        Color c = label.color;
        c.a = 1f - Mathf.Clamp01((Time.time - beginTime) / showTime);
        label.color = c;
    }
}
