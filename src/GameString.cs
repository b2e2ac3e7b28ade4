/*
 * Loads the Chinese gameString text asset and deserializes it into the static cnString.
 */
using UnityEngine;

public  class GameString{
    public static CNString cnString;
    public static void Init(){
        TextAsset s=HallResHelper.LoadTexgAsset("Chinese/gameString");
        GameString.cnString=XMlDesSer.XmlDeserialize<CNString>(s.text);
    }
}
