/*
 * Turns materials' opening negative stock into MRP demand rows. Extra joins narrow the base query
 * to stock statuses open to MRP and to the stocks marked used in the current schema and compute
 * run, and a material filter keeps materials flagged FCsdStock. Each fetched row is matched to the
 * run's material data. It is dropped if no match exists or its ErpClsId is "13"; otherwise its
 * quantities are made positive and its priority is pinned at 100.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using Kingdee.BOS.Resource;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.Util;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy;
using ObjectUtils = Kingdee.BOS.Util.ObjectUtils;
using Kingdee.BOS.Core.Metadata.FormElement;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.Core.MFG.Common;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    /// 物料期初负库存信息
    /// </summary>
    public class MinusStockDataPolicy : AbstractDemandDataPolicy
    {
        /// <summary>
        ///  数据处理前的操作
        /// </summary>
        /// <returns></returns>
        protected override bool BeforeExecuteDataPolicy()
        {
            // True only when the first other-option row has ForceOverlay set and the first
            // calc-option row has CsdStockQty cleared. First() throws if either list is empty.
            return MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().ForceOverlay && !MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdStockQty;
        }

        /// <summary>
        /// 日志头里面需要显示的表名
        /// </summary>
        protected override string LogKeyString { get { return ResManager.LoadKDString("物料期初负库存信息", "015095000003060", SubSystemType.PLN); } }

        /// <summary>
        /// 日志详细记录的类型
        /// </summary>
        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.KdCalcDemMinusStock; }
        }
        /// <summary>
        /// 是否使用物料主表Id
        /// </summary>
        protected override bool UseMaterialMasterId { get { return true; } }

        /// <summary>
        /// 需求方组织字段
        /// </summary>
        protected override Field DemandOrgField
        {
            get {
                // Negative stock is attributed to its stock organization as the demanding
                // organization.
                return this.TargetFormMetadata.BusinessInfo.GetField("FStockOrgId");
            }
        }

        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            base.OnPrepareQueryObject(queryObj, queryInfo);

            var stockIdField = this.TargetFormMetadata.BusinessInfo.GetField("FStockId");
            var stockTable = GetQueryTableInfo(queryInfo, stockIdField);

            var stockStatusField = this.TargetFormMetadata.BusinessInfo.GetField("FStockStatusId");
            var stockStatusTable = GetQueryTableInfo(queryInfo, stockStatusField);
            
            StringBuilder joinTable = new StringBuilder();
            // Three inner joins, each dropping rows without a match. The stock status must have
            // favailablemrp='1', the stock must be in this schema's stock options with
            // fisusedstock='1', and that option's header must carry the current ComputeId.
            joinTable.AppendFormat(" inner join t_bd_stockstatus stksta on stksta.fstockstatusid={0}.fstockstatusid and stksta.favailablemrp='1' ", stockStatusTable.TableNameAs);
            joinTable.AppendFormat(" inner join t_pln_mrpstockoption stko on {0}.{1}=stko.fstockid and stko.fid={2} and stko.fisusedstock='1' ",
                stockTable.TableNameAs, stockIdField.FieldName,MrpGlobalDataContext.SchemaDataView.Id);
            joinTable.AppendFormat(" inner join t_pln_mrpoption head on head.fid=stko.fid and head.fcomputeid=N'{0}' ",
                MrpGlobalDataContext.ComputeId);
            queryObj.SQLFrom += joinTable.ToString();
        }

        /// <summary>
        /// 子类实现 物料健控过滤条件
        /// </summary>
        /// <param name="queryInfo"></param>
        /// <param name="materialTableNameAs"></param>
        /// <returns></returns>
        protected override string OnPrepareMaterialControlFilter(QueryInfo queryInfo, string materialTableNameAs)
        {
            // Appended to the material filter, so only materials whose FCsdStock is '1' are read.
            return string.Format(" and {0}.{1} ='1' ", materialTableNameAs, "FCsdStock");
        }

        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            var mo = (DemandData)dataEntity;
            MaterialData materialData = null;
            // With shared materials, the material data is keyed by material id alone. Otherwise
            // the key is the material id and demand org joined by an underscore: material 1001 in
            // org 1 gives "1001_1", which MaterialDataPkIdsEx maps to the pk id used in
            // DSMaterialItems.
            if (MrpGlobalDataContext.bMtrlShare)
            {
                materialData = (MaterialData)MrpGlobalDataContext.DSMaterialItems[mo.MaterialId_Id];
            }
            else
            {
                string key = $"{mo.MaterialId_Id}_{mo.DemandOrgId_Id}";
                if (MrpGlobalDataContext.MaterialDataPkIdsEx.TryGetValue(key, out long pkId)
                 && MrpGlobalDataContext.DSMaterialItems.TryGetValue(pkId, out DynamicObject matDataObj))
                    materialData = (MaterialData)matDataObj;
            }
            if (materialData == null)
            {
                bCancel = true;
                return;
            }
            // Both cancel paths return before any field of the row is changed.
            if (materialData.ErpClsId.Equals("13"))
                bCancel = true;
            if (bCancel)
                return;

            // Replaces the material id with the one from the matched material data. All four
            // quantities then take the absolute value of BaseDemandQty, so -5 becomes 5 for
            // demand, gross, order and base quantity.
            mo.MaterialId_Id = materialData.MaterialId;
            // 负数转正数
            mo.BaseDemandQty = mo.BaseGrossQty = mo.BaseOrderQty = mo.BaseQty = Math.Abs(mo.BaseDemandQty);
            // Priority is set after the base preprocessing, so any value the base assigns is
            // replaced by 100. It is set even if the base call sets bCancel.
            base.PreprocessDataObject(dataEntity, ref bCancel);
            // 固定成最高优先级
            mo.Priority = 100L;
        }
    }

}
