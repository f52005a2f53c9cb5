using System.IO;

namespace BRASATEC.Desktop.Data.XmlSerializers.Core
{
    /// <summary>
    /// Writes an object to XML text and reads it back, with System.Xml.Serialization.
    /// </summary>
    public static class XmlSerializer<T>
    {
        private static readonly System.Xml.Serialization.XmlSerializer _serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));

        /// <summary>
        /// Throws InvalidOperationException when the text is not XML of a T.
        /// </summary>
        public static T ReadFromString(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)_serializer.Deserialize(reader);
            }
        }

        public static string WriteToString(T value)
        {
            using (var writer = new StringWriter())
            {
                _serializer.Serialize(writer, value);
                return writer.ToString();
            }
        }
    }
}
