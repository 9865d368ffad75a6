/*
 * Generic base for a bot result, typed by its action, query-understanding and schema classes;
 * SessionId is shared, and the rest is declared for subclasses to parse.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS.AI.Entity
{
	[Serializable]
	public abstract class BotResult<A, Q, S> : AbstractUnitEntity
	{
		public abstract List<A> ActionList { get; set; }

		public abstract Q QuRes { get; set; }

		public abstract S Schema { get; set; }

		public string SessionId { get; set; }
		public BotResult(JSONObject jsonObject) : base(jsonObject) { }
	}
}
