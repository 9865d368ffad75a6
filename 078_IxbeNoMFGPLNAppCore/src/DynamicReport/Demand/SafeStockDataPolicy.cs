/*
 * Builds the demand rows that safety stock settings (BD_SAFESTOCKBILL) contribute to the MRP
 * dynamic report. There is no bill type or date field, so SelectedItems fills the date column
 * itself and puts the material id where other policies put a bill id. OnPrepareQueryObject joins
 * each entry to the material's planning record, and OnPrepareWhereFilter keeps only positive
 * safety quantities. A row therefore needs both a qualifying plan record and a quantity above
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    /// <summary>
    /// 安全库存策略
    /// </summary>
    public class SafeStockDataPolicy : AbstractDemandDataPolicy
    {
        /// <summary>
        /// 安全库存策略
        /// </summary>
        /// <param name="context">上下文</param>
        public SafeStockDataPolicy(DataPolicyContext context) : base(context) { }
        /// <summary>单据类型</summary>
        override protected Field BillTypeField => null;
        /// <summary>需求日期</summary>
        override protected Field DateField => null;
        /// <summary>物料编码</summary>
        override protected Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialIdKey");
        /// <summary>需求组织</summary>
        override protected Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FUseOrgId");
        /// <summary>过滤字段</summary>
        override protected List<string> FilterFields { get { return new List<string>() { "FBaseQty", "FMaterialIdKey" }; } }
        /// <summary>需要额外查询的字段（表字段名称）</summary>
        override protected List<string> NeedSelectFilterFields { get { return null; } }
        /// <summary>
        /// 报表模型
        /// </summary>
        override protected String MrpMdlNumber { get { return "MRP_DP_SS_D"; } }
        /// <summary>
        /// 查询字段
        /// </summary>
        override protected List<String> SelectedItems
        {
            get
            {
                // There is no bill number, sequence or document status, so those columns are empty
                // string literals, and the id column holds the material id. The full safety
                // quantity is demand and executed is 0. Example: a safety quantity of 20 yields
                // business 20, executed 0 and demand 20.
                List<string> items = base.SelectedItems;
                items.Add(String.Format("{0} AS {1}", "''", ResultStandar.BillNo));
                items.Add(String.Format("{0} AS {1}", "''", ResultStandar.Seq));
                items.Add(String.Format("{0} AS {1}", "FMATERIALID", ResultStandar.Id));
                items.Add(String.Format("{0} AS {1}", "FEntity_FENTRYID", ResultStandar.EntryId));
                items.Add(String.Format("{0} AS {1}", "FPlanMtoNo", ResultStandar.MtoNo));
                items.Add(String.Format("{0} AS {1}", "FPlanBomId", ResultStandar.BomId));
                items.Add(String.Format("{0} AS {1}", "FPlanAuxPty", ResultStandar.AuxPropId));
                items.Add(String.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));
                items.Add(String.Format("{0} AS {1}", "''", ResultStandar.DocumentStatus));
                items.Add(String.Format("{0} AS {1}", "FBaseQty", ResultStandar.BusinessQty));
                items.Add(String.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));
                items.Add(String.Format("{0} AS {1}", "FBaseQty", ResultStandar.DemandQty));
                //需求日期置为系统日期的前一天
                DateTime date = AppServiceContext.GetService<ITimeService>().GetSystemDateTime(this.DataPolicyContext.Context);
                items.Add(String.Format("'{0}' AS {1}", date.AddDays(-1).ToString("yyyy-MM-dd"), ResultStandar.Date));

                return items;
            }
        }
        /// <summary>
        /// 需求的目标单据
        /// </summary>
        override protected string TargetFormId
        {
            get { return "BD_SAFESTOCKBILL"; }
        }
        /// <summary>
        /// 指定查询字段
        /// </summary>
        /// <param name="queryObj">sql,参数</param>
        /// <param name="queryInfo">元数据查询对象</param>
        override protected void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // The base joins come first, and the material plan join is appended after them.
            base.OnPrepareQueryObject(queryObj, queryInfo);
            // The material key field supplies the alias and column that match T_BD_MaterialPlan on
            // material id. Because the join is inner, entries whose material has no qualifying
            // plan record are dropped.
            Field materialField = TargetFormMetadata.BusinessInfo.GetField("FMaterialIdKey");
            EntityTable materialTable = GetQueryTableInfo(queryInfo, materialField);
            //连物料计划关联条件
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" inner join T_BD_MaterialPlan tmpl on tmpl.FMaterialId={0}.{1} ", materialTable.TableNameAs, materialField.FieldName)
                .AppendFormat(" and tmpl.FORDERPOLICY<>'3' ");//排除无需计划
            queryObj.SQLFrom += sb.ToString();
        }
        /// <summary>
        /// 指定查询条件
        /// </summary>
        /// <param name="queryObj">sql,参数</param>
        override protected void OnPrepareWhereFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            // The prefixed FBASEQTY column must exceed zero, so entries with a zero or negative
            // safety quantity produce no demand.
            base.OnPrepareWhereFilter(queryObj, sqlParams);
            Dictionary<string, string> columnMap = GetFiledTableMap(queryObj, FilterFields);
            string filterStr = String.Format(" ({0}FBASEQTY >0)", columnMap["FBASEQTY"]);
            queryObj.SQLWhere = SQLWhereAppend(queryObj.SQLWhere, filterStr);
        }

    }
}
