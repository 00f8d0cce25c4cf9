/*
 * Converts objects to and from XML strings with XmlSerializer for type T.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;

public class Serializer
{
	public static string SerializeToString<T>(T instance) {
		XmlSerializer serializer = new XmlSerializer(typeof (T));

		using (MemoryStream stream = new MemoryStream())
		{
			serializer.Serialize(stream, instance);
			// UTF-8, as the serializer writes it and DeserializeFromString reads it back.
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	public static T DeserializeFromString<T>(string xmlString) {
		XmlSerializer serializer = new XmlSerializer(typeof (T));
		T result;
		// Text before the XML declaration is skipped; a string with no "<?xml" gives -1, and
		// Substring then throws ArgumentOutOfRangeException.
		int pos = xmlString.IndexOf("<?xml");
		using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(xmlString.Substring(pos))))
		{
			result = (T) serializer.Deserialize(stream);
		}
		return result;
	}
}
