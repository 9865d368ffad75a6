/*
 * Base for one recognised slot: its original and normalized word and two type strings, all set by
 * a subclass's ParseJson.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS.AI.Entity
{
	[Serializable]
	public abstract class BotSlot : AbstractUnitEntity
	{
		public string OriginalWord { get; set; }

		public string NormalizedWord { get; set; }

		public string SlotType { get; set; }

		public string SlotWordType { get; set; }

		public BotSlot(JSONObject jsonObject) : base(jsonObject) { }
	}
}
