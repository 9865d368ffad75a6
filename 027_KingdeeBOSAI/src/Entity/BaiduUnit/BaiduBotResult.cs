/*
 * Parses the result block of a Baidu UNIT reply into a session id, a list of actions, the
 * query-understanding part and the schema, each built by its own entity class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS.AI.Entity.BaiduUnit
{
	[Serializable]
	public class BaiduBotResult : BotResult<BaiduAction, BaiduQuRes, BaiduSchema>
	{
		public override List<BaiduAction> ActionList { get; set; }

		public override BaiduQuRes QuRes { get; set; }

		public override BaiduSchema Schema { get; set; }

		public BaiduBotResult(JSONObject jsonObject) : base(jsonObject) { }

		protected override void ParseJson(JSONObject jsonObject)
		{
			// Created before parsing, so ActionList is an empty list rather than null when
			// action_list is absent or empty.
			this.ActionList = new List<BaiduAction>();
			this.SessionId = jsonObject.GetString("session_id");
			JSONArray emptyJsonArray = new JSONArray();
			JSONArray actionListJsonArray = jsonObject.GetValue("action_list", emptyJsonArray);
			if (actionListJsonArray.Count > 0)
			{
				for (int i = 0; i < actionListJsonArray.Count; i++)
				{
					// An element that is not a JSON object becomes null, and BaiduAction then
					// skips parsing and keeps default properties.
					BaiduAction action = new BaiduAction(actionListJsonArray[i] as JSONObject);
					this.ActionList.Add(action);
				}
			}
			JSONObject emptyJsonObject = new JSONObject();
			JSONObject quResJsonObject = jsonObject.GetValue("qu_res", emptyJsonObject);
			this.QuRes = new BaiduQuRes(quResJsonObject);
			// qu_res and schema share one empty fallback object when either key is missing.
			JSONObject schemaJsonObject = jsonObject.GetValue("schema", emptyJsonObject);
			this.Schema = new BaiduSchema(schemaJsonObject);
		}
	}
}
