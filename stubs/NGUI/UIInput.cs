// Small replacement for NGUI 2's UIInput: an edit field holding text, shown through its label (the child UILabel
// unless set). Typed text arrives as the OnInput message (UICamera.Type) and replaces the text.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public bool isPassword;
    string mText = "";
    UILabel mLabel;

    public UILabel label
    {
        get
        {
            if (mLabel == null) label = GetComponentInChildren<UILabel>();
            return mLabel;
        }
        set
        {
            mLabel = value;
            if (mLabel != null) mLabel.input = this;
        }
    }

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            if (label != null) label.text = mText;
        }
    }

    void OnInput(string input)
    {
        text = input;
    }

    public override string HostDescribe()
    {
        if (!enabled || !gameObject.activeInHierarchy) return null;
        string shown = isPassword ? new string('*', mText.Length) : mText;
        return "input: [" + shown + "]" + (UICamera.selectedObject == gameObject ? " (selected)" : "");
    }
}
