/*
 * Feeds the co-product and by-product rows of planned orders into the MRP run as supply. It uses
 * FSupplyOrgId as the supply organization, the plan scheme filter, and FFirmFinishDateCoby as the
 * finish date. Its plan-confirm condition also accepts rows whose FReleaseStatus is above the
 * KdPlan release value. After base preprocessing, each row's relation entity key is set to
 * "FEntityCoby".
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 副产品供应策略
    /// </summary>
    [MrpProgressItemAttribute("P0047", "10")]
    public class PLCOBYDataPolicy : AbstractSupplyDataPolicy
    {

        /// <summary>
        /// 供应类型名称
        /// </summary>
        protected override string LogKeyString
        {
            get
            {
                return ResManager.LoadKDString("计划订单联副产品", "015095000003081", SubSystemType.MFG, new object[0]);
            }
        }

        /// <summary>
        /// 运算日志类型
        /// </summary>
        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.KdCalcSupplyPLCOBY; }
        }

        /// <summary>
        /// 指定供应组织字段
        /// </summary>
        protected override Field SupplyOrgField
        {
            get { return TargetFormMetadata.BusinessInfo.GetField("FSupplyOrgId"); }
        }

        /// <summary>
        /// 是否使用计划方案过滤业务数据
        /// </summary>
        protected override bool UseSchemeFilter
        {
            get { return true; }
        }

        /// <summary>
        /// 计划确认过滤条件
        /// 可由具体供应类型重写,如果包含FReleaseStatus字段,则跳过缓存检查,始终进行检查
        /// </summary>
        protected override string PlanConfirmFilterString
        {
            get
            {
                var relseaStatusField = TargetFormMetadata.BusinessInfo.GetField("FReleaseStatus");
                var relseaStatusFieldTable = base.GetQueryTableInfo(TargetFormMetadata.BusinessInfo.GetQueryInfo(), relseaStatusField);
                // When FReleaseStatus maps to a query table, the clause adds rows through a quoted
                // string comparison against the KdPlan number; without it, the base condition
                // applies.
                if (relseaStatusFieldTable != null)
                {
                    return string.Format(" or {0}.{1}>'{2}' ", relseaStatusFieldTable.TableNameAs
                        , relseaStatusField.FieldName, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_PL_ReleaseStatus.KdPlan);
                }
                return base.PlanConfirmFilterString;
            }
        }

        /// <summary>
        /// 数据预处理
        /// </summary>
        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            // Base preprocessing runs first; the key set after it is the one the row keeps.
            base.PreprocessDataObject(dataEntity, ref bCancel);
            //联副产品获取的是BOM的联副产品明细数据,与单据的FEntity不同
            SupplyData item = (SupplyData)dataEntity;
            // Ties the supply row to the co-product entity FEntityCoby instead of the bill's
            // FEntity.
            item.RelationEntityKey = "FEntityCoby";
        }

        /// <summary>
        /// 业务数据完工日期字段
        /// </summary>
        protected override Field BizFinishDateField
        {
            // Yields null when no target form metadata is loaded.
            get { return this.TargetFormMetadata == null ? null : this.TargetFormMetadata.BusinessInfo.GetField("FFirmFinishDateCoby"); }
        }
    }
}
