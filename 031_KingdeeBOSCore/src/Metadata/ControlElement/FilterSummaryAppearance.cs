/*
 * Describes a summary control for filters. The constructor shows the scale by default, starts the
 * field list and the summary field tuples empty, and sets the default summary field to an empty
 * string. CreateControl sends only the xtype, border flags, ShowScale and MaxLevelScope.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class FilterSummaryAppearance : ControlAppearance
	{
		public FilterSummaryAppearance()
			: this("")
		{
		}

		public FilterSummaryAppearance(string key)
			: base(key)
		{
			FieldList = new List<BOS.Core.Metadata.FieldElement.Field>();
			ShowScale = true;
			DefaultSummaryField = string.Empty;
			SummaryFieldInfos = new List<Tuple<BasePropertyField, ILookUpField, GroupField>>();
		}

		[SimpleProperty]
		public bool ShowScale { get; set; }

		[SimpleProperty]
		public int MaxLevelScope { get; set; }

		[CollectionProperty]
		public List<BOS.Core.Metadata.FieldElement.Field> FieldList { get; set; }

		[SimpleProperty]
		public string DefaultSummaryField { get; set; }

		/// <summary>
		/// Unlike the other properties, this one carries no property attribute. Each tuple groups a
		/// property field, a lookup field and a group field.
		/// </summary>
		public List<Tuple<BasePropertyField, ILookUpField, GroupField>> SummaryFieldInfos { get; set; }

		public override JSONObject CreateControl()
		{
			JSONObject jSONObject = base.CreateControl();
			jSONObject.Put("xtype", "kdsummary");
			jSONObject.Put("bodyBorder", "false");
			jSONObject.Put("border", "false");
			jSONObject.Put("hideBorders", "true");
			jSONObject.Put("ShowScale", ShowScale);
			jSONObject.Put("MaxLevelScope", MaxLevelScope);
			return jSONObject;
		}
	}
}
