/*
 * Builds the demand rows that production material lists (PRD_PPBOM) contribute to the MRP dynamic
 * report, as a policy on top of AbstractDemandDataPolicy. The field properties give the base class
 * its date, material and organization fields, and SelectedItems maps entry columns onto the common
 * ResultStandar aliases. OnPrepareQueryObject appends inner joins to the production order tables,
 * and OnPrepareWhereFilter keeps only entries with open quantity. The where filter refers to the
 * moe_c and moe_q aliases, so it works only after OnPrepareQueryObject has put those joins into
 * SQLFrom. The IncludeScrap option switches the base quantity in both the select list and the
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel;


namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    /// <summary>
    /// 生产用料清单需求数据策略
    /// </summary>
    public class PrdPPBOMDataPolicy : AbstractDemandDataPolicy
    {
        /// <summary>
        /// 生产用料清单需求数据策略
        /// </summary>
        /// <param name="context">上下文</param>
        public PrdPPBOMDataPolicy(DataPolicyContext context) : base(context) { }

        /// <summary>单据类型</summary>
        override protected Field BillTypeField => null;
        /// <summary>需求日期</summary>
        override protected Field DateField => TargetFormMetadata.BusinessInfo.GetField("FNeedDate2");
        /// <summary>物料编码</summary>
        override protected Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialID2");
        /// <summary>需求组织</summary>
        override protected Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FPrdOrgId");
        /// <summary>过滤字段</summary>
        override protected List<string> FilterFields { get { return new List<string>() { "FMaterialType", "FBaseMustQty", "FBaseNeedQty", "FBasePickedQty", "FBaseGoodReturnQty", "FBaseIncDefectReturnQty", "FBaseReturnQty" }; } }
        /// <summary>需要额外查询的字段（表字段名称）</summary>
        override protected List<string> NeedSelectFilterFields { get { return new List<string>() { "FMaterialType" }; } }
        /// <summary>
        /// 报表模型
        /// </summary>
        override protected String MrpMdlNumber { get { return "MRP_DP_PrdPPBOM_D"; } }
        /// <summary>
        /// 查询字段
        /// </summary>
        override protected List<String> SelectedItems
        {
            get
            {
                // Starts from the base column list and appends the same ResultStandar aliases that
                // every demand policy in this folder fills, so rows from different source bills
                // share one shape.
                List<String> items = base.SelectedItems;
                items.Add(String.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));
                items.Add(String.Format("{0} AS {1}", "FEntity_FSeq", ResultStandar.Seq));
                items.Add(String.Format("{0} AS {1}", "FID", ResultStandar.Id));
                items.Add(String.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));
                items.Add(String.Format("{0} AS {1}", "FMTONO", ResultStandar.MtoNo));
                items.Add(String.Format("{0} AS {1}", "FBomId2", ResultStandar.BomId));
                items.Add(String.Format("{0} AS {1}", "FAuxPropID", ResultStandar.AuxPropId));
                items.Add(String.Format("{0} AS {1}", "FBaseUnitID1", ResultStandar.BaseUnitId));
                items.Add(String.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                // With scrap included the need quantity is the base; otherwise the must quantity
                // is. The executed part is the same either way. Example: base 100, picked 60, good
                // return 5, defect return 3 and return 2 give executed 60-5-3+2 = 54 and demand
                // 100-54 = 46.
                if (DataPolicyContext.QueryParameter.IncludeScrap)
                {
                    items.Add(String.Format("{0} AS {1}", "FBaseNeedQty", ResultStandar.BusinessQty));
                    items.Add(String.Format("{0} AS {1}", "FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty+FBaseReturnQty",
                        ResultStandar.ExcuteQty));
                    items.Add(String.Format("{0} AS {1}", "FBaseNeedQty-FBasePickedQty+FBaseGoodReturnQty+FBaseIncDefectReturnQty-FBaseReturnQty",
                        ResultStandar.DemandQty));
                }
                else
                {
                    items.Add(String.Format("{0} AS {1}", "FBaseMustQty", ResultStandar.BusinessQty));
                    items.Add(String.Format("{0} AS {1}", "FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty+FBaseReturnQty",
                    ResultStandar.ExcuteQty));
                    items.Add(String.Format("{0} AS {1}", "FBaseMustQty-FBasePickedQty+FBaseGoodReturnQty+FBaseIncDefectReturnQty-FBaseReturnQty",
                        ResultStandar.DemandQty));
                }
                return items;
            }
        }

        /// <summary>
        /// 指定查询字段
        /// </summary>
        /// <param name="queryObj">sql,参数</param>
        /// <param name="queryInfo">元数据查询对象</param>
        override protected void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // The base query is prepared first, and the order joins below are appended to the FROM
            // text it leaves.
            base.OnPrepareQueryObject(queryObj, queryInfo);
            // The production order entry id on the material list entry ties each row to its order.
            // GetQueryTableInfo resolves the alias of the table that holds that field.
            Field orderField = TargetFormMetadata.BusinessInfo.GetField("FMoEntryId1");
            EntityTable orderTable = GetQueryTableInfo(queryInfo, orderField);
            //连生产订单关联条件
            StringBuilder sb = new StringBuilder();
            // If no order status is chosen, only order entries whose status lies strictly between
            // '1' and '6' in the SQL string comparison are kept. Otherwise only the listed
            // statuses are kept, with single quotes doubled so each value stays one SQL literal.
            if (ListUtils.IsEmpty(DataPolicyContext.QueryParameter.MoStatus))
            {
                sb.AppendFormat(" inner join t_prd_moentry_a moe_a on moe_a.fentryid={0}.{1} ", orderTable.TableNameAs, orderField.FieldName)
                    .AppendFormat(" and moe_a.fstatus > '{0}' and moe_a.fstatus<'{1}' \r\n", 1, 6);
            }
            else
            {
                sb.AppendFormat(" inner join t_prd_moentry_a moe_a on moe_a.fentryid={0}.{1} ", orderTable.TableNameAs, orderField.FieldName)
                    .AppendFormat(" and moe_a.fstatus IN ('{0}') \r\n", String.Join("','", DataPolicyContext.QueryParameter.MoStatus.Select(s => s == null ? s : s.Replace("'", "''"))));
            }
            // Only orders with cancel status 'A' and one of the requested PRD_MO bill types pass
            // these inner joins. Material list rows of any other order drop out.
            sb.AppendFormat(" inner join t_prd_mo mo on moe_a.fid=mo.fid and mo.fcancelstatus='{0}' ", 'A');
            sb.AppendFormat(" and mo.fbilltype in ('{0}') ", String.Join("','", BillTypeId.Select(s => s == null ? s : s.Replace("'", "''"))));
            // moe_c and moe_q are joined so that GetScheDuleFilterString can test their schedule
            // flag and scheduled quantity in the WHERE clause.
            sb.AppendFormat(" inner join t_prd_moentry_c moe_c on moe_c.fentryid={0}.{1} ", orderTable.TableNameAs, orderField.FieldName);
            sb.AppendFormat(" inner join t_prd_moentry_q moe_q on moe_q.fentryid={0}.{1} ", orderTable.TableNameAs, orderField.FieldName);
            queryObj.SQLFrom += sb.ToString();
        }
        /// <summary>
        /// 单据类型Id 
        /// </summary>
        override protected List<string> BillTypeId
        {
            get
            {
                // Collects the bill type ids the report requested under the key PRD_MO, compared
                // without regard to case. These are production order types and filter the order in
                // the join above, because BillTypeField is null here.
                List<String> ids = new List<String>();
                foreach (string billType in DataPolicyContext.QueryParameter.DemandBill.Keys)
                {
                    if (StringUtils.EqualsIgnoreCase(billType, "PRD_MO"))
                    {
                        ids.AddRange(DataPolicyContext.QueryParameter.DemandBill[billType]);
                    }
                }
                return ids;
            }
        }

        /// <summary>
        /// 需求的目标单据
        /// </summary>
        override protected string TargetFormId
        {
            get { return "PRD_PPBOM"; }
        }
        /// <summary>
        /// 指定查询条件
        /// </summary>
        /// <param name="queryObj">sql,参数</param>
        override protected void OnPrepareWhereFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            // The column prefixes come from GetFiledTableMap over FilterFields and are looked up
            // here by upper-case name.
            base.OnPrepareWhereFilter(queryObj, sqlParams);
            Dictionary<string, string> columnMap = GetFiledTableMap(queryObj, FilterFields);
            // Keeps only entries that still need material. The demand expression must be above
            // zero: must quantity by default, need quantity when scrap is included. Example: must
            // 10, picked 10 and no returns give 0, so the entry is excluded.
            string filterStr = String.Format(" ({0}FBASEMUSTQTY - {1}FBASEPICKEDQTY + {2}FBASEGOODRETURNQTY + {3}FBASEINCDEFECTRETURNQTY - {4}FBASERETURNQTY) >0", columnMap["FBASEMUSTQTY"],
                    columnMap["FBASEPICKEDQTY"],
                    columnMap["FBASEGOODRETURNQTY"],
                    columnMap["FBASEINCDEFECTRETURNQTY"],
                    columnMap["FBASERETURNQTY"]);
            if (DataPolicyContext.QueryParameter.IncludeScrap)
            {
                filterStr = String.Format(" ({0}FBASENEEDQTY - {1}FBASEPICKEDQTY + {2}FBASEGOODRETURNQTY + {3}FBASEINCDEFECTRETURNQTY - {4}FBASERETURNQTY) >0",
                                    columnMap["FBASENEEDQTY"],
                                    columnMap["FBASEPICKEDQTY"],
                                    columnMap["FBASEGOODRETURNQTY"],
                                    columnMap["FBASEINCDEFECTRETURNQTY"],
                                    columnMap["FBASERETURNQTY"]);
            }
            // An empty schedule filter leaves the quantity condition as it is; otherwise the two
            // are joined with AND.
            string proScheduleFilter = GetScheDuleFilterString(columnMap);
            if (!String.IsNullOrWhiteSpace(proScheduleFilter))
            {
                filterStr = StringUtils.JoinFilterString(filterStr, proScheduleFilter, "AND");
            }
            queryObj.SQLWhere = SQLWhereAppend(queryObj.SQLWhere, filterStr);
        }

        /// <summary>
        /// 生成订单过滤排程状态
        /// </summary>
        private String GetScheDuleFilterString(Dictionary<string, string> map)
        {
            // Turns the comma-separated schedule choices into SQL on the joined order tables.
            // Choice '0' or '1' requires schedule flag '1', and choice '2' requires flag '0'. When
            // exactly one of '0' and '1' is chosen, the scheduled quantity must be above zero for
            // '0' or equal to zero for '1'.
            StringBuilder sb = new StringBuilder();
            string[] proScheduleArr = DataPolicyContext.QueryParameter.ProSchedule.Split(',');
            List<String> proScheduleList = new List<String>();
            //已排未排
            if (proScheduleArr.Contains("0") || proScheduleArr.Contains("1"))
            {
                proScheduleList.Add("1");
            }
            //异常
            if (proScheduleArr.Contains("2"))
            {
                proScheduleList.Add("0");
            }
            // Choice '0' and choice '1' each add flag '1', so the IN clause is always present
            // before any ' AND ...' is appended. The text therefore never starts with AND.
            if (proScheduleList.Count > 0)
            {
                sb.AppendFormat("  moe_c.FISENABLESCHEDULE IN ('{0}')  ", String.Join("','", proScheduleList));
            }
            //单选已排或未排
            if (proScheduleArr.Contains("0") && proScheduleArr.Contains("1"))
            {
                return sb.ToString();
            }
            if (proScheduleArr.Contains("0"))
            {
                sb.AppendLine(" AND moe_q.FBASESCHEDULEDQTYSUM>0");
            }
            if (proScheduleArr.Contains("1"))
            {
                sb.AppendLine(" AND moe_q.FBASESCHEDULEDQTYSUM=0");
            }
            return sb.ToString();
        }
    }
}
