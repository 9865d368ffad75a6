// Stand-in for FarPoint.Win.Serializer's object encoding: an object is encoded as Base64 text of
// its binary serialization, so it can be kept in an XML element and read back from it.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;

namespace FarPoint.Win
{
	public static class Serializer
	{
		public static string EncodeObject(object value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			using (MemoryStream stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, value);
				return Convert.ToBase64String(stream.ToArray());
			}
		}

		/// <summary>Reads the element the reader is on (or the first one after it) into a node.</summary>
		public static XmlNode ExtractNode(XmlReader reader)
		{
			if (reader.ReadState == ReadState.Initial)
			{
				reader.Read();
			}
			reader.MoveToContent();
			return new XmlDocument().ReadNode(reader);
		}

		/// <summary>The object encoded in the node's text; null for an empty node.</summary>
		public static object CreateObjectInstanceAndDeserialize(XmlNode node, Type type)
		{
			string text = node == null ? null : node.InnerText.Trim();
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(text)))
			{
				object value = new BinaryFormatter().Deserialize(stream);
				if (value != null && type != null && !type.IsInstanceOfType(value))
				{
					throw new InvalidCastException("The encoded object is a " + value.GetType() + ", not a " + type + ".");
				}
				return value;
			}
		}
	}
}
