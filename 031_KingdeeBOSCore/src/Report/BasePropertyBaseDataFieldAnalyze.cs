/*
 * Builds the SQL fragments for a report column that shows a property of a base data field, and
 * registers a substitute display column for the filter key when one is needed.
 * SetBaseDataFieldMeta, if called before Analyze, supplies the base data form's metadata so that a
 * name column that is not multilingual is joined from the main table instead of the localized one.
 * Analyze picks one of three shapes by the field's display column (name, number or other), using
 * alias F{i} for the source table and L{i} for the lookup table. The name branch and the other
 * branch also record the extra column in ReportProperty's DynamicFilterDspInsteadColumns, once per
 * filter key.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;

namespace Kingdee.BOS.Core.Report
{
    public class BasePropertyBaseDataFieldAnalyze : AbstractFieldAnalyze
    {
        /// <summary>
        /// Null unless SetBaseDataFieldMeta was called; while null, name columns always join the
        /// localized table.
        /// </summary>
        private FormMetadata baseDataMeta = null;

        public void SetBaseDataFieldMeta(FormMetadata metadata)
        {
            this.baseDataMeta = metadata;
        }

        public BasePropertyBaseDataFieldAnalyze(Context ctx, ReportProperty reportProperty) : base(ctx, reportProperty) { }

        public override void Analyze(Field filterField, Field realField, int i)
        {
            base.Analyze(filterField, realField, i);

            string filterFieldKey = filterField.Key.ToUpperInvariant();
            // realField must be a BaseDataField; otherwise field is null and the next line throws.
            BaseDataField field = realField as BaseDataField;
            if (field.SrcDisplayFieldName.Equals(field.LookUpObject.NameFieldName, StringComparison.OrdinalIgnoreCase))
            {
                this.GroupColumns = string.Format("L{0}.{1} AS {2},", i, field.SrcDisplayFieldName, filterFieldKey);
                this.BasePropertyFields = string.Format(", L{0}.{1} AS {2}", i, field.SrcDisplayFieldName, filterFieldKey);
                this.LeftBasePropertyFieldTables = string.Format(" LEFT JOIN {0}_L L{1} on L{1}.{2}=F{1}.{3} AND L{1}.FLOCALEID={4}", field.LookUpObject.TableName, i, field.LookUpObject.PkFieldName, field.FieldName, this.Context.UserLocale.LCID);

                // With metadata present and the display field not a MultiLangTextField, the
                // localized join built above is replaced by a plain join on the main table with no
                // locale condition.
                if (baseDataMeta != null
                    && !(baseDataMeta.BusinessInfo.GetField(field.SrcDisplayFieldName) is MultiLangTextField))
                {
                    this.LeftBasePropertyFieldTables = string.Format(" LEFT JOIN {0} L{1} on L{1}.{2}=F{1}.{3}"
                        , field.LookUpObject.TableName, i, field.LookUpObject.PkFieldName, field.FieldName);
                }
                // The check skips registering a filter key that is already present, and in that
                // case BaseDataFieldNames is not set here.
                if (!this.ReportProperty.DspInsteadColumnsInfo.DynamicFilterDspInsteadColumns.ContainsKey(filterFieldKey))
                {
                    // Example: i=1, display column FNAME and key FSUPPLIER give ", L1.FNAME AS
                    // FSUPPLIER_FNAME" and map FSUPPLIER to FSUPPLIER_FNAME.
                    this.BaseDataFieldNames = string.Format(", L{0}.{1} AS {2}_{1}", i, field.SrcDisplayFieldName, filterFieldKey);
                    this.ReportProperty.DspInsteadColumnsInfo.DynamicFilterDspInsteadColumns.Add(filterFieldKey, string.Format("{0}_{1}", filterFieldKey, field.SrcDisplayFieldName));
                }
            }
            else if (field.SrcDisplayFieldName.Equals(field.LookUpObject.NumberFieldName, StringComparison.OrdinalIgnoreCase))
            {
                this.BasePropertyFields = string.Format(", L{0}.{1} AS {2}", i, field.SrcDisplayFieldName, filterFieldKey);

                this.GroupColumns = string.Format("L{0}.{1} AS {2},", i, field.SrcDisplayFieldName, filterFieldKey);
                this.LeftBasePropertyFieldTables = string.Format(" LEFT JOIN {0} L{1} on L{1}.{2}=F{1}.{3}", field.LookUpObject.TableName, i, field.LookUpObject.PkFieldName, field.FieldName);
            }
            else
            {
                // Select and group-by read the filter field's own display column from the source
                // row, which requires filterField to be a BasePropertyField.
                this.GroupColumns = string.Format("F{0}.{1} AS {2},", i, ((BasePropertyField)filterField).SrcDisplayFieldName, filterFieldKey);
                this.BasePropertyFields = string.Format(", F{0}.{1} AS {2}", i, ((BasePropertyField)filterField).SrcDisplayFieldName, filterFieldKey);
                // Unlike the other branches, this join sets LeftBaseDataFieldLTables and matches
                // on the upper-cased key of the real field rather than its FieldName.
                this.LeftBaseDataFieldLTables = string.Format(" LEFT JOIN {0}_L L{3} ON L{3}.{1}=F{3}.{2} AND L{3}.FLOCALEID={4}", field.LookUpObject.TableName, field.LookUpObject.PkFieldName, field.Key.ToUpperInvariant(), i, this.Context.UserLocale.LCID);

                if (!this.ReportProperty.DspInsteadColumnsInfo.DynamicFilterDspInsteadColumns.ContainsKey(filterFieldKey))
                {
                    this.BaseDataFieldNames = string.Format(", L{0}.{1} AS {2}_{1}", i, field.SrcDisplayFieldName, filterFieldKey);
                    this.ReportProperty.DspInsteadColumnsInfo.DynamicFilterDspInsteadColumns.Add(filterFieldKey, string.Format("{0}_{1}", filterFieldKey, field.SrcDisplayFieldName));
                }
            }
        }
    }
}
