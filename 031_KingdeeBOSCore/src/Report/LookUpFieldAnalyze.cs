/*
 * Builds SQL fragments that group a report by a lookup filter field and, the first time a filter
 * key is seen, join its lookup tables so that a name column shows beside it. The grouped value is
 * read from the main query alias A under the upper-cased filter key, and the key is then recorded
 * in DynamicFilterDspInsteadColumns with its name column.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;

namespace Kingdee.BOS.Core.Report
{
    public class LookUpFieldAnalyze : AbstractFieldAnalyze
    {
        public LookUpFieldAnalyze(Context ctx, ReportProperty reportProperty) : base(ctx, reportProperty) { }

        public override void Analyze(Field filterField, Field realField, int i)
        {
            base.Analyze(filterField, realField, i);

            string filterFieldKey = filterField.Key.ToUpperInvariant();
            this.GroupColumns = string.Format("A.{0},", filterFieldKey);

            // Joins, the name column and the display mapping are added only once per filter key; a
            // repeated key sets GroupColumns alone.
            if (!ReportProperty.DspInsteadColumnsInfo.DynamicFilterDspInsteadColumns.ContainsKey(filterFieldKey))
            {
                // Example: i=3 and key FUNIT give ", F3.FNAME AS FUNIT_NAME", read from the
                // localized table joined below under alias F3.
                this.BaseDataFieldNames = string.Format(", F{0}.FNAME AS {1}_NAME", i, filterFieldKey);
                this.LeftBaseDataFieldTables = string.Format(" LEFT JOIN {0} lf{1} On lf{1}.{2}=A.{3} "
                                    , (filterField as ILookUpField).LookUpObject.TableName, i
                                    , (filterField as ILookUpField).LookUpObject.PkFieldName, filterFieldKey);

                // Alias F{i} here is the localized table, restricted to the current user's locale
                // id.
                this.LeftBaseDataFieldLTables = string.Format(
                    " LEFT JOIN {0}_L F{3} ON F{3}.{1}=A.{2} AND F{3}.FLOCALEID={4}", (filterField as ILookUpField).LookUpObject.TableName, (filterField as ILookUpField).LookUpObject.PkFieldName, filterFieldKey, i, this.Context.UserLocale.LCID
                    );
                this.ReportProperty.DspInsteadColumnsInfo.DynamicFilterDspInsteadColumns.Add(filterFieldKey, string.Format("{0}_NAME", filterFieldKey));
            }
        }
    }
}
