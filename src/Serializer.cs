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
			// ASCII encoding, matching what DeserializeFromString reads back.
			return Encoding.ASCII.GetString(stream.ToArray());
		}
	}

	public static T DeserializeFromString<T>(string xmlString) {
		XmlSerializer serializer = new XmlSerializer(typeof (T));
		T result;
		// Text before the XML declaration is ignored. A string without one makes Substring throw.
		int pos = xmlString.IndexOf("<?xml");
		using (MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(xmlString.Substring(pos))))
		{
			result = (T) serializer.Deserialize(stream);
		}
		return result;
	}
}
