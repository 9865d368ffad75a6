/*
 * Generic base for a parsed bot action: an id, MainExe and Say text, plus an ActionType whose type
 * P each subclass fixes.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS.AI.Entity
{
	[Serializable]
	public abstract class Action<P> : AbstractUnitEntity
	{
		public abstract P ActionType { get; set; }
		public string ActionId { get; set; }
		public string MainExe { get; set; }
		public string Say { get; set; }

		public Action(JSONObject jsonObject) : base(jsonObject) { }
	}
}
