/*
 * Baidu UNIT form of an action, read from action_id, main_exe, say and a nested action_type
 * object.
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
	public class BaiduAction : Action<BaiduActionType>
	{
		public override BaiduActionType ActionType { get; set; }

		public BaiduAction(JSONObject jsonObject) : base(jsonObject) { }

		protected override void ParseJson(JSONObject jsonObject)
		{
			this.ActionId = jsonObject.GetString("action_id");
			this.MainExe = jsonObject.GetString("main_exe");
			this.Say = jsonObject.GetString("say");
			JSONObject emptyJsonObject = new JSONObject();
			// A missing action_type falls back to an empty object, so ActionType is set whenever
			// ParseJson runs.
			JSONObject actionTypeJsonObject = jsonObject.GetValue("action_type", emptyJsonObject);
			this.ActionType = new BaiduActionType(actionTypeJsonObject);
		}
	}
}
