using System.Xml.Serialization;
using System.IO;
using System.Text;
using UnityEngine;

public class Prefs
{
	public static void Save<T> (string name, T instance) {
		XmlSerializer serializer = new XmlSerializer (typeof(T));

		using (var stream = new MemoryStream ()) {
			serializer.Serialize (stream, instance);
			var str = new AntiHackString (name);
			// The XML is stored as the UTF-8 the serializer writes, so any character survives.
			str.p_value = Encoding.UTF8.GetString (stream.ToArray ());
			str.SaveToPrefs ();
		}
	}

	public static T Load<T> (string name) {
		// A missing key yields default(T), which is null for reference types.
		if (!PlayerPrefs.HasKey (name))
			return default(T);
		
		var str = new AntiHackString (name);
		str.LoadFromPrefs ();
		// A tampered value reads as null: the same as a missing key.
		if (str.p_value == null)
			return default(T);

		XmlSerializer serializer = new XmlSerializer (typeof(T));
		T result = default(T);
		// Text before the XML declaration is dropped. Without the declaration, IndexOf returns -1
		// and Substring throws.
		int pos = str.p_value.IndexOf ("<?xml");
		using (var stream = new MemoryStream (Encoding.UTF8.GetBytes (str.p_value.Substring (pos)))) {
			result = (T)serializer.Deserialize (stream);
		}

		return result;
	}
}
