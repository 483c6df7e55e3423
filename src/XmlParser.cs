using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

public class XmlParser
{
	// Each child element of the root is one record; its attributes fill T's string fields of the same name.
	public static List<T> Read<T>(string path, bool option1, bool option2) where T : new()
	{
		List<T> list = new List<T>();
		TextAsset asset = Resources.Load<TextAsset>(path);
		if (asset == null)
			return list;

		XmlDocument doc = new XmlDocument();
		doc.LoadXml(asset.text);
		foreach (XmlElement element in doc.DocumentElement.SelectNodes("*"))
		{
			T record = new T();
			foreach (XmlAttribute attribute in element.Attributes)
			{
				FieldInfo field = typeof(T).GetField(attribute.Name);
				if (field != null && field.FieldType == typeof(string))
					field.SetValue(record, attribute.Value);
			}
			list.Add(record);
		}
		return list;
	}
}
