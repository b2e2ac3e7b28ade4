/*
 * Reads one T from an XML string with a new XmlSerializer per call.
 */
using System.IO;
using System.Xml.Serialization;

// xml 反序列化
public static class XMlDesSer
{
    public static T XmlDeserialize<T>(string xml)
    {
        XmlSerializer xs = new XmlSerializer(typeof(T));
        using (StringReader sr = new StringReader(xml))
        {
            return (T)xs.Deserialize(sr);
        }
    }
}
