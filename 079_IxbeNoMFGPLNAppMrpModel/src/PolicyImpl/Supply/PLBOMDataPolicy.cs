/*
 * Feeds return-part planned order rows into the MRP run as supply, with FSupplyOrgId as the supply
 * organization and FDemandDateChild as the business finish date. Its plan-confirm condition also
 * accepts rows whose FReleaseStatus is above '0', and falls back to the base condition when that
 * field has no query table. After base preprocessing, each row's relation entity key is set to
 * "FEntity".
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

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 返还件供应策略
    /// </summary>
    [MrpProgressItemAttribute("P0046", "10")]
    public class PLBOMDataPolicy : AbstractSupplyDataPolicy
    {

        /// <summary>
        /// 供应类型名称
        /// </summary>
        protected override string LogKeyString
        {
            get
            {
                return ResManager.LoadKDString("返还件计划订单", "015095000003080", SubSystemType.MFG, new object[0]);
            }
        }

        /// <summary>
        /// 运算日志类型
        /// </summary>
        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.KdCalcSupplyPLBOM; }
        }

        /// <summary>
        /// 指定供应组织字段
        /// </summary>
        protected override Field SupplyOrgField
        {
            get { return TargetFormMetadata.BusinessInfo.GetField("FSupplyOrgId"); }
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
                if (relseaStatusFieldTable != null)
                {
                    // A literal '0' is compared here, while the planned order and co-product
                    // policies compare against the KdPlan release value.
                    return string.Format(" or {0}.{1}>'0' ", relseaStatusFieldTable.TableNameAs
                        , relseaStatusField.FieldName);
                }
                return base.PlanConfirmFilterString;
            }
        }

        /// <summary>
        /// 数据预处理
        /// </summary>
        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            // Base preprocessing runs first, so the RelationEntityKey set next replaces whatever
            // the base assigned, even when bCancel was set.
            base.PreprocessDataObject(dataEntity, ref bCancel);
            //返还件获取的是BOM的明细数据,与单据的FEntity不同
            SupplyData item = (SupplyData)dataEntity;
            // Points the relation at the bill's FEntity rather than the BOM detail rows the data
            // was read from.
            item.RelationEntityKey = "FEntity";
        }

        /// <summary>
        /// 业务数据完工日期字段
        /// </summary>
        protected override Field BizFinishDateField
        {
            // Yields null when no target form metadata is loaded.
            get { return this.TargetFormMetadata == null ? null : this.TargetFormMetadata.BusinessInfo.GetField("FDemandDateChild"); }
        }
    }
}
