/*
 * Feeds MRP with demand taken from production material-list rows of ATO materials. FilterString
 * keeps rows with material type 1 or 3 that are flagged for MRP and have a positive net picked
 * quantity. PrepareMoFilter appends joins to the production order entry, its uncancelled header
 * and the scheme's selected demand options. PreprocessDataObject then sets every quantity on a row
 * to its executed quantity and marks the row as demand type 9. BeforeExecuteDataPolicy gates the
 * whole policy on the run mode, the ATO and multi-org write-off flags and the ATO scheme's
 * shipped-quantity option. The inherited production-order sub-strategy is replaced by an empty
 * one.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.Core.MFG;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    /// PRD_PPBOM可配产品的ATO物料挤占计划策略
    /// </summary>
    [MrpProgressItem("P0017", "10")]
    public class PrdPPBOMDataCloseForAtoPolicy : PrdPPBOMDataPolicy
    {
        /// <summary>
        /// Returns true as soon as the base check is true or the run mode is KeepAll. Next it
        /// returns true when the context has no ATO material or multi-org write-off is off. Finally
        /// it returns true when the ATO scheme on the first other-option row has ATOWithShippedQty
        /// false on its first WriteOffParam row. Every other case returns false, including the case
        /// where no ATO scheme is set.
        /// </summary>
        protected override bool BeforeExecuteDataPolicy()
        {
            if (base.BeforeExecuteDataPolicy() || this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.KeepAll)
            {
                return true;
            }

            // 不包含可配不转预测的ATO料和未启用多组织核销，不执行
            if (!this.MrpGlobalDataContext.IsHasAtoMaterial || !this.MrpGlobalDataContext.IsEnableMultiOrgWriteOff)
            {
                return true;
            }

            // 获取ATO的预测方案
            DynamicObject atoSchemeObj = this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault()
                .DataEntity["ATOSchemeId"] as DynamicObject;
            if (atoSchemeObj != null)
            {
                // 预测方案单据体
                DynamicObjectCollection atoSchemeEntities = atoSchemeObj["WriteOffParam"] as DynamicObjectCollection;
                // False is passed as the default value, so a parameter row that does not carry the
                // flag takes the early true return below.
                bool useAtoWithShippedQty = DataEntityExtend.GetDynamicValue<bool>(atoSchemeEntities.FirstOrDefault(), "ATOWithShippedQty", false);
                // 若预测方案不转未发货的客户订单
                if (!useAtoWithShippedQty)
                {
                    return true;
                }
            }

            return false;
        }

        #region 生产订单处理
        /// <summary>
        /// The empty body overrides the inherited production-order sub-strategy, so that processing
        /// is not applied to these rows.
        /// </summary>
        public override void ProcessPPbomSubStrategy(IEnumerable<DynamicObject> processObjects)
        {
        }
        #endregion
        #region QueryObject
        /// <summary>
        /// FBasePickedQty minus FBaseGoodReturnQty and FBaseIncDefectReturnQty, plus
        /// FBaseReturnQty, must be above zero. For example, 10 - 2 - 1 + 3 = 10 keeps the row,
        /// while 5 - 5 - 0 + 0 = 0 drops it.
        /// </summary>
        protected override string FilterString => " (FMaterialType='1' or FMaterialType='3') and FIsMrpRun='1' and  ( FBasePickedQty - FBaseGoodReturnQty - FBaseIncDefectReturnQty + FBaseReturnQty) >0 ";

        /// <summary>
        /// Appends raw join text to queryObj.SQLFrom. The table aliases of FMoEntryId1 and
        /// FBaseNoPickedQty are resolved from queryInfo, so the joins use whatever aliases the
        /// query builder assigned. The text refers to the material control table and the alias ho
        /// without joining them, so it only works on a query whose FROM clause already contains
        /// both.
        /// </summary>
        public override void PrepareMoFilter(QueryObject queryObj, QueryInfo queryInfo)
        {
            StringBuilder strFilter = new StringBuilder();
            Field fentryidField = TargetFormMetadata.BusinessInfo.GetField("FMoEntryId1");
            Field fbasenopickedqtyField = TargetFormMetadata.BusinessInfo.GetField("FBaseNoPickedQty");
            var fentryIdqueryTableInfo = GetQueryTableInfo(queryInfo, fentryidField);
            var fBaseNoPickedQtyqueryTableInfo = GetQueryTableInfo(queryInfo, fbasenopickedqtyField);
            // 关联生产订单分录，按业务状态和未领料数量过滤
            strFilter.AppendFormat(" inner join t_prd_moentry_a moe_a on moe_a.fentryid={0}.{1} ", fentryIdqueryTableInfo.TableNameAs, fentryidField.FieldName);
            // The status is compared as text against '6'. An entry at or above it always passes,
            // and one below it passes only when its no-picked quantity is zero.
            strFilter.AppendFormat("  and (moe_a.fstatus >='{0}' or (moe_a.fstatus < '{0}' and {1}.FBASENOPICKEDQTY =0) )\r\n"
                , 6, fBaseNoPickedQtyqueryTableInfo.TableNameAs);
            // This condition extends the production-entry join and keeps only rows whose material
            // control data has FISATO = '1'.
            strFilter.AppendFormat(" and {0}.FISATO = '1' ", this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C);
            // 作废状态的，不进行初始化
            strFilter.AppendFormat(" inner join t_prd_mo mo on moe_a.fid=mo.fid and mo.fcancelstatus='{0}' ", 'A');
            if (this.MrpGlobalDataContext.IsOnlyNoCalDemandBill)
            {
                // 未生成计划订单的
                strFilter.AppendLine(" inner join t_prd_moentry_c moe_c on moe_c.fentryId=moe_a.fentryid and moe_c.FISMRPCAL='0' ");
            }

            // Only bills whose form and bill type match a selected demand-option row survive. That
            // row must also share its fid with ho and equal the current scheme id.
            strFilter.AppendFormat(" inner join t_pln_mrpdemandoption mdo on mdo.fisselect='1' ");
            strFilter.AppendFormat(" and mdo.fformid=mo.fformid ");
            strFilter.AppendFormat(" and mdo.fbilltypeid=mo.fbilltype ");
            strFilter.AppendFormat(" and mdo.fid=ho.fid and mdo.fid={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);
            queryObj.SQLFrom += strFilter.ToString();
        }
        #endregion
        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            // The cast throws if the entity is not a DemandData. The four base quantities are
            // copied from BaseExecQty before the base call, so base processing sees them aligned;
            // for example, BaseExecQty 40 puts 40 in each. DemandQty and DemandType are set after
            // the base call, so they replace whatever it assigned.
            var entity = (DemandData)dataEntity;
            // 当成标准子预测需求一样进行处理
            entity.BaseGrossQty =
                entity.BaseQty =
                    entity.BaseDemandQty =
                        entity.BaseOrderQty = entity.BaseExecQty;

            base.PreprocessDataObject(dataEntity, ref bCancel);
            entity.DemandQty = entity.ExecQty;
            entity.DemandType = "9";
        }
    }
}
