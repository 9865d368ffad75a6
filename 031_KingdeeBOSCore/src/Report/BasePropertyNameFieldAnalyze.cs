/*
 * Builds the select and group-by fragments for a base property column read directly from the
 * source row aliased F{i}, with no join.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;

namespace Kingdee.BOS.Core.Report
{
    public class BasePropertyNameFieldAnalyze : AbstractFieldAnalyze
    {
        public BasePropertyNameFieldAnalyze(Context ctx, ReportProperty reportProperty) : base(ctx, reportProperty) { }

        public override void Analyze(Field filterField, Field realField, int i)
        {
            base.Analyze(filterField, realField, i);

            string filterFieldKey = filterField.Key.ToUpperInvariant();
            // Group-by uses the filter field's display column while the select uses the real
            // field's column name; filterField must be a BasePropertyField.
            this.GroupColumns = string.Format("F{0}.{1} AS {2},", i, ((BasePropertyField)filterField).SrcDisplayFieldName, filterFieldKey);
            this.BasePropertyFields = string.Format(", F{0}.{1} AS {2}", i, realField.FieldName, filterFieldKey);
        }
    }
}
