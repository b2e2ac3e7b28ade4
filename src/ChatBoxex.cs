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
    }

    public static void ShowChatBox(int index, string msg)
    {
        //0 , 1, 2 分所对应ChatBox index
        if (index < staticChatBox.Length && staticChatBox[index] != null)
            staticChatBox[index].ShowTip(msg, ShowTime);
    }
}
