/*
 * Reads sales-order lines whose MRP-terminate, MRP-close or close status is 'B' as demand, and
 * only when ATO materials exist, multi-organisation write-off is on, all plan objects are in
 * scope, and the ATO scheme's write-off parameters turn on close calculation or shipped-quantity
 * mode. BeforeExecuteDataPolicy must run before OnPrepareQueryObject, because it sets
 * isAtoShippedQty, which the query uses to keep only ATO materials. Unlike the parent, the query
 * joins material data by material id alone. Each row's quantities are taken from its base executed
 * quantity, and the row gets demand type "9".
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.App.MrpModel;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using System.Text;
using Kingdee.BOS.Core.Metadata.QueryElement;
using DemandData = IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    [MrpProgressItemAttribute("P0022", "10")]
    public class SODataCloseForAtoPolicy : SODataPolicy
    {
        /// <summary>
        /// 是否是销售出库/下推过账计算总需求
        /// </summary>
        
        private bool isAtoShippedQty = false;
        /// <summary>
        /// 执行当前数据策略
        /// </summary>
        protected override bool BeforeExecuteDataPolicy()
        {
            var result = base.BeforeExecuteDataPolicy();
            // When the parent decides to skip (multi-organisation write-off with a selected
            // form-type "3" demand option), this policy is skipped too, before any ATO checks.
            if (result)
            {
                return result;
            }
            // If any one of the three global flags is off, the result becomes true and the scheme
            // options are not read.
            if (!this.MrpGlobalDataContext.IsHasAtoMaterial || !this.MrpGlobalDataContext.IsEnableMultiOrgWriteOff || !this.MrpGlobalDataContext.IsAllPlanObjects)
            {
                result = true;
            }
            if (!result)
            {
                // Only the first row of OtherOptionList is read for the ATO scheme.
                var atoOption = this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault().DataEntity;
                // If ATOSchemeId is not a DynamicObject, neither switch is read and the result
                // stays false, so the policy runs.
                if ((atoOption["ATOSchemeId"] is DynamicObject))
                {
                    DynamicObjectCollection writeOffParam = (atoOption["ATOSchemeId"] as DynamicObject)["WriteOffParam"] as DynamicObjectCollection;
                    var _IsCloseCalc = writeOffParam.FirstOrDefault().GetDynamicValue("FIsCloseCalc", false);
                    // Kept in a field so OnPrepareQueryObject can add the ATO material condition
                    // later.
                    this.isAtoShippedQty = writeOffParam.FirstOrDefault().GetDynamicValue("ATOWithShippedQty", false);
                    //无开关，直接屏蔽
                    if (!isAtoShippedQty && !_IsCloseCalc)
                    {
                        result = true;
                    }
                }
            }
        
            return result;
        }

        /// <summary>
        /// 过滤条件
        /// </summary>
        protected override string FilterString
        {
            get
            {
                // A row matches when any one of the three status columns is 'B'.
                return " FMRPTerminateStatus='B' OR FMRPCloseStatus='B' OR FCloseStatus='B'  ";
            }
        }

        /// <summary>
        /// 进行查询对象的构造
        /// </summary>
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            StringBuilder sbQuerySqlJoin = new StringBuilder();
            //需求对象，物料与计划物料不同，需连接物料表一次等到计划物料；获取订单行物料的计划物料
            var entity = queryInfo.GetEntityTable("FSaleOrderEntry");
            sbQuerySqlJoin.AppendFormat(" inner join {0} mtrl on {1}.fmaterialid=mtrl.fmaterialid ", this.MrpGlobalDataContext.T_MRP_MATERIALDATA, entity.TableNameAs);
            sbQuerySqlJoin.AppendFormat(" inner join {0} mtrlc on  mtrl.FENTRYID=mtrlc.FENTRYID  \r\n", this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C);
            //增加是否启用ATO物料判断
            if (isAtoShippedQty)
            {
                // This is appended to the ON clause of the mtrlc join, so in shipped-quantity mode
                // rows for non-ATO materials drop out of the inner join.
                sbQuerySqlJoin.AppendLine(" AND mtrlc.FISATO = '1' ");
            }
            
            // Joins the sales order entry detail table on the entry's primary key, so the ISMRPCAL
            // flag can be checked inside the join.
            sbQuerySqlJoin.AppendFormat(" inner join T_SAL_ORDERENTRY_D SOED on  SOED.FENTRYID={0}.{1} ",entity.TableNameAs,entity.EntryPkFieldName);
          //增加是否参与计算判断
            if (this.MrpGlobalDataContext.IsOnlyNoCalDemandBill)
            {
                // Appended to the SOED join condition, so only lines not yet marked as
                // MRP-calculated are kept.
                sbQuerySqlJoin.AppendLine(" AND SOED.FISMRPCAL = '0' ");
            }
            sbQuerySqlJoin.AppendLine(OnPrepareMaterialFilter(queryInfo, "mtrl"));

            //查询语句
            queryObj.SQLFrom = queryObj.SQLFrom + "\r\n" + sbQuerySqlJoin.ToString();
        }

        /// <summary>
        /// 预处理DataEntity
        /// </summary>
        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            DemandData tempData = (DemandData)dataEntity;
            // Chained assignment: for example, BaseExecQty 40 makes BaseGrossQty, BaseQty,
            // BaseDemandQty and BaseOrderQty all 40. This must happen before the base call,
            // because the parent copies BaseGrossQty into GrossQty, Qty and OrderQty when the unit
            // is the base unit.
            tempData.BaseGrossQty = tempData.BaseQty = tempData.BaseDemandQty = tempData.BaseOrderQty = tempData.BaseExecQty;

            base.PreprocessDataObject(dataEntity, ref bCancel);

            // Runs after the base call even if that call set bCancel, and it replaces the parent's
            // demand quantity with the executed quantity.
            tempData.DemandQty = tempData.ExecQty;
            tempData.DemandType = "9";
        }
    }
}
