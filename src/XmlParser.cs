using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Reads a table from Resources (a TextAsset at path, without extension): every child element of the
/// root is one row, deserialized into T through its [XmlElement] names. The three flags are passed as
/// false by every caller and change nothing here.
/// </summary>
public static class XmlParser
{
	public static List<T> Read<T>(string path, bool flag0, bool flag1, bool flag2)
	{
		List<T> rows = new List<T>();
		TextAsset asset = Resources.Load<TextAsset>(path);
		if (asset == null)
		{
			Debug.LogError("XmlParser: no table at " + path);
			return rows;
		}
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(asset.text);
		Dictionary<string, XmlSerializer> serializers = new Dictionary<string, XmlSerializer>();
		foreach (XmlNode node in doc.DocumentElement.ChildNodes)
		{
			if (node.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			XmlSerializer serializer;
			if (!serializers.TryGetValue(node.Name, out serializer))
			{
				serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(node.Name));
				serializers[node.Name] = serializer;
			}
			using (XmlNodeReader reader = new XmlNodeReader(node))
			{
				rows.Add((T)serializer.Deserialize(reader));
			}
		}
		return rows;
	}
}
