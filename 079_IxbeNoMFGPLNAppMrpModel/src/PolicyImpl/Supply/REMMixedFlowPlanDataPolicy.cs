/*
 * Production line mixed-flow plans are declared as an MRP supply source. The production org is the
 * supply org, FEndDate is the finish date, there is no document status field, and scheme filtering
 * is off. BeforeExecuteDataPolicy negates IsProductLinePlan, so under a production line plan this
 * source reports that it should not take part in data fetching.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 生产线混流计划数据获取（MRP参数设置_参与需求供应分析的供货来源_生产线混流计划）
    /// </summary>
    [IxbeNo.Core.MFG.MrpProgressItem("P0064", "10")]
    public class REMMixedFlowPlanDataPolicy: AbstractSupplyDataPolicy
    {
        /// <summary> 存放数据时的关联单据头日志Key </summary>
        protected override string LogKeyString => ResManager.LoadKDString("生产线混流计划", "015095000018186", Kingdee.BOS.Resource.SubSystemType.MFG);

        /// <summary> 本策略对应的日志明细 </summary>
        protected override Enu_MrpLogDetailClass DetialClass => Enu_MrpLogDetailClass.kdCalSupplyRemMixFP;

        /// <summary>
        /// 是否使用数据获取：True:将使用数据获取;False:将不参与数据获取
        /// 子类重写此方法获取True，否则方案包含的此类单据不参与计算
        /// 同时通过此方法支持策略层参与MO可协同开工特性
        /// 如：In、Po、Sub、Pr、STK_STKTRANSFER、Dispatch
        /// </summary>
        /// <returns></returns>
        protected override bool BeforeExecuteDataPolicy() => !this.MrpGlobalDataContext.SchemaDataView.IsProductLinePlan;

        /// <summary> 供应组织属性 </summary>
        protected override Field SupplyOrgField => TargetFormMetadata.BusinessInfo.GetField("FPrdOrgId");

        /// <summary> 单据状态字段 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.BillStatusField DocumentStatusField =>
            null;

        /// <summary> 计划时根据方案数据信息的约束过滤数据 默认按方案数据过滤 </summary>
        protected override bool UseSchemeFilter { get { return false; } }

        /// <summary>
        /// 取业务完成日期字段，完工日期、完工入库日期、计划完工日期
        /// </summary>
        protected override Field BizFinishDateField
        {
            get
            {
                // Guards against unloaded metadata by returning null.
                if (null == TargetFormMetadata)
                    return null;

                // The plan's end date serves as the business finish date of each supply line.
                return TargetFormMetadata.BusinessInfo.GetField("FEndDate");
            }
        }
    }
}
