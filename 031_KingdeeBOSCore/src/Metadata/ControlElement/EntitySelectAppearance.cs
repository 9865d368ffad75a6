/*
 * Renders an entity selection control as a borderless entries panel. It emits the same xtype and
 * border flags as the entries child that ConditionPanelAppearance builds, but without the id.
 */
using System;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class EntitySelectAppearance : ControlAppearance
	{
		public EntitySelectAppearance()
		{
		}

		public EntitySelectAppearance(string key)
			: base(key)
		{
		}

		public override JSONObject CreateControl()
		{
			JSONObject jSONObject = base.CreateControl();
			jSONObject.Put("xtype", "kdfcpentrys");
			jSONObject.Put("bodyBorder", "false");
			jSONObject.Put("border", "false");
			jSONObject.Put("hideBorders", "true");
			return jSONObject;
		}
	}
}
