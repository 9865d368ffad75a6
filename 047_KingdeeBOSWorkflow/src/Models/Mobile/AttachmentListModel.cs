/*
 * Builds the attachment list answer for mobile clients. The constructor takes a message, a result
 * code and data rows, and turns each row into AttachmentData through its implicit operator.
 * ConvertDataToJson serializes the whole object with Json.NET and ignores config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft;
using Newtonsoft.Json;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Workflow.Models.Mobile
{
    /// <summary>
    /// 附件列表结果对象 
    /// </summary>
	public class AttachmentListModel : IMobileJsonConvert
	{
		public string Message { get; set; }
		public int Result { get; set; }
		public List<AttachmentData> Data { get; set; }

		public AttachmentListModel(string msg, int result, DynamicObjectCollection collection)
		{
			Message = msg;
			Result = result;
			Data = BuildAttachmentData(collection);
		}

		private List<AttachmentData> BuildAttachmentData(DynamicObjectCollection collection)
		{
			List<AttachmentData> list = new List<AttachmentData>();
			// collection must not be null; an empty collection gives an empty Data list.
			List<DynamicObject> attachmentRows = collection.ToList();
			foreach (var item in attachmentRows)
			{
				AttachmentData attach = (AttachmentData)item;
				list.Add(attach);
			}
			return list;
		}

		public string ConvertDataToJson(BillMobileDataConfig config)
		{
            return JsonConvert.SerializeObject(this);
        }
	}

	/// <summary>
	/// 附件数据
	/// </summary>
	[Serializable]
	public class AttachmentData
	{
		public int AttID { get; set; }

		/// <summary>
		/// 附件名
		/// </summary>
		public string AttName { get; set; }

		/// <summary>
		/// 附件大小
		/// </summary>
		public string AttSize { get; set; }

		/// <summary>
		/// Reads AttID, AttName and AttSize from the row. Convert.ToInt32 turns a null id into 0,
		/// while the two string casts throw InvalidCastException for any value that is neither a
		/// string nor null.
		/// </summary>
		public static implicit operator AttachmentData(DynamicObject obj)
		{
			AttachmentData data = new AttachmentData
			{
				AttID = Convert.ToInt32(obj["AttID"]),
				AttName = (string)obj["AttName"],
				AttSize = (string)obj["AttSize"]
			};
			return data;
		}
    }
}
