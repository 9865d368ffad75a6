// Stand-in for the queue client's MDS.GeneralHelper: turns a message body object into bytes and back
// with the framework's binary formatter, so any [Serializable] object can travel in a message.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MDS
{
	public static class GeneralHelper
	{
		public static byte[] SerializeObject(object obj)
		{
			if (obj == null)
			{
				return null;
			}
			using (MemoryStream stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, obj);
				return stream.ToArray();
			}
		}

		public static object DeserializeObject(byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0)
			{
				return null;
			}
			using (MemoryStream stream = new MemoryStream(bytes))
			{
				return new BinaryFormatter().Deserialize(stream);
			}
		}
	}
}
