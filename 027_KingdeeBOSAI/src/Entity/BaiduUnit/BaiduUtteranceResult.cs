/*
 * Top-level Baidu UNIT reply: reads error_code and error_msg and, when there is no error, parses
 * the result block into a BaiduBotResult.
 */
using System;
using System.Data;
using System.Text;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;

namespace Kingdee.BOS.AI.Entity.BaiduUnit
{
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
			// An error code other than 0 returns early, leaving Result null; 0 or none reads the
			// result block.
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.ErrorCode) && this.ErrorCode != "0")
			{
				return;
			}
			// A reply without a result key still gets a BaiduBotResult parsed from an empty
			// object, so Result is non-null on the no-error path.
			JSONObject emptyJsonObject = new JSONObject();
			emptyJsonObject = jsonObject.GetValue("result", emptyJsonObject);
			this.Result = new BaiduBotResult(emptyJsonObject);
		}
	}
}
