/*
 * Describes a field show/hide control. The keyed constructor, which the parameterless one also
 * reaches, starts FieldList empty. CreateControl sends only the xtype and border flags, while the
 * field list and DefaultVisibleColumnList stay in the metadata.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class FieldShowHideAppearance : ControlAppearance
	{
		public FieldShowHideAppearance()
			: this("")
		{
		}

		public FieldShowHideAppearance(string key)
			: base(key)
		{
			FieldList = new List<BOS.Core.Metadata.FieldElement.Field>();
		}

		[CollectionProperty]
		public List<BOS.Core.Metadata.FieldElement.Field> FieldList { get; set; }

		[SimpleProperty]
		public string DefaultVisibleColumnList { get; set; }

		public override JSONObject CreateControl()
		{
			JSONObject jSONObject = base.CreateControl();
			jSONObject.Put("xtype", "kdshc");
			jSONObject.Put("bodyBorder", "false");
			jSONObject.Put("border", "false");
			jSONObject.Put("hideBorders", "true");
			return jSONObject;
		}
	}
}
