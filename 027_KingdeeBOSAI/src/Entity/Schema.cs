/*
 * Base for a reply schema: the current intent, the raw slots array and a typed slot list whose
 * element type each subclass picks.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS.AI.Entity
{
	[Serializable]
	public abstract class Schema<T> : AbstractUnitEntity
	{
		public string CurrentQuIntent { get; set; }

		public JSONArray JsonSlots { get; set; }

		public abstract List<T> BotMergedSlots { get; set; }

		public Schema(JSONObject jsonObject) : base(jsonObject) { }
	}
}
