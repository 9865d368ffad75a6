/*
 * Builds the SQL fragments for a report column that shows a property of an assistant data field,
 * choosing how to read the value from the column the field displays. After the base analysis,
 * Analyze sets select, group-by and join text, using alias F{i} for the field's source table and
 * L{i} for the joined lookup table. A name column is read from the localized table filtered by the
 * user's locale, a number column from the main lookup table, and any other column straight from
 * the source row with no join.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;

namespace Kingdee.BOS.Core.Report
{
    public class BasePropertyAssistantFieldAnalyze : AbstractFieldAnalyze
    {
        public BasePropertyAssistantFieldAnalyze(Context ctx, ReportProperty reportProperty) : base(ctx, reportProperty) { }

        public override void Analyze(Field filterField, Field realField, int i)
        {
            base.Analyze(filterField, realField, i);

            string filterFieldKey = filterField.Key.ToUpperInvariant();
            // realField must be an AssistantField; otherwise field is null and the next line
            // throws.
            AssistantField field = realField as AssistantField;
            if (field.SrcDisplayFieldName.Equals(field.LookUpObject.NameFieldName, StringComparison.OrdinalIgnoreCase))
            {
                this.BasePropertyFields = string.Format(", L{0}.{1} AS {2}", i, field.SrcDisplayFieldName, filterFieldKey);

                this.GroupColumns = string.Format("L{0}.{1} AS {2},", i, field.SrcDisplayFieldName, filterFieldKey);
                // Example: i=2, lookup table T, key FID, field FX and LCID 1033 give " LEFT JOIN
                // T_L L2 on L2.FID=F2.FX AND L2.FLOCALEID=1033".
                this.LeftBasePropertyFieldTables = string.Format(" LEFT JOIN {0}_L L{1} on L{1}.{2}=F{1}.{3} AND L{1}.FLOCALEID={4}", field.LookUpObject.TableName, i, field.LookUpObject.PkFieldName, realField.FieldName, this.Context.UserLocale.LCID);
            }
            else if (field.SrcDisplayFieldName.Equals(field.LookUpObject.NumberFieldName, StringComparison.OrdinalIgnoreCase))
            {
                this.BasePropertyFields = string.Format(", L{0}.{1} AS {2}", i, field.SrcDisplayFieldName, filterFieldKey);

                this.GroupColumns = string.Format("L{0}.{1} AS {2},", i, field.SrcDisplayFieldName, filterFieldKey);
                this.LeftBasePropertyFieldTables = string.Format(" LEFT JOIN {0} L{1} on L{1}.{2}=F{1}.{3}", field.LookUpObject.TableName, i, field.LookUpObject.PkFieldName, realField.FieldName);
            }
            else
            {
                // Other display columns are read from the source row itself, so this branch sets
                // no lookup join.
                this.GroupColumns = string.Format("F{0}.{1} AS {2},", i, realField.FieldName, filterFieldKey);
                this.BasePropertyFields = string.Format(", F{0}.{1} AS {2}", i, realField.FieldName, filterFieldKey);
            }
        }
    }
}
