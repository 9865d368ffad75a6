/*
 * Adds three reference amount columns to the transfer-out-not-in report: outgoing, incoming and
 * not yet received. GetSummaryColumnInfo always asks for these columns to be summed.
 * GetReportHeaders adds their headers and column entries only when the current user passes the
 * cost-view check. Both methods must use the same three field keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Util;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
namespace IxbeNo.SCM.App.Stock.Report
{
    [DisplayName("已调出未调入统计表")]
    [Description("已调出未调入统计表服务端插件(含参考金额)")]
    public class StockTransOutNotInRptAmountEx : StockTransOutNotInRpt
    {
        /// <summary>
        /// Starts from the base summary list and appends the three amount keys with SUM, so their
        /// totals appear next to whatever the base report already sums.
        /// </summary>
        public override System.Collections.Generic.List<Kingdee.BOS.Core.Report.SummaryField> GetSummaryColumnInfo(Kingdee.BOS.Core.Report.IRptParams filter)
        {
            // 获取汇总列的列表
            List<SummaryField> columnList = base.GetSummaryColumnInfo(filter);
            SummaryField column = new SummaryField("FAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            columnList.Add(column);
            column = new SummaryField("FAMOUNT_IN", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            columnList.Add(column);
            column = new SummaryField("FAMOUNT_NOTIN", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            columnList.Add(column);
            return columnList;
        }
        public override Kingdee.BOS.Core.Report.ReportHeader GetReportHeaders(Kingdee.BOS.Core.Report.IRptParams filter)
        {
            // 首先调用基类读取表头列
            ReportHeader result = base.GetReportHeaders(filter);
            // 金额列需要检查是否有查看成本价
            Boolean isAmountSee = RptHelper.CheckViewAmount(this.Context, "STK_TransOutNotInDetailReport");
            // Without the view right nothing is added, so the amount columns stay out of both the
            // header and the filter's column list.
            if (isAmountSee)
            {
                // 增加金额表头列
                Dictionary<String, String> sumByColumns = new Dictionary<String, String>()
                {
                    {"FAMOUNT", "调出参考金额"},
                {"FAMOUNT_IN", "调入参考金额"},
                {"FAMOUNT_NOTIN", "未调入参考金额"}
            };
                IMetaDataService metaDataService = IxbeNo.SCM.Contracts.ServiceFactory.GetService<IMetaDataService>(Context);
                // Loads the form metadata so each amount column's default list width can be read
                // from its layout.
                FormMetadata formMetadata = (FormMetadata)metaDataService.Load(Context, BusinessInfo.GetForm().Id, true);
                LayoutInfo layoutInfo = formMetadata.GetLayoutInfo();
                // Order numbers start at 90 and go up only for columns that are actually added.
                // For example, if FAMOUNT is already chosen, FAMOUNT_IN gets 90 and FAMOUNT_NOTIN
                // gets 91.
                int index = 90;
                // Keys already in the filter's column list are skipped, compared without case,
                // which keeps a repeated call from adding duplicate columns or headers.
                foreach (KeyValuePair<String, String> field in sumByColumns)
                {
                    // 检查是否已指定该列，如果已指定的话则不加入
                    if (filter.FilterParameter.ColumnInfo.Exists(n => StringUtils.EqualsIgnoreCase(n.FieldName, field.Key)) == false)
                    {
                        FieldAppearance fieldAppearance = layoutInfo.GetFieldAppearance(field.Key);
                        Int32 ColumnWidth = 100;
                        // Width falls back to 100 when the layout has no appearance for the key.
                        if (fieldAppearance != null)
                        {
                            ColumnWidth = (Int32)fieldAppearance.ListDefaultWidth;
                        }
                        // 指定列的表头、宽度
                        LocaleValue displayName = new LocaleValue(field.Value, Context.UserLocale.LCID);
                        ColumnField colField = new ColumnField(displayName, field.Key, index, ColumnWidth, ColumnWidth, true, true);
                        // Each column goes both into the filter's column info and into the header
                        // tree as a decimal child, labelled in the user's locale.
                        filter.FilterParameter.ColumnInfo.Add(colField);
                        result.AddChild(field.Key, displayName, SqlStorageType.SqlDecimal, true);
                        index++;
                    }
                }
            }
            return result;
        }
    }
}
