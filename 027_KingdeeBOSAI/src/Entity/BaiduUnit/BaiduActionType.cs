/*
 * Baidu UNIT action type: reads act_target, act_target_detail, act_type and act_type_detail, and
 * fixes the satisfy and clarify type names as literal strings.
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
	public class BaiduActionType : ActionType
	{
		public override string SatisfyActType
		{
			get
			{
				return "satisfy";
			}
		}

		public override string ClarifyActType
		{
			get
			{
				return "clarify";
			}
		}

		public BaiduActionType(JSONObject jsonObject) : base(jsonObject) { }

		/// <summary>
		/// No defaults are applied here; each property gets whatever GetString returns for its key.
		/// </summary>
		protected override void ParseJson(JSONObject jsonObject)
		{
			this.ActTarget = jsonObject.GetString("act_target");
			this.ActTargetDetail = jsonObject.GetString("act_target_detail");
			this.ActType = jsonObject.GetString("act_type");
			this.ActTypeDetail = jsonObject.GetString("act_type_detail");
		}
	}
}
