/*
 * Abstract description of an action: four target and type strings filled in by subclass parsing,
 * plus two read-only values that each subclass defines as its own satisfy and clarify type names.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS.AI.Entity
{
	[Serializable]
	public abstract class ActionType : AbstractUnitEntity
	{
		public abstract string SatisfyActType { get; }

		public abstract string ClarifyActType { get; }

		public string ActTarget { get; set; }

		public string ActTargetDetail { get; set; }

		public string ActType { get; set; }

		public string ActTypeDetail { get; set; }

		public ActionType(JSONObject jsonObject) : base(jsonObject) { }
	}
}
