/*
 * Deletes MRP exception rows whose organization is one of the plan schema's supply organizations.
 * The distinct supply org IDs are passed in an integer table-valued parameter. The exception table
 * is joined to that parameter to collect entry IDs, and those IDs are deleted through the
 * FExceptionEntity type of the calculation metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using System.Data;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.MFG.App;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DSData
{
    /// <summary>
    /// 删除计划方案供应组织范围内的异常数据
    /// </summary>
    [MrpProgressItem("P0061", "10")]
    public class DeleteExceptionData : AbstractMrpDataPolicy
    {
        protected override bool BeforeExecuteDataPolicy()
        {
            bool IsAllPlanObjects = this.MrpGlobalDataContext.IsAllPlanObjects;
            // Returns true unconditionally, whatever the plan-object setting is.
            return true;
        }

        protected override void OnExecuteDataPolicy()
        {
            // 供应组织
            var supplyOrgIds = this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Select(o => o.SupplyOrgId_Id).Distinct();
            var queryParam = new List<SqlParam>();
            queryParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, supplyOrgIds.ToArray()));
            // The cardinality hint is sized to the number of distinct org IDs, and the resulting
            // table expression is joined as T1.
            var sqlOfQueryParam = StringUtils.GetSqlWithCardinality(supplyOrgIds.Count(), "@FID", 1, true);
            var sql = $"SELECT T0.FENTRYID FROM {this.MrpGlobalDataContext.T_MRP_EXCEPTIONDATA} T0 INNER JOIN {sqlOfQueryParam} T1 ON T0.FORGID = T1.FID ";
            var results = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, sql, queryParam.ToArray()).Select(o => o[0].ToString());
            // When no exception rows match, the delete call is skipped.
            if (results.IsEmpty())
            {
                return;
            }
            var ent = this.MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FExceptionEntity");
            MFGDataManagerUtil.DeleteDataNoCache(this.Context, results, ent.DynamicObjectType, null);
        }

        public DeleteExceptionData()
        {
        }
    }
}
