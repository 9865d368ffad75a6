using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// A base-data property shown from a combo (enum) field: the stored value on F{i} is turned
    /// into the enum item's caption in the user's language.
    /// </summary>
    public class BasePropertyComboFieldAnalyze : AbstractFieldAnalyze
    {
        public BasePropertyComboFieldAnalyze(Context ctx, ReportProperty reportProperty) : base(ctx, reportProperty) { }

        /// <summary>
        /// realField must be a ComboField. The alias F{i} must already name the table holding
        /// realField in the caller's query.
        /// </summary>
        public override void Analyze(Field filterField, Field realField, int i)
        {
            base.Analyze(filterField, realField, i);

            string filterFieldKey = filterField.Key.ToUpperInvariant();
            ComboField field = realField as ComboField;
            this.LeftBasePropertyFieldTables = string.Format(" LEFT JOIN T_META_FORMENUMITEM E{0} ON E{0}.FVALUE=F{0}.{1} AND E{0}.FID='{2}'"
                + " LEFT JOIN T_META_FORMENUMITEM_L EL{0} ON EL{0}.FENUMID=E{0}.FENUMID AND EL{0}.FLOCALEID={3}",
                i, field.FieldName, field.EnumType, this.Context.UserLocale.LCID);
            this.GroupColumns = string.Format("EL{0}.FCAPTION AS {1},", i, filterFieldKey);
            this.BasePropertyFields = string.Format(", EL{0}.FCAPTION AS {1}", i, filterFieldKey);
        }
    }
}
