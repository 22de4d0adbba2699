using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace CALVONOR.ECRPlugin
{
    /// <summary>
    /// XML text of the messages exchanged with the terminal.
    /// </summary>
    static class XmlHelper
    {
        /// <summary>
        /// The declaration says encoding="utf-8", as Utf8StringWriter reports.
        /// </summary>
        public static string SerializeUtf8<T>(T value)
        {
            var sb = new StringBuilder();
            using (var writer = new Utf8StringWriter(sb))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
            }
            return sb.ToString();
        }

        public static T Deserialize<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
