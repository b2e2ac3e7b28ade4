/*
 * Busy indicator shown while logging in. Scene object (active at load, hides itself in Awake);
 * an optional child Label (UILabel) shows the text given to ShowProgress.
 */
using UnityEngine;

public class UIFrmProgress : MonoBehaviour
{
    static UIFrmProgress Self;
    UILabel label;

    void Awake()
    {
        Self = this;
        Transform t = transform.FindChild("Label");
        if (t != null)
        {
            label = t.GetComponent<UILabel>();
        }
        gameObject.SetActiveRecursively(false);
    }

    public static void ShowProgress(string text)
    {
        Self.gameObject.SetActiveRecursively(true);
        if (Self.label != null)
        {
            Self.label.text = text;
        }
    }

    public static void HiddenProgress()
    {
        Self.gameObject.SetActiveRecursively(false);
    }
}
