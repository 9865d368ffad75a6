/*
 * Baidu UNIT query-understanding part, of which only raw_query is read, into RawQuery.
 */
using System;
using System.Data;
using System.Text;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS.AI.Entity.BaiduUnit
{
	[Serializable]
	public class BaiduQuRes : QuRes
	{
		public BaiduQuRes(JSONObject jsonObject) : base(jsonObject) { }

		protected override void ParseJson(JSONObject jsonObject)
		{
			this.RawQuery = jsonObject.GetString("raw_query");
		}
	}
}
