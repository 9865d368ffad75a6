/*
 * Purchase requisition lines are fed into MRP supply analysis in the same way as purchase orders.
 * The purchase org is the supply org, FArrivalDate is the finish date, and scheme filtering is on.
 * The plan-confirm filter may gain an OR on FPlanConfirm, and PreprocessDataObject drops rows with
 * no stock unit and aligns quantities before base preprocessing.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 采购申请单数据获取（MRP参数设置_参与需求供应分析的供货来源_采购申请单）
    /// </summary>
    [IxbeNo.Core.MFG.MrpProgressItem("P0050", "10")]
    public class PRDataPolicy : AbstractSupplyDataPolicy
    {
        /// <summary> 存放数据时的关联单据头日志Key </summary>
        protected override string LogKeyString => ResManager.LoadKDString("采购申请单", "015095000003084", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]);

        /// <summary> 本策略对应的日志明细 </summary>
        protected override Enu_MrpLogDetailClass DetialClass => Enu_MrpLogDetailClass.KdCalcSupplyPR;

        /// <summary> 供应组织属性 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.Field SupplyOrgField => TargetFormMetadata.BusinessInfo.GetField("FPurchaseOrgId");

        /// <summary> 是否使用供应方案的单据过滤 </summary>
        protected override bool UseSchemeFilter { get { return true; } }

        /// <summary>
        /// 计划确认时的过滤字符串
        /// 默认采购申请单计划确认生效后不参与下级物料的需求供应运算，
        /// 但是系统预留接口，如果单据类型明确定义为计划确认生效也参与计划运算，那么除了根据计划确认状态过滤外，还可以定义为以下规则，
        /// 即除了根据计划确认过滤 equals 0 之外，还支持 or a.FPlanConfirm = '1' 过滤
        /// 当前时若单据类型的配置界面上开启了计划确认字段，那么上述or条件支持
        /// </summary>
        protected override string PlanConfirmFilterString
        {
            get
            {
                // TargetFormMetadata is used without a null check here, unlike BizFinishDateField,
                // so it must be loaded before this getter runs.
                var fieldPlanConfirm = TargetFormMetadata.BusinessInfo.GetField("FPlanConfirm");
                var tableInfo = GetQueryTableInfo(TargetFormMetadata.BusinessInfo.GetQueryInfo(), fieldPlanConfirm);
                // If FPlanConfirm has no table in the query, the base filter string applies as is.
                if (null != tableInfo)
                {
                    // The result is an OR fragment such as " or t1.FPlanConfirm='1' " for alias
                    // t1, meant to follow an existing condition.
                    return string.Format(" or {0}.{1}='1' ", tableInfo.TableNameAs, fieldPlanConfirm.FieldName);
                }

                return base.PlanConfirmFilterString;
            }
        }

        /// <summary> 取业务完成日期字段，完工日期、完工入库日期、计划完工日期 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.Field BizFinishDateField
        {
            get
            {
                // Returns null instead of failing when the metadata is not loaded yet.
                if (null == TargetFormMetadata)
                    return null;

                // The expected arrival date is taken as the date this supply becomes available.
                return TargetFormMetadata.BusinessInfo.GetField("FArrivalDate");
            }
        }

        /// <summary> 预处理数据，主要处理计算基础数据 </summary>
        /// <param name="dataEntity"></param>
        /// <param name="bCancel"></param>
        protected override void PreprocessDataObject(Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity, ref bool bCancel)
        {
            // A direct cast, so an entity that is not SupplyData throws InvalidCastException.
            var curr = (SupplyData)dataEntity;

            // 库存单位为空记录，打印日志，不参与本次MRP计算
            if (curr.UnitId_Id == 0)
            {
                // The row is excluded and logged with its bill number and entry sequence, and the
                // base preprocessing is not reached.
                bCancel = true;
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(
                    string.Format(
                        ResManager.LoadKDString("采购申请单{0}第{1}行库存单位为空，不参与本次MRP计算", "015095000018923", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]),
                        curr.RelationBillNo,
                        curr.RelationEntrySeq)
                    , Enu_MrpLogClass.SysInfoClass, Enu_MrpLogDetailClass.SupplyDefInfoClass, false);
                return;
            }

            // Only when the two units match are Qty and TotalQty overwritten: BaseQty 8 makes both
            // 8.
            if (curr.UnitId_Id == curr.BaseUnitID_Id)
            {
                curr.Qty = curr.TotalQty = curr.BaseQty;
            }

            // The base step runs after the quantity alignment and can still cancel the row.
            base.PreprocessDataObject(dataEntity, ref bCancel);
        }
    }
}
