using System.IO;
using System.Xml.Serialization;

namespace DeviceMan
{
    /// <summary>
    /// Turns an object into XML text. Two objects with the same contents give the same text, so
    /// the text can be compared to tell whether a structure has changed.
    /// </summary>
    public static class tObjectSerializer
    {
        public static string SerializeToString<T>(T AObject)
        {
            XmlSerializer ASerializer = new XmlSerializer(typeof(T));
            using (StringWriter AWriter = new StringWriter())
            {
                ASerializer.Serialize(AWriter, AObject);
                return AWriter.ToString();
            }
        }
    }
}
