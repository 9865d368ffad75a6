/*
 * Renders a borderless flow designer control. The parameterless constructor passes a single space
 * as the key, not an empty string.
 */
using System;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class FlowDesignerAppearance : ControlAppearance
	{
		public FlowDesignerAppearance()
			: this(" ")
		{
		}

		public FlowDesignerAppearance(string key)
			: base(key)
		{
		}

		public override JSONObject CreateControl()
		{
			JSONObject jSONObject = base.CreateControl();
			jSONObject.Put("xtype", "kdflowdesigner");
			jSONObject.Put("border", false);
			return jSONObject;
		}
	}
}
