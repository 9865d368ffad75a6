/*
 * Collects outbound stock application entries as MRP demand. The base query is limited to stocks
 * marked used in the planning schema, and bill materials reach the run's material data through
 * their master id. Before processing, a lookup query fetches, per related entry, the header's
 * organization, the entry's stock organization and the same-master material in that stock
 * organization. A row is removed when those organizations differ and the stock organization is not
 * among the schema's demand organizations. Every row kept that was found by the lookup gets the
 * stock organization's material id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using System.Data;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.Core.MFG.Common;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    /// 出库申请单
    /// </summary>
    [MrpProgressItem("P0072", "10")]
    public class OutStockApplyDataPolicy : AbstractDemandDataPolicy
    {
        /// <summary>
        /// 日志头里面需要显示的表名
        /// </summary>
        protected override string LogKeyString { get { return ResManager.LoadKDString("出库申请单", "0151515153518000019740", SubSystemType.PLN); } }

        /// <summary>
        /// 日志详细记录的类型
        /// </summary>
        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.KdCalcDemOSA; }
        }

        /// <summary>
        /// 需求方组织字段
        /// </summary>
        protected override Field DemandOrgField
        {
            get
            {
                // Demand is attributed to the stock organization on the entry row.
                return this.TargetFormMetadata.BusinessInfo.GetField("FStockOrgIdEntry");
            }
        }

        /// <summary>
        /// 业务日期字段
        /// </summary>
        protected override Field BizFinishDateField
        {
            get
            {
                // Null when no target metadata is loaded; otherwise FDate is used as the business
                // date.
                return this.TargetFormMetadata == null ? null : this.TargetFormMetadata.BusinessInfo.GetField("FDate");
            }
        }
        /// <summary>
        /// 是否参与切片
        /// </summary>
        protected override bool UseSchemeFilter
        {
            get
            {
                return true;
            }
        }
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            base.OnPrepareQueryObject(queryObj, queryInfo);
            // 取出消耗性仓库.并且加0
            var stockIdlist = MrpGlobalDataContext.SchemaDataView.StockOptionList.Where(i => i.IsUsedStock).Select(o => o.StockId_Id).ToList();
            // Id 0 is added so rows without a stock still pass, and so the IN list is never empty
            // even when no stock is used. For example, used stocks 101 and 103 give IN
            // (101,103,0).
            stockIdlist.Add(0);
            var stockIdField = this.TargetFormMetadata.BusinessInfo.GetField("FStockId");
            var stockTable = GetQueryTableInfo(queryInfo, stockIdField);
            queryObj.SQLWhere += string.Format(" AND {0}.{1} IN ({2}) ", stockTable.TableNameAs, stockIdField.FieldName,
                string.Join(",", stockIdlist)); 
        }

        protected override string GetJoinMaterialSql(string materialTableNameAs)
        {
            // The bill's material is joined to T_BD_MATERIAL, and then to the run's material data
            // table on FMASTERID. Rows therefore match through the shared master rather than the
            // exact material id.
            var result =  $@"
INNER JOIN T_BD_MATERIAL TM1 ON TM1.FMATERIALID={materialTableNameAs}.FMATERIALID 
INNER JOIN {MrpGlobalDataContext.T_MRP_MATERIALDATA} ON {MrpGlobalDataContext.T_MRP_MATERIALDATA}.FMASTERID=TM1.FMASTERID 
";
                return result;
        }
        protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            base.BeforeProcessDataEntities(processObjects);
            // Related entry ids default to 0 when absent and are de-duplicated; if there are none,
            // no lookup is made.
            var relationEntryIds = processObjects.Select(s => s.GetDynamicValue<long>("RelationEntryId", 0)).Distinct().ToArray();
            if (relationEntryIds.IsEmpty())
                return;
            //获取对应核心表的出库申请单的计算组织
            string selectSql = $@"
SELECT T0.FSTOCKORGID AS FAPPORGID, T1.FENTRYID, T1.FSTOCKORGID,TM1.FMATERIALID
FROM T_STK_OUTSTOCKAPPLYENTRY T1 
INNER JOIN {StringUtils.GetSqlWithCardinality(relationEntryIds.Distinct().Count(), "@EntryIds", 1, true)} TT ON TT.FID=T1.FENTRYID 
INNER JOIN T_STK_OUTSTOCKAPPLY T0 ON T0.FID=T1.FID 
INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=T1.FMATERIALID 
INNER JOIN T_BD_MATERIAL TM1 ON TM1.FMASTERID=TM.FMASTERID AND TM1.FUSEORGID=T1.FSTOCKORGID 
";
            // The ids go in as an integer table parameter joined as TT. TM1 is the material that
            // shares TM's master and is used by the entry's stock organization.
            var paraList = new List<SqlParam>();
            paraList.Add(new SqlParam("@EntryIds", KDDbType.udt_inttable, relationEntryIds));
            var sourceData = AppServiceContext.DBService.ExecuteDynamicObject(Context, selectSql, null, null, CommandType.Text, paraList.ToArray());
            if (sourceData.IsEmpty())
                return;
            // Indexes the lookup by entry id, keeping the first row when an entry returns several.
            var dataDict = sourceData.GroupBy(g => g.GetDynamicValue<long>("FEntryId", 0)).ToDictionary(d => d.Key, v => v.First());
            //如果出库申请单的申请组织与库存组织不一致，且库存组织不是计划方案的需求组织，则剔除该出库申请单
            for (var i = RelativeDataEntities.Count - 1; i >= 0; i--)
            {
                // Loops backwards over RelativeDataEntities so that RemoveAt does not shift rows
                // not yet visited. Rows whose entry is missing from the lookup are left unchanged.
                var dataEntity = this.RelativeDataEntities[i];
                var relationEntryId = dataEntity.GetDynamicValue<long>("RelationEntryId", 0);
                DynamicObject outStockApplyInfo;
                if (dataDict.TryGetValue(relationEntryId, out outStockApplyInfo))
                {
                    var appOrgId = outStockApplyInfo.GetDynamicValue<long>("FAPPORGID", 0);
                    var stockOrgId = outStockApplyInfo.GetDynamicValue<long>("FSTOCKORGID", 0);
                    if (appOrgId != stockOrgId)
                    {
                        // Example: header org 1, entry stock org 2, and plan-area demand orgs 1
                        // and 3 give no match, so the row is removed. When both orgs are equal,
                        // this check is skipped.
                        var plans = MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Where(w => w.DemandOrgId_Id == stockOrgId);
                        if (plans.ToList().IsEmpty())
                        {
                            RelativeDataEntities.RemoveAt(i);
                            continue;
                        }
                    }
                    var materialId = outStockApplyInfo.GetDynamicValue<long>("FMATERIALID", 0);
                    // Replaces the material id with the stock organization's material of the same
                    // master, as returned by the lookup.
                    dataEntity.SetDynamicObjectItemValue("MaterialId_Id", materialId);//实际查出来的物料是主物料表，合并物料的话，这里要改为对应组织的物料
                }
            }
        }
    }
}
