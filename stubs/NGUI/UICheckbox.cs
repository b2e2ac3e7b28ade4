// Small replacement for NGUI 2's UICheckbox (UIToggle in NGUI 3): a click toggles isChecked.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public bool isChecked;

    void OnClick()
    {
        if (enabled) isChecked = !isChecked;
    }

    public override string HostDescribe()
    {
        return isChecked ? "[x]" : "[ ]";
    }
}
