using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// A base-data property shown from a group field: the caller joins the group's localized
    /// table as F{i}, and the group name is read from it.
    /// </summary>
    public class BasePropertyGroupFieldAnalyze : AbstractFieldAnalyze
    {
        public BasePropertyGroupFieldAnalyze(Context ctx, ReportProperty reportProperty) : base(ctx, reportProperty) { }

        /// <summary>
        /// realField must be a GroupField.
        /// </summary>
        public override void Analyze(Field filterField, Field realField, int i)
        {
            base.Analyze(filterField, realField, i);

            string filterFieldKey = filterField.Key.ToUpperInvariant();
            GroupField field = realField as GroupField;
            this.GroupColumns = string.Format("F{0}.{1} AS {2},", i, field.LookUpObject.NameFieldName, filterFieldKey);
            this.BasePropertyFields = string.Format(", F{0}.{1} AS {2}", i, field.LookUpObject.NameFieldName, filterFieldKey);
        }
    }
}
