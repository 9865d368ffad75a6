/*
 * Runs the report for opening work-in-process cost entries, filtered by accounting system,
 * organization and policy plus optional cost-center, product, production-order number and
 * order-type ranges. ConvertCustomFilterToCondition turns the custom filter into a
 * CommonBillRptCondition. GetCustomerFilter turns that condition into a WHERE fragment and narrows
 * the authorized organizations. BuilderReportSqlAndTempTable then adjusts the column list and
 * labels. The SHOWCOSTITEM flag, held in IsShowCostItemDetail, drives all three: when off, only
 * rows with cost item 0 are kept and the cost item columns are dropped; when on, those columns are
 * ensured and cost-item-0 rows get the subtotal label.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using Kingdee.BOS.Orm.DataEntity;


namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 期初在产品成本录入 报表插件
    /// </summary>
    [Description("期初在产品成本录入报表插件")]
    public class InitProduceCostRpt : AbstractCBBillReportService
    {
        /// <summary>
        /// Holds the condition last built by GetCustomerFilter; it is replaced on each call.
        /// </summary>
        private CommonBillRptCondition filterCondition;

        /// <summary>
        /// 是否显示成本项目明细列
        /// </summary>
        private bool IsShowCostItemDetail { get; set; }

        /// <summary>
        /// Text written into the cost item name of rows whose cost item is 0 when details are
        /// shown.
        /// </summary>
        private string SumDescription => ResManager.LoadKDString("小计", "003203000001738", SubSystemType.FI);

        public InitProduceCostRpt() : base()
        {
            this.filterCondition = new CommonBillRptCondition();
        }

        /// <summary>
        /// Ignores the incoming list and always sorts by bill ID, then entry ID, so each bill's
        /// rows stay together in entry order.
        /// </summary>
        protected override string GetExtendSortFieldList(string sortFieldList)
        {
            // 需要加入分录内码, 小计合计行-不显示分录内码
            return "FID,FTreeEntity_FEntryID";
        }
        /// <summary>
        /// Adds the entry ID to the selected fields so the sort key is present; the comma is added
        /// only when the base list is not blank, so "FBillNo" becomes
        /// "FBillNo,FTreeEntity_FEntryID" and "" becomes "FTreeEntity_FEntryID".
        /// </summary>
        protected override string GetExtendSelectedFields(string defaultSelectedFields)
        {
            string selectedFields = base.GetExtendSelectedFields(defaultSelectedFields);
            return string.Format("{0}{1}{2}", selectedFields,
                string.IsNullOrWhiteSpace(selectedFields) ? "" : ",", "FTreeEntity_FEntryID");
        }
        /// <summary>
        /// The base call fills the temp table first; column visibility is then set from the filter,
        /// and relabelling runs on the filled table only when details are shown.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            base.BuilderReportSqlAndTempTable(filter, tableName);
            SetCostItemColumnVisiable(filter);
            if (IsShowCostItemDetail)
            {
                UpdateCostItemName(tableName);
            }
        }
        protected override AbstractFilterCondition ConvertCustomFilterToCondition(IRptParams filter)
        {
            CommonBillRptCondition condition = new CommonBillRptCondition();
            // Without a custom filter an empty condition is returned and IsShowCostItemDetail
            // keeps its previous value.
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return condition;
            }
            DynamicObject filterParamter = filter.FilterParameter.CustomFilter;
            // 基类自定义过滤条件 基类自定义过滤条件转换方法会将值 转换到 子类里 CommonBillHeadCondition 中
            this.IsShowCostItemDetail = filterParamter.GetValue<bool>("SHOWCOSTITEM");
            // The base conversion supplies the accounting system, organization and policy; if it
            // returns anything but a CommonBillHeadCondition, condition1 is null and the next line
            // throws.
            CommonBillHeadCondition condition1 = base.ConvertCustomFilterToCondition(filter) as CommonBillHeadCondition;
            condition.AcntSystemId = condition1.AcntSystemId;
            condition.AcntOrgId = condition1.AcntOrgId;
            condition.AcntPolicyId = condition1.AcntPolicyId;
            // GetCustomerFilter applies each range bound only when its Number or order number is
            // not blank.
            condition.StartCostCenter = new NumberNameId(filterParamter.GetValue<DynamicObject>("STARTCOSTCID"));
            condition.EndCostCenter = new NumberNameId(filterParamter.GetValue<DynamicObject>("ENDCOSTCID"));
            condition.StartProduct = new NumberNameId(filterParamter.GetValue<DynamicObject>("STARTMATERIALID"));
            condition.EndProduct = new NumberNameId(filterParamter.GetValue<DynamicObject>("ENDMATERIALID"));
            condition.StartProOrderNo = filterParamter.GetValue<string>("STARTPROORDERID");
            condition.EndProOrderNo = filterParamter.GetValue<string>("ENDPROORDERID");

            string rptParamProOrderType = filterParamter.GetValue<string>("PROORDERTYPE");
            if (!string.IsNullOrWhiteSpace(rptParamProOrderType))
            {
                // Each order type is quoted for an SQL IN list with embedded quotes doubled, so
                // "A,B'C" becomes "'A','B''C'".
                string[] array = rptParamProOrderType.Split(',');
                condition.ProOrderTypeStr = string.Join(",", array.Select(t => "'" + t.Replace("'", "''") + "'"));
            }
            return condition;
        }

        protected override string GetCustomerFilter(IRptParams filter)
        {
            // Converts the filter again and caches the condition; an invalid condition falls back
            // to the base filter and adds none of the terms below.
            filterCondition = ConvertCustomFilterToCondition(filter) as CommonBillRptCondition;
            if (!filterCondition.IsValid())
            {
                return base.GetCustomerFilter(filter);
            }
            // Limits the authorized organizations to the condition's single accounting
            // organization.
            this.AuthorOrgIds = new List<long>() { filterCondition.AcntOrgId };
            // Number ranges compare as strings, so they follow text order; a cost-center range
            // from '10' to '2' includes '100'.
            StringBuilder where = new StringBuilder();
            where.AppendFormat("FACCTGSYSTEMID = {0} ", filterCondition.AcntSystemId);
            where.AppendFormat("AND FACCTGORGID = {0} ", filterCondition.AcntOrgId);
            where.AppendFormat("AND FACCTPOLICYID = {0} ", filterCondition.AcntPolicyId);
            // 成本中心 
            if (!string.IsNullOrWhiteSpace(filterCondition.StartCostCenter.Number))
            {
                where.AppendFormat("AND FCOSTCENTERID.FNumber >= '{0}' ", filterCondition.StartCostCenter.Number.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(filterCondition.EndCostCenter.Number))
            {
                where.AppendFormat("AND FCOSTCENTERID.FNumber <= '{0}' ", filterCondition.EndCostCenter.Number.Replace("'", "''"));
            }
            // 物料
            if (!string.IsNullOrWhiteSpace(filterCondition.StartProduct.Number))
            {
                where.AppendFormat(" and FPRODUCTID.FNumber >= '{0}'", filterCondition.StartProduct.Number.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(filterCondition.EndProduct.Number))
            {
                where.AppendFormat(" and FPRODUCTID.FNumber <= '{0}'", filterCondition.EndProduct.Number.Replace("'", "''"));
            }
            // 生产订单
            if (!string.IsNullOrWhiteSpace(filterCondition.StartProOrderNo))
            {
                where.AppendFormat(" and FPROORDERNO >= '{0}'", filterCondition.StartProOrderNo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(filterCondition.EndProOrderNo))
            {
                where.AppendFormat(" and FPROORDERNO <= '{0}'", filterCondition.EndProOrderNo.Replace("'", "''"));
            }
            // 生产类型
            if (!string.IsNullOrWhiteSpace(filterCondition.ProOrderTypeStr))
            {
                where.AppendFormat(" and FID IN(SELECT FID FROM {0} ENT WHERE ENT.FPROORDERTYPE in ({1}))", "T_CB_INITPRODUCECOSTENTRY", filterCondition.ProOrderTypeStr);
            }
            // 是否显示成本项目明细
            if(!IsShowCostItemDetail)
            {
                where.AppendFormat(" and FCOSTITEMID=0");
            }
            // When details are hidden the fragment keeps only rows with cost item 0; order types
            // are matched through the entry table by FID, so a bill qualifies if any of its
            // entries has a listed type.
            return where.ToString();
        }

        /// <summary>
        /// 设置是否显示成本项目列
        /// </summary>
        /// <param name="filter"></param>
        private void SetCostItemColumnVisiable(IRptParams filter)
        {
            // Returns without change when there is no custom filter or no column list.
            if(filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return;
            }
            List<ColumnField> lstColumn = filter.FilterParameter.ColumnInfo;
            if(lstColumn == null || lstColumn.Count == 0)
            {
                return;
            }
            DynamicObject filterParamter = filter.FilterParameter.CustomFilter;
            // Read again from the current filter, so the column list follows it even if the filter
            // conversion was skipped.
            this.IsShowCostItemDetail = filterParamter.GetValue<bool>("SHOWCOSTITEM");
            // 不显示=>从过滤方案中移除
            if(!this.IsShowCostItemDetail)
            {
                // Removes both cost item columns, matched case-insensitively, and leaves all other
                // columns as they are.
                lstColumn.RemoveAll(IsCostItemColumn);
                return;
            }
            // 显示=>确保过滤方案显示相应列
            ColumnField cField = lstColumn.Where(o => o.Key.Equals("FCOSTITEMID_FNumber", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            ColumnField cNameField = lstColumn.Where(o => o.Key.Equals("FCOSTITEMID_FName", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            // New columns go after the last listed one: if the last has ColIndex 7, a missing
            // number column gets 8 and a missing name column gets the number column's index plus
            // one, here 9.
            int columnIndex = lstColumn.Last().ColIndex; // 过滤方案列 横向位置 索引
            if(cField == null)
            {
                cField = new ColumnField();
                cField.Key = "FCOSTITEMID_FNumber";
                cField.ColIndex = columnIndex + 1;
                filter.FilterParameter.ColumnInfo.Add(cField);
            }
            if(cNameField == null)
            {
                cNameField = new ColumnField();
                cNameField.Key = "FCOSTITEMID_FName";
                cNameField.ColIndex = cField.ColIndex + 1;
                filter.FilterParameter.ColumnInfo.Add(cNameField);
            }
        }

        /// <summary>
        /// True for either cost item column key, ignoring case.
        /// </summary>
        private bool IsCostItemColumn(ColumnField column)
        {
            if(column.Key.Equals("FCOSTITEMID_FNumber", StringComparison.OrdinalIgnoreCase)
                || column.Key.Equals("FCOSTITEMID_FName", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        private void UpdateCostItemName(string tableName)
        {
            // Runs on the filled temp table; SumDescription is inserted as a literal, and only
            // rows with cost item 0 are relabelled.
            string sql = string.Format("UPDATE {0} SET FCOSTITEMID_FName='{1}' WHERE FCOSTITEMID=0", tableName, SumDescription);
            DBUtils.Execute(this.Context, sql);
        }
    }

}
