using System.IO;
using System.Xml.Serialization;

namespace Dalvovo.Utils
{
    public static class XMLUtils
    {
        /// <summary>
        /// Reads the file at fullPath as a T with XmlSerializer. A missing file or malformed XML
        /// throws.
        /// </summary>
        public static T ParseMessageFromFile<T>(string fullPath)
        {
            using (var stream = File.OpenRead(fullPath))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
