using System;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class ConditionPanelAppearance : ControlAppearance
	{
		public ConditionPanelAppearance()
		{
		}

		public ConditionPanelAppearance(string key)
			: base(key)
		{
		}

		/// <summary>
		/// Builds a filter panel holding two children, an entry list and a filter grid, in that
		/// order.
		/// </summary>
		public override JSONObject CreateControl()
		{
			JSONObject jSONObject = base.CreateControl();
			jSONObject.Put("xtype", "kdfcp");
			jSONObject.Put("border", false);
			JSONArray jSONArray = new JSONArray();
			jSONObject.Put("items", jSONArray);
			JSONObject jSONObject2 = new JSONObject();
			// Child ids come from the upper-cased key with a suffix, e.g. key "fcp1" gives
			// "FCP1-entrys"; the client may look children up by these ids.
			jSONObject2.Put("id", Key.ToUpperInvariant() + "-entrys");
			jSONObject2.Put("xtype", "kdfcpentrys");
			jSONObject2.Put("bodyBorder", "false");
			jSONObject2.Put("border", "false");
			jSONObject2.Put("hideBorders", "true");
			jSONArray.Add(jSONObject2);
			JSONObject jSONObject3 = new JSONObject();
			jSONObject3.Put("id", Key.ToUpperInvariant() + "-filtergrid");
			jSONObject3.Put("xtype", "kdfcpgrid");
			jSONObject3.Put("bodyBorder", "false");
			jSONObject3.Put("border", "false");
			jSONObject3.Put("hideBorders", "true");
			jSONObject3.Put("width", "450");
			jSONArray.Add(jSONObject3);
			return jSONObject;
		}
	}
}
