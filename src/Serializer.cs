using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public class Serializer
{
	/// <summary>
	/// Loads the TextAsset at path from Resources and reads its text as XML into T.
	/// </summary>
	public static T DeserializeTextAsset<T>(string path)
	{
		TextAsset asset = Resources.Load<TextAsset>(path);
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using(StringReader reader = new StringReader(asset.text))
		{
			return (T)serializer.Deserialize(reader);
		}
	}
}
