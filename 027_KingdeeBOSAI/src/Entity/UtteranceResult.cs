/*
 * Base for a whole reply, built from a JSONObject or from raw text.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS.AI.Entity
{
	[Serializable]
	public abstract class UtteranceResult<R> : AbstractUnitEntity
	{
		public string ErrorCode { get; set; }

		public string ErrorMsg { get; set; }

		public abstract R Result { get; set; }

		/// <summary>
		/// Passes null to the base so no parsing happens there, then parses the text here so
		/// ParseJson runs once.
		/// </summary>
		public UtteranceResult(string sContent) : base(null)
		{
			JSONObject jsonObject = JSONObject.Parse(sContent, new JSONObject()) as JSONObject;
			ParseJson(jsonObject);
		}

		public UtteranceResult(JSONObject jsonObject) : base(jsonObject) { }
	}
}
