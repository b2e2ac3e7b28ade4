/*
 * Settings window, registered as "GameSet" (starts hidden). Scene: children CheckSound and
 * CheckMusic (UICheckbox, checked = on), btnColor0, btnColor1, ... (buttons, one per tile back
 * colour, as many as ChangeCol has meshes) and btnClose. The checkboxes switch the sound effects
 * (type 1) and the music (type 2) through MessageLogic.SetSound; a colour button raises
 * MessageLogic.ChangeDeskColor(0, index).
 */
using UnityEngine;

public class UIFrmGameSet : UIWindows
{
    UICheckbox checkSound;
    UICheckbox checkMusic;

    public override void OnAwake()
    {
        base.OnAwake();
        checkSound = transform.FindChild("CheckSound").GetComponent<UICheckbox>();
        checkMusic = transform.FindChild("CheckMusic").GetComponent<UICheckbox>();
        UIEventListener.Get(checkSound.gameObject).onClick = checkSound_OnClick;
        UIEventListener.Get(checkMusic.gameObject).onClick = checkMusic_OnClick;
        for (int i = 0; transform.FindChild("btnColor" + i) != null; i++)
        {
            UIEventListener.Get(transform.FindChild("btnColor" + i).gameObject).onClick = btnColor_OnClick;
        }
        UIEventListener.Get(transform.FindChild("btnClose").gameObject).onClick = btnClose_OnClick;
        SetVisible(false, false);
    }

    void checkSound_OnClick(GameObject obj)
    {
        MessageLogic.SetSound(1, checkSound.isChecked, 1f);
    }

    void checkMusic_OnClick(GameObject obj)
    {
        MessageLogic.SetSound(2, checkMusic.isChecked, 1f);
    }

    void btnColor_OnClick(GameObject obj)
    {
        MessageLogic.ChangeDeskColor(0, int.Parse(obj.name.Substring("btnColor".Length)));
    }

    void btnClose_OnClick(GameObject obj)
    {
        SetVisible(false, false);
    }
}
