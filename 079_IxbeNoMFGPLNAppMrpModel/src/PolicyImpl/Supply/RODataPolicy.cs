/*
 * Inter-organization requirement orders are fed into MRP supply analysis. FDemandOrgId is the
 * supply org field and FFirmFinishDate is the finish date. The plan-area selector switches between
 * supply and demand org depending on cross-org settings. In plan run mode the query's WHERE clause
 * is widened so that open, unsent requirement orders are also fetched.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.PLN;
using System;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 组织间需求单数据获取（MRP参数设置_参与需求供应分析的供货来源_组织间需求单）
    /// </summary>
    [IxbeNo.Core.MFG.MrpProgressItem("P0052", "10")]
    public class RODataPolicy : AbstractSupplyDataPolicy
    {
        /// <summary> 存放数据时的关联单据头日志Key </summary>
        protected override string LogKeyString => ResManager.LoadKDString("组织间需求单", "015095000003066", Kingdee.BOS.Resource.SubSystemType.MFG);

        /// <summary> 本策略对应的日志明细 </summary>
        protected override Enu_MrpLogDetailClass DetialClass => Enu_MrpLogDetailClass.KdCalcSupplyRO;

        /// <summary> 供应组织属性 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.Field SupplyOrgField => TargetFormMetadata.BusinessInfo.GetField("FDemandOrgId");

        /// <summary> 计划时根据方案数据信息的约束过滤数据 默认按方案数据过滤 </summary>
        protected override bool UseSchemeFilter { get { return true; } }

        /// <summary> 重载获取方案维度的过滤器代理实例 </summary>
        /// <returns></returns>
        protected override Func<PlanAreaOption, long> GetSupplyOrgIdSelector()
        {
            // With cross-org supply on, scheme areas are matched by their supply org; otherwise by
            // their demand org.
            if (this.MrpMetadataContext.IsRoCrossOrgSupply)
            {
                return o => o.SupplyOrgId_Id;
            }

            return o => o.DemandOrgId_Id;
        }

        /// <summary> 重载数据过滤方法 </summary>
        protected override void OnPrepareQueryObject(Kingdee.BOS.Core.SqlBuilder.QueryObject queryObj,
            Kingdee.BOS.Core.Metadata.QueryElement.QueryInfo queryInfo)
        {
            // The base WHERE clause is built first because the Plan branch below wraps it.
            base.OnPrepareQueryObject(queryObj, queryInfo);

            // 单联方式时，一个组织间需求单，会存在一个未发送一个已发送的情况，那么未发送的不在计算范围，因此需要升级进入计算范围
            if (this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.Plan)
            {
                // The existing clause is parenthesised so its own AND/OR keep their precedence: "a
                // AND b" becomes "(a AND b) OR (...)". The added branch matches only rows of form
                // PLN_REQUIREMENTORDER with FISCLOSED 'A' and status A, B or D on alias t0.
                queryObj.SQLWhere = string.Format("({0}) OR (t0.FISCLOSED = 'A' AND t0.FDOCUMENTSTATUS IN('A','B','D') AND t0.FFORMID = '{1}') ",
                    queryObj.SQLWhere, "PLN_REQUIREMENTORDER");
            }
        }

        /// <summary> 预处理数据，主要处理计算基础数据 </summary>
        /// <param name="dataEntity"></param>
        /// <param name="bCancel"></param>
        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            // Adds nothing to the base step, so base.PreprocessDataObject alone decides bCancel.
            base.PreprocessDataObject(dataEntity, ref bCancel);
        }

        /// <summary> 取业务完成日期字段，完工日期、完工入库日期、计划完工日期 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.Field BizFinishDateField
        {
            get
            {
                // Without metadata the field cannot be resolved, so null is returned.
                if (null == TargetFormMetadata)
                    return null;

                // The firm finish date of the requirement order is the date this supply completes.
                return TargetFormMetadata.BusinessInfo.GetField("FFirmFinishDate");
            }
        }
    }
}
