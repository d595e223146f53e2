using System.IO;
using System.Xml.Serialization;

namespace Gardenor.Common.Helpers
{
    public static class XmlSerializeHelper
    {
        /// <summary>
        /// Reads a T from the XML file at path with XmlSerializer. A missing or malformed file
        /// throws.
        /// </summary>
        public static T LoadFromFile<T>(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
