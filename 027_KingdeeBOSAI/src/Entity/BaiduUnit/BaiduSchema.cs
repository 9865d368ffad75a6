/*
 * Baidu UNIT schema: the current intent plus the merged slots, kept both as the raw JSONArray and
 * as parsed BaiduBotSlot objects.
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
	public class BaiduSchema : Schema<BaiduBotSlot>
	{
		public override List<BaiduBotSlot> BotMergedSlots { get; set; }

		public BaiduSchema(JSONObject jsonObject) : base(jsonObject) { }

		protected override void ParseJson(JSONObject jsonObject)
		{
			this.BotMergedSlots = new List<BaiduBotSlot>();
			this.CurrentQuIntent = jsonObject.GetString("current_qu_intent");
			JSONArray jsonArray = jsonObject.GetValue("bot_merged_slots", new JSONArray());
			// The raw array is kept alongside the typed list; a missing key gives an empty array
			// for both.
			this.JsonSlots = jsonArray;
			if (jsonArray.Count > 0)
			{
				for (int i = 0; i < jsonArray.Count; i++)
				{
					BaiduBotSlot botSlot = new BaiduBotSlot(jsonArray[i] as JSONObject);
					this.BotMergedSlots.Add(botSlot);
				}
			}
		}
	}
}
