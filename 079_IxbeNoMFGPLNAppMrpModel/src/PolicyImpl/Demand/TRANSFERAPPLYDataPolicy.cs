/*
 * Supplies MRP demand from transfer application entries. The stock organization and date fields
 * are used, and the scheme filter is switched on. The material join matches the entry's material
 * to the MRP material data table by master id. After the base preprocessing,
 * BeforeProcessDataEntities reads, for every related entry, the header transfer and business
 * types, the out and in stocks and organizations, and the material of the same master owned by the
 * out organization. It then walks RelativeDataEntities backwards and removes demands that fail the
 * cross-organization plan-area check or the stock check. Kept rows get their material id
 * rewritten.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    [MrpProgressItem("P0071", "10")]
    public class TRANSFERAPPLYDataPolicy : AbstractDemandDataPolicy
    {
        #region 虚属性
        /// <summary>
        /// 需求信息计算日志的标识
        /// </summary>
        protected override string LogKeyString
        {
            get
            {
                return ResManager.LoadKDString("调拨申请单", "0151515153518000019742", SubSystemType.MFG);
            }
        }

        protected override Enu_MrpLogDetailClass DetialClass
        {
            get
            {
                return Enu_MrpLogDetailClass.KdCalcDemTFA;
            }
        }
        /// <summary>
        /// 需求订单表体的需求组织字段。
        /// </summary>
        protected override Field DemandOrgField
        {
            get
            {
                return this.TargetFormMetadata.BusinessInfo.GetField("FStockOrgId");
            }
        }
        /// <summary>
        /// 需求订单表体的需求日期字段。
        /// </summary>
        protected override Field BizFinishDateField
        {
            get
            {
                if (this.TargetFormMetadata != null)
                {
                    return this.TargetFormMetadata.BusinessInfo.GetField("FDate");
                }
                return null;
            }
        }
        /// <summary>
        /// 使用方案过滤
        /// </summary>
        protected override bool UseSchemeFilter
        {
            get
            {
                // Always true, so the scheme's filtering applies to this demand source.
                return true;
            }
        }
        #endregion

        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            base.OnPrepareQueryObject(queryObj, queryInfo);
        }

        protected override string GetJoinMaterialSql(string materialTableNameAs)
        {
            // {1} is the entry material table alias. Joining through FMASTERID matches a material
            // data row for any use-organization copy of the same master material.
            string joinMaterialSql = string.Format(
                    " \r\nINNER JOIN T_BD_MATERIAL TM1 ON TM1.FMATERIALID={1}.FMATERIALID \r\nINNER JOIN {0} ON {0}.FMASTERID=TM1.FMASTERID \r\n",
                    this.MrpGlobalDataContext.T_MRP_MATERIALDATA, materialTableNameAs);
            return joinMaterialSql;
        }
        protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            // 更新物料内码
            base.BeforeProcessDataEntities(processObjects);

            // 过滤不符合重算条件的数据
            long[] array = processObjects.Select((DynamicObject s) => s.GetDynamicValue<long>("RelationEntryId", 0L)).Distinct().ToArray();

            // With no related entry ids there is nothing to query, and the entities stay
            // unchanged.
            if (ListUtils.IsEmpty<long>(array))
            {
                return;
            }

            // Builds the table source for the @EntryIds parameter, sized by the id count. The
            // query joins it on its FID column.
            string inSql = StringUtils.GetSqlWithCardinality(array.Distinct<long>().Count<long>(), "@EntryIds", 1, true);

            // 计算议题：调出库及调入库未勾选物料需求计划的调拨申请单需求
            string sql = $@" 
SELECT T0.FBUSINESSTYPE, T0.FTRANSTYPE, T1.FENTRYID, T1.FSTOCKORGID, T1.FSTOCKID, T1.FSTOCKORGINID, T1.FSTOCKINID, TM1.FMATERIALID, 
ISNULL(TBSO.FALLOWMRPPLAN, '0') AS FALLOWMRPPLANO, ISNULL(TBSI.FALLOWMRPPLAN, '0') AS FALLOWMRPPLANI 
FROM T_STK_STKTRANSFERAPPENTRY T1 
INNER JOIN {inSql} TT ON TT.FID=T1.FENTRYID 
INNER JOIN T_STK_STKTRANSFERAPP T0 ON T0.FID=T1.FID 
INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=T1.FMATERIALID 
INNER JOIN T_BD_MATERIAL TM1 ON TM1.FMASTERID=TM.FMASTERID AND TM1.FUSEORGID=T1.FSTOCKORGID 
LEFT JOIN T_BD_STOCK TBSO ON TBSO.FSTOCKID=T1.FSTOCKID 
LEFT JOIN T_BD_STOCK TBSI ON TBSI.FSTOCKID=T1.FSTOCKINID 
";

            List<SqlParam> parameters = new List<SqlParam>
            {
                new SqlParam("@EntryIds", KDDbType.udt_inttable, array)
            };
            // The distinct entry ids are passed as an integer table parameter. TM1 restricts the
            // material to the copy whose use organization is the entry's out-stock organization.
            DynamicObjectCollection dyObjs = AppServiceContext.DBService.ExecuteDynamicObject(this.Context, sql, null, null, CommandType.Text, parameters.ToArray<SqlParam>());

            if (ListUtils.IsEmpty<DynamicObject>(dyObjs))
            {
                return;
            }

            // Despite its name, the set holds the stock ids the schema marks as used. It drives
            // the out-stock and in-stock check below.
            var availableOrgIds = new HashSet<long>(this.MrpGlobalDataContext.SchemaDataView.StockOptionList.Where((PlanSchemaDataView.StockOption w) => w.IsUsedStock).Select((PlanSchemaDataView.StockOption s) => s.StockId_Id));

            // Grouping by entry id and keeping the first row stops duplicate rows for one entry
            // from making ToDictionary throw.
            Dictionary<long, DynamicObject> objDic = (from g in dyObjs
                                                      group g by g.GetDynamicValue<long>("FEntryId", 0L) into d
                                                      select d).ToDictionary((m) => m.Key, (v) => v.First<DynamicObject>());

            // 从集合中移除调出库及调入库未勾选物料需求计划的调拨申请单需求
            for (int i = this.RelativeDataEntities.Count - 1; i >= 0; i--)
            {
                // Iterating from the end lets RemoveAt delete the current item without shifting
                // indexes still to be visited.
                DynamicObject relDataEntity = this.RelativeDataEntities[i];
                long FRelationEntryId = relDataEntity.GetDynamicValue<long>("RelationEntryId", 0L);

                DynamicObject current;
                // Entities whose entry came back with no row are kept unchanged, including their
                // material id.
                if (!objDic.TryGetValue(FRelationEntryId, out current)) continue;

                // 跨组织调拨：按计划区域中需求组织对应的供应组织判断是否重算
                string t = current.GetDynamicValue<string>("FTRANSTYPE", null);
                string b = current.GetDynamicValue<string>("FBUSINESSTYPE", null);

                // Only cross-organization transfers that are not VMI go through the plan-area
                // check.
                if (StringUtils.EqualsIgnoreCase(t, "OverOrgTransfer") && !StringUtils.EqualsIgnoreCase(b, "VMI"))
                {
                    long stockOrgId = current.GetDynamicValue<long>("FSTOCKORGID", 0L);
                    long stockOrgInId = current.GetDynamicValue<long>("FSTOCKORGINID", 0L);
                    var planAreaOptions = this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Where((PlanSchemaDataView.PlanAreaOption w) => w.DemandOrgId_Id == stockOrgId).ToList<PlanSchemaDataView.PlanAreaOption>();

                    // A demand is kept only when plan-area options exist for the out organization
                    // and none of them lists the in organization as supplier. For example, with
                    // out org 100 and in org 200, an option with supply org 200 removes the row.
                    // Options naming only org 300 keep it, and no options at all also removes it.
                    if (!(!ListUtils.IsEmpty<PlanSchemaDataView.PlanAreaOption>(planAreaOptions)
                        && planAreaOptions.All((PlanSchemaDataView.PlanAreaOption w) => w.SupplyOrgId_Id != stockOrgInId)))
                    {
                        this.RelativeDataEntities.RemoveAt(i);
                        continue;
                    }
                }

                long FStockId = current.GetDynamicValue<long>("FSTOCKID", 0L);
                long FStockInId = current.GetDynamicValue<long>("FSTOCKINID", 0L);
                int allowMrpPlanO = current.GetDynamicValue<int>("FALLOWMRPPLANO", 0);
                int allowMrpPlanI = current.GetDynamicValue<int>("FALLOWMRPPLANI", 0);

                // A row is kept when both stocks are empty, or only the in-stock is set and
                // unused. It is also kept when only the out-stock is set and used, or both are set
                // with the out-stock used and the in-stock unused. For example, out stock 5 used
                // and in stock 7 unused keeps the row; marking 7 used removes it.
                bool isAdd = (FStockId == 0L && FStockInId == 0L)
                    || (FStockId == 0L && FStockInId > 0L && !availableOrgIds.Contains(FStockInId))
                    || (FStockId > 0L && FStockInId == 0L && availableOrgIds.Contains(FStockId))
                    || (FStockId > 0L && FStockInId > 0L && availableOrgIds.Contains(FStockId) && !availableOrgIds.Contains(FStockInId));

                if (!isAdd)
                {
                    this.RelativeDataEntities.RemoveAt(i);
                    continue;
                }

                // 重算需求的required订单数据均取的是表体的物料
                long FMATERIALID = current.GetDynamicValue<long>("FMATERIALID", 0L);
                // Kept demands take the out-organization material of the same master in place of
                // their current material id.
                relDataEntity.SetDynamicObjectItemValue("MaterialId_Id", FMATERIALID);
            }
        }
    }
}
