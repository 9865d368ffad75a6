/*
 * Reads file-field values stored either as a JSON array of file records or as Base64 serialized
 * JSONArray text, and writes them back as JSON.
 */
using Kingdee.BOS.JSON;
using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.Core.Util
{
	public class DbFileValueUtils
	{
		public static JSONArray Deserialize(string fileInfoStirng)
		{
			// Any non-null text that does not start with "[" is taken as the Base64 form; null and
			// "[" text go to the JSON parse.
			if(fileInfoStirng != null && !fileInfoStirng.StartsWith("["))
			{
				return SerializatonUtil.DeserializeFromBase64<JSONArray>(fileInfoStirng);
			}

			try
			{
				DbFile[] fileInfos = JsonConvert.DeserializeObject<DbFile[]>(fileInfoStirng);
				JSONArray jsonArray = new JSONArray();
				// A null or empty array yields an empty JSONArray rather than null.
				if (fileInfos == null || fileInfos.Length == 0)
				{
					return jsonArray;
				}
				foreach (DbFile fileInfo in fileInfos)
				{
					JSONObject jsonObject = new JSONObject();
					jsonObject.Put("FileName", fileInfo.FileName);
					jsonObject.Put("ServerFileName", fileInfo.ServerFileName);
					jsonObject.Put("FileLength", fileInfo.FileLength);
					jsonObject.Put("FileBytesLength", fileInfo.FileBytesLength);
					jsonObject.Put("FileContent", fileInfo.FileContent);

					jsonArray.Add(jsonObject);
				}
				return jsonArray;
			}
			catch
			{
				// When the JSON parse throws, the same text is tried as the Base64 form instead.
				return SerializatonUtil.DeserializeFromBase64<JSONArray>(fileInfoStirng);
			}
		}

		public static string Serialize(JSONArray fileInfo)
		{
			return JsonConvert.SerializeObject(fileInfo);
		}

		#region private class

		private class DbFile
		{
			public string FileName { get; set; }
			public string ServerFileName { get; set; }

			public long FileLength { get; set; }

			public long FileBytesLength { get; set; }

			public byte[] FileContent { get; set; }
		}

		#endregion
	}
}
