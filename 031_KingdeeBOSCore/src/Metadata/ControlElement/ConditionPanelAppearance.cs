/*
 * Renders a condition panel as a borderless container whose items array holds two children: an
 * entries panel and a filter grid. These use the same xtypes as EntitySelectAppearance and
 * FilterGridAppearance.
 */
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

		public override JSONObject CreateControl()
		{
			JSONObject jSONObject = base.CreateControl();
			jSONObject.Put("xtype", "kdfcp");
			jSONObject.Put("border", false);
			JSONArray jSONArray = new JSONArray();
			jSONObject.Put("items", jSONArray);
			JSONObject entrysPanel = new JSONObject();
			// Child ids come from the upper-cased Key plus a suffix, so Key "fcp1" gives
			// "FCP1-entrys" and "FCP1-filtergrid". Two panels with different keys therefore get
			// distinct child ids.
			entrysPanel.Put("id", Key.ToUpperInvariant() + "-entrys");
			entrysPanel.Put("xtype", "kdfcpentrys");
			entrysPanel.Put("bodyBorder", "false");
			entrysPanel.Put("border", "false");
			entrysPanel.Put("hideBorders", "true");
			jSONArray.Add(entrysPanel);
			JSONObject filterGrid = new JSONObject();
			filterGrid.Put("id", Key.ToUpperInvariant() + "-filtergrid");
			filterGrid.Put("xtype", "kdfcpgrid");
			filterGrid.Put("bodyBorder", "false");
			filterGrid.Put("border", "false");
			filterGrid.Put("hideBorders", "true");
			filterGrid.Put("width", "450");
			jSONArray.Add(filterGrid);
			return jSONObject;
		}
	}
}
