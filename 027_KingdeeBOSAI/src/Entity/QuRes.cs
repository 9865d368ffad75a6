/*
 * Base for the query-understanding part of a reply; it holds only the raw query text.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS.AI.Entity
{
	[Serializable]
	public abstract class QuRes : AbstractUnitEntity
	{
		public string RawQuery { get; set; }

		public QuRes(JSONObject jsonObject) : base(jsonObject) { }
	}
}
