/*
 * Renders a group title that shows the caption as text, with an optional tooltip. The
 * parameterless constructor uses a single space as the key.
 */
using System;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class GroupTitleAppearance : ControlAppearance
	{
		public LocaleValue ToolTip { get; set; }

		public GroupTitleAppearance()
			: this(" ")
		{
		}

		public GroupTitleAppearance(string key)
			: base(key)
		{
		}

		public override JSONObject CreateControl()
		{
			JSONObject jSONObject = base.CreateControl();
			jSONObject.Put("xtype", "kdtitle");
			jSONObject.Put("text", Caption.ToString());
			// The tooltip key is written only when ToolTip is set and its text is not blank.
			if (ToolTip != null)
			{
				string text = ToolTip.ToString();
				if (!string.IsNullOrWhiteSpace(text))
				{
					jSONObject.Put("tooltip", text);
				}
			}
			return jSONObject;
		}
	}
}
