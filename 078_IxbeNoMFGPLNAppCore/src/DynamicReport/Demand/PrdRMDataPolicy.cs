/*
 * Builds the demand rows that production material returns (PRD_ReturnMtrl) contribute to the MRP
 * dynamic report. The field properties name the date, material and organization fields for the
 * base class, and SelectedItems maps return entry columns onto the common ResultStandar aliases.
 * OnPrepareQueryObject joins each return entry to its production order entry and order. Only
 * returns whose order passes the status, cancel and bill type tests in that join reach the report.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using IxbeNo.MFG.PLN.App.MrpModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    /// <summary>
    /// 生产退料数据策略
    /// </summary>
    public class PrdRMDataPolicy : AbstractDemandDataPolicy
    {
        /// <summary>
        /// 生产退料数据策略
        /// </summary>
        /// <param name="context">上下文</param>
        public PrdRMDataPolicy(DataPolicyContext context) : base(context) { }
        /// <summary>
        /// 单据类型
        /// </summary>
        override protected Field BillTypeField => null;
        /// <summary>
        /// 需求日期
        /// </summary>
        override protected Field DateField => TargetFormMetadata.BusinessInfo.GetField("FDate");
        /// <summary>
        /// 物料编码
        /// </summary>
        override protected Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialId");
        /// <summary>
        /// 需求组织
        /// </summary>
        override protected Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FPrdOrgId");
        /// <summary>需要额外查询的字段（表字段名称）</summary>
        override protected List<string> NeedSelectFilterFields { get { return new List<string>() { "FReturnType" }; } }
        /// <summary>
        /// 报表模型
        /// </summary>
        override protected String MrpMdlNumber { get { return "MRP_DP_PrdRM_D"; } }

        override protected List<String> SelectedItems
        {
            get
            {
                // Each return entry counts in full: its base quantity is both the business and the
                // demand quantity, and the executed quantity is the constant 0. Example: a return
                // of 8 in base units yields business 8, executed 0 and demand 8.
                List<string> items = base.SelectedItems;
                items.Add(String.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));
                items.Add(String.Format("{0} AS {1}", "FEntity_FSeq", ResultStandar.Seq));
                items.Add(String.Format("{0} AS {1}", "FID", ResultStandar.Id));
                items.Add(String.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));
                items.Add(String.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));
                items.Add(String.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));
                items.Add(String.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));
                items.Add(String.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));
                items.Add(String.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                items.Add(String.Format("{0} AS {1}", "FBaseQty", ResultStandar.BusinessQty));
                items.Add(String.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));
                items.Add(String.Format("{0} AS {1}", "FBaseQty", ResultStandar.DemandQty));
                return items;
            }
        }
        /// <summary>
        /// 单据类型Id 
        /// </summary>
        protected List<string> OrderBillTypeId
        {
            get
            {
                // Gathers the bill type ids requested under the key PRD_MO, compared without
                // regard to case. They are production order types used in the join below, while
                // BillTypeField stays null.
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
        /// 指定查询字段
        /// </summary>
        /// <param name="queryObj">sql,参数</param>
        /// <param name="queryInfo">元数据查询对象</param>
        override protected void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // The base query is prepared first, and the order joins are appended to its FROM text.
            base.OnPrepareQueryObject(queryObj, queryInfo);
            //需求主体表
            EntityTable mainTable = queryInfo.GetEntityTable(TargetFormMetadata.BusinessInfo.Entrys[0].Key);
            // FMoEntryId on the return entry links it to a production order entry.
            // GetQueryTableInfo resolves the alias of the table that holds it.
            Field orderField = TargetFormMetadata.BusinessInfo.GetField("FMoEntryId");
            EntityTable orderTable = GetQueryTableInfo(queryInfo, orderField);
            //连生产订单关联条件
            StringBuilder sb = new StringBuilder();
            // This policy offers no status choice. Order entries must have a status strictly
            // between '1' and '6' in the SQL comparison, and orders must have cancel status 'A'
            // and a requested bill type, with quotes doubled in each id.
            sb.AppendFormat(" inner join t_prd_moentry_a moe_a on moe_a.fentryid={0}.{1} ", orderTable.TableNameAs, orderField.FieldName)
                .AppendFormat(" and moe_a.fstatus>'{0}' and moe_a.fstatus<'{1}' ", 1, 6);
            sb.AppendFormat(" inner join t_prd_mo mo on moe_a.fid=mo.fid and mo.fcancelstatus='{0}' ", 'A');
            sb.AppendFormat(" and mo.fbilltype in ('{0}') ", String.Join("','", OrderBillTypeId.Select(s => s == null ? s : s.Replace("'", "''"))));
            queryObj.SQLFrom += sb.ToString();
        }
        /// <summary>
        /// 需求的目标单据
        /// </summary>
        override protected string TargetFormId
        {
            get { return "PRD_ReturnMtrl"; }
        }

    }
}
