/*
 * Subcontract orders are fed into MRP supply analysis. The subcontract org is the supply org,
 * FPlanFinishDate is the finish date, and scheme filtering is on. Here the plan-confirm filter is
 * widened by order status rather than a confirm flag.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 委外订单数据获取（MRP参数设置_参与需求供应分析的供货来源_委外订单）
    /// </summary>
    [IxbeNo.Core.MFG.MrpProgressItem("P0053", "10")]
    public class SubconDataPolicy : AbstractSupplyDataPolicy
    {
        /// <summary> 存放数据时的关联单据头日志Key </summary>
        protected override string LogKeyString => ResManager.LoadKDString("委外订单", "015095000003520", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]);

        /// <summary> 本策略对应的日志明细 </summary>
        protected override Enu_MrpLogDetailClass DetialClass => Enu_MrpLogDetailClass.KdCalcSupplySubcon;

        /// <summary> 供应组织属性 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.Field SupplyOrgField => TargetFormMetadata.BusinessInfo.GetField("FSubOrgId");

        /// <summary> 是否使用供应方案的单据过滤 </summary>
        protected override bool UseSchemeFilter { get { return true; } }

        /// <summary>
        /// 计划确认时的过滤字符串
        /// 进一步默认草稿状态的不参与下级物料的需求供应运算
        /// 如果单据类型明确定义为计划确认生效也参与计划运算，那么除了根据计划确认状态过滤外，还可以定义为以下规则，
        /// 即除了根据计划确认过滤 > 1 之外，还支持 or a.FPlanConfirm = '1' 过滤
        /// 注意：委外订单状态fstatus=1是草稿，无需配置确认字段，设置状态字段即可。其他状态不算草稿。
        /// </summary>
        protected override string PlanConfirmFilterString
        {
            get
            {
                // FStatus stands in for a confirm field: the filter keys on status, so no
                // FPlanConfirm setting is needed.
                var fieldPlanConfirm = TargetFormMetadata.BusinessInfo.GetField("FStatus");
                // TargetFormMetadata is read without a null check, so it must be loaded before
                // this getter is used.
                var tableInfo = GetQueryTableInfo(TargetFormMetadata.BusinessInfo.GetQueryInfo(), fieldPlanConfirm);
                // When FStatus has a table in the query, an OR fragment such as " or
                // t1.FStatus>'1' " for alias t1 is returned; otherwise the base string applies.
                if (null != tableInfo)
                {
                    // 状态大于草稿
                    return string.Format(" or {0}.{1}>'{2}' ", tableInfo.TableNameAs, fieldPlanConfirm.FieldName, 1);
                }

                return base.PlanConfirmFilterString;
            }
        }


        /// <summary> 取业务完成日期字段，完工日期、完工入库日期、计划完工日期 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.Field BizFinishDateField
        {
            get
            {
                // Returns null when no metadata is loaded yet.
                if (null == TargetFormMetadata)
                    return null;

                // The planned finish date of the order is taken as the supply's completion date.
                return TargetFormMetadata.BusinessInfo.GetField("FPlanFinishDate");
            }
        }
    }
}
