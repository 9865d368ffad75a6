/*
 * Purchase order lines are fed into MRP supply analysis by overriding the AbstractSupplyDataPolicy
 * hooks. The overrides set the purchase org as supply org and FDeliveryDate as the finish date,
 * turn scheme filtering on, and leave no document status field. PlanConfirmFilterString can widen
 * the plan-confirm condition, and PreprocessDataObject screens each fetched row before the base
 * preprocessing runs.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 采购订单数据获取（MRP参数设置_参与需求供应分析的供货来源_采购订单）
    /// </summary>
    [IxbeNo.Core.MFG.MrpProgressItem("P0049", "10")]
    public class PODataPolicy : AbstractSupplyDataPolicy
    {
        /// <summary> 存放数据时的关联单据头日志Key </summary>
        protected override string LogKeyString => ResManager.LoadKDString("采购订单", "015095000003083", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]);
        /// <summary> 本策略对应的日志明细 </summary>
        protected override Enu_MrpLogDetailClass DetialClass => Enu_MrpLogDetailClass.KdCalcSupplyPO;
        /// <summary> 供应组织属性 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.Field SupplyOrgField => TargetFormMetadata.BusinessInfo.GetField("FPurchaseOrgId");
        /// <summary> 是否使用供应方案的单据过滤 </summary>
        protected override bool UseSchemeFilter { get { return true; } }
        /// <summary> 采购订单单据状态字段 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.BillStatusField DocumentStatusField => null;

        /// <summary> 取业务完成日期字段，完工日期、完工入库日期、计划完工日期 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.Field BizFinishDateField
        {
            get
            {
                // Without metadata the getter yields null instead of failing on BusinessInfo.
                if (null == TargetFormMetadata)
                    return null;

                return TargetFormMetadata.BusinessInfo.GetField("FDeliveryDate");
            }
        }

        /// <summary>
        /// 计划确认时的过滤字符串
        /// 默认采购订单计划确认生效后不参与下级物料的需求供应运算，
        /// 但是系统预留接口，如果单据类型明确定义为计划确认生效也参与计划运算，那么除了根据计划确认状态过滤外，还可以定义为以下规则，
        /// 即除了根据计划确认过滤 equals 0 之外，还支持 or a.FPlanConfirm = '1' 过滤
        /// 当前时若单据类型的配置界面上开启了计划确认字段，那么上述or条件支持
        /// </summary>
        protected override string PlanConfirmFilterString
        {
            get
            {
                var fieldPlanConfirm = TargetFormMetadata.BusinessInfo.GetField("FPlanConfirm");
                var tableInfo = GetQueryTableInfo(TargetFormMetadata.BusinessInfo.GetQueryInfo(), fieldPlanConfirm);
                // tableInfo is null when FPlanConfirm has no table in the query; the base filter
                // string is then returned unchanged.
                if (null != tableInfo)
                {
                    // The leading " or " lets this be appended after another condition; with alias
                    // t1 it gives " or t1.FPlanConfirm='1' ".
                    return string.Format(" or {0}.{1}='{2}' ", tableInfo.TableNameAs, fieldPlanConfirm.FieldName, "1");
                }

                return base.PlanConfirmFilterString;
            }
        }

        /// <summary> 预处理数据，主要处理计算基础数据 </summary>
        /// <param name="dataEntity"></param>
        /// <param name="bCancel"></param>
        protected override void PreprocessDataObject(Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity, ref bool bCancel)
        {
            var curr = (SupplyData)dataEntity;

            // 库存单位为空记录，打印日志，不参与本次MRP计算
            if (curr.UnitId_Id == 0)
            {
                // Cancelling and returning before the base call keeps the row out of MRP and skips
                // all base preprocessing for it.
                bCancel = true;
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(
                    string.Format(
                        ResManager.LoadKDString("采购订单{0}第{1}行库存单位为空，不参与本次MRP计算", "015095000018922", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]),
                        curr.RelationBillNo,
                        curr.RelationEntrySeq)
                    , Enu_MrpLogClass.SysInfoClass, Enu_MrpLogDetailClass.SupplyDefInfoClass, false);
                return;
            }

            // With equal stock and base units, both quantities take the base quantity: BaseQty 12
            // gives Qty 12 and TotalQty 12. With differing units they stay as fetched.
            if (curr.UnitId_Id == curr.BaseUnitID_Id)
            {
                curr.Qty = curr.TotalQty = curr.BaseQty;
            }

            // Called last, so base logic sees the aligned quantities and may still set bCancel.
            base.PreprocessDataObject(dataEntity, ref bCancel);
        }
    }
}
