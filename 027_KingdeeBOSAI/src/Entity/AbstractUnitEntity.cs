/*
 * Base for JSON-parsed response objects: the constructor runs the subclass's ParseJson and skips
 * it for null input.
 */
using System;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.AI.Entity
{
	[Serializable]
	public abstract class AbstractUnitEntity
	{
		protected abstract void ParseJson(JSONObject jsonObject);

		public AbstractUnitEntity(JSONObject jsonObject)
		{
			if (jsonObject == null)
			{
				return;
			}
			ParseJson(jsonObject);
		}
	}
}
