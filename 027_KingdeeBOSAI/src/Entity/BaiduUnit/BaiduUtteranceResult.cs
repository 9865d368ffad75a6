using System;
using System.Data;
using System.Text;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;

namespace Kingdee.BOS.AI.Entity.BaiduUnit
{
	/// <summary>
	/// Top-level Baidu UNIT reply: error_code, error_msg and the result block.
	/// </summary>
	[Serializable]
	public class BaiduUtteranceResult : UtteranceResult<BaiduBotResult>
	{
		public override BaiduBotResult Result { get; set; }

		public BaiduUtteranceResult(string sContent) : base(sContent) { }

		public BaiduUtteranceResult(JSONObject jsonObject) : base(jsonObject) { }

		protected override void ParseJson(JSONObject jsonObject)
		{
			this.ErrorCode = jsonObject.GetString("error_code");
			this.ErrorMsg = jsonObject.GetString("error_msg");
			// Returns early when error_code is empty or whitespace, leaving Result null. The
			// result block is parsed only when an error code is present.
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.ErrorCode))
			{
				return;
			}
			JSONObject emptyJsonObject = new JSONObject();
			emptyJsonObject = jsonObject.GetValue("result", emptyJsonObject);
			this.Result = new BaiduBotResult(emptyJsonObject);
		}
	}
}
