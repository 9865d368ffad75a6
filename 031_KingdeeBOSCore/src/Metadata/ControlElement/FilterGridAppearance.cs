/*
 * Describes the filter grid control: a borderless grid whose JSON also carries a row limit for
 * expression parsing, derived from the current configuration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class FilterGridAppearance : ControlAppearance
	{
		private const int EXP_PARSE_LIMIT_ROW = 500;

		public FilterGridAppearance()
			: this("")
		{
		}

		public FilterGridAppearance(string key)
			: base(key)
		{
			ElementType = 1029;
			FieldList = new List<FilterGridField>();
		}

		[CollectionProperty]
		public List<FilterGridField> FieldList { get; set; }

		[SimpleProperty]
		[DefaultValue(1029)]
		public override int ElementType
		{
			get
			{
				return base.ElementType;
			}
			set
			{
				base.ElementType = value;
			}
		}

		public override JSONObject CreateControl()
		{
			JSONObject jSONObject = base.CreateControl();
			jSONObject.Put("xtype", "kdfcpgrid");
			jSONObject.Put("bodyBorder", "false");
			jSONObject.Put("border", "false");
			jSONObject.Put("hideBorders", "true");
			// The limit is the configured ExpParseLimit but never below 500, and it is 500 when no
			// configuration is loaded. It is then quartered with integer division, so 2000 gives
			// 500, 1001 gives 250, and a missing or small limit gives 125.
			int num = ((KDConfiguration.Current == null || KDConfiguration.Current.ExpParseLimit < 500) ? 500 : KDConfiguration.Current.ExpParseLimit);
			num /= 4;
			jSONObject.Put("expRowLimit", num);
			return jSONObject;
		}
	}
}
