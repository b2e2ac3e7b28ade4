/*
 * Awake copies the chat bubbles into a static array so ShowChatBox can show a message in bubble
 * index for ten seconds, ignoring unset bubbles.
 */
using UnityEngine;

public class ChatBoxex : MonoBehaviour
{
    const float ShowTime = 10;
    public UIGameTip[] ChatBox;
    static UIGameTip[] staticChatBox;

    void Awake()
    {
        staticChatBox = ChatBox;
        MessageLogic.event_MoreChat += MessageLogic_event_MoreChat;
    }

    // 聊天: type2 是聊天声音编号 (sound/2_<type2>)
    void MessageLogic_event_MoreChat(int type, int type2, int siteIndex, int frmId, int uid, string msg)
    {
        ShowChatBox(siteIndex, msg);
        SoundHelper.Self.PlayChatSound(type2.ToString(), SoundType.chatSound, null);
    }

    public static void ShowChatBox(int index, string msg)
    {
        //0 , 1, 2 分所对应ChatBox index
        if (index < staticChatBox.Length && staticChatBox[index] != null)
            staticChatBox[index].ShowTip(msg, ShowTime);
    }
}
