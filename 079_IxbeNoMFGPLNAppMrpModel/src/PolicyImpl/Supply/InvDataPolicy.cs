/*
 * Supplies on-hand inventory rows to the MRP run as supply data. It narrows the base query to
 * materials flagged FCsdStock whose use organization equals the stock organization, and joins the
 * scheme's used-stock options and MRP-available stock statuses. Query preparation fills the stock
 * priority dictionary that per-row preprocessing later reads, so OnPrepareQueryObject must run
 * before PreprocessDataObject for priorities to be applied. Before rows are processed, lot-tracked
 * rows can have PlanFinishDate replaced by the lot master's expiry date. Each row is then mapped
 * to its material record, cancelled if none is found, given its stock priority, and has its supply
 * date updated by consume type.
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
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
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
using System.Collections;
using System.Transactions;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 供应策略
    /// </summary>
    [MrpProgressItemAttribute("P0043", "10")]
    public class InvDataPolicy : AbstractSupplyDataPolicy
    {

        /// <summary>
        /// 供应类型名称
        /// </summary>
        protected override string LogKeyString
        {
            get { return ResManager.LoadKDString("即时库存", "015095000003077", SubSystemType.MFG, new object[0]); }
        }

        /// <summary>
        /// 运算日志类型
        /// </summary>
        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.KdCalcSupplyInv; }
        }

        /// <summary>
        /// 指定供应组织字段
        /// </summary>
        protected override Field SupplyOrgField
        {
            // Inventory rows take their supply organization from FStockOrgId, the same column the
            // material filter compares with FUSEORGID.
            get { return TargetFormMetadata.BusinessInfo.GetField("FStockOrgId"); }
        }

        /// <summary>
        /// 是否使用物料主ID
        /// </summary>
        protected override bool UseMaterialMasterId
        {
            get { return true; }
        }

        /// <summary>
        /// 库存优先级
        /// </summary>
        private Dictionary<long, long> DicStockPriorty { get; set; }

        /// <summary>
        /// 数据策略执行前，判断是否执行数据策略中的代码
        /// </summary>
        /// <returns></returns>
        protected override bool BeforeExecuteDataPolicy()
        {
            // Returns true only when the first other-option row has ForceOverlay set and the first
            // calc-option row has CsdStockQty cleared; First() throws if either list is empty.
            return this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().ForceOverlay &&
                   !this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdStockQty;
        }

        /// <summary>
        /// 准备物料表过滤条件
        /// </summary>
        /// <returns></returns>
        protected override string OnPrepareMaterialControlFilter(QueryInfo queryInfo, string materialTableNameAs)
        {
            // Keeps only material rows whose FCsdStock flag is '1'; the leading " and " means the
            // text is appended after an existing condition.
            return string.Format(" and {0}.{1}='1' ", materialTableNameAs, "FCsdStock");
        }

        /// <summary>
        /// 准备物料表过滤条件
        /// 其它业务需要在物料条件中加入其它过滤
        /// </summary>
        /// <returns></returns>
        protected override string OnPrepareMaterialFilter(QueryInfo queryInfo, string materialTableNameAs)
        {
            var materialTable = queryInfo.GetEntityTable(MaterialField.EntityKey);
            // Ties the material alias to the query's material entity table, e.g. alias m and table
            // t0 give " and m.FUSEORGID=t0.FSTOCKORGID ", so the material's use organization must
            // equal the row's stock organization.
            return string.Format(" and {0}.FUSEORGID={1}.FSTOCKORGID ", materialTableNameAs, materialTable.TableNameAs);
        }

        /// <summary>
        /// 准备查询对象
        /// </summary>
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            base.OnPrepareQueryObject(queryObj, queryInfo);
            // The priority dictionary is filled here and read later in PreprocessDataObject; if it
            // stays empty, no StockPriority is written on any row.
            DicStockPriorty = CretateStockPriorityDic();
            StringBuilder extendJoinSb = new StringBuilder();
            //库存选项范围
            var inv = queryInfo.GetEntityTable("FBillHead");
            // This inner join drops inventory rows whose stock is not listed with FIsUsedStock='1'
            // in the current plan scheme's stock options; it refers to alias ho, which must
            // already be present in the base FROM text.
            extendJoinSb.AppendFormat(" inner join {0} on {0}.FIsUsedStock='1' ", "T_PLN_MRPSTOCKOPTION");
            extendJoinSb.AppendFormat(" and {0}.FStockId={1}.FStockId and {0}.FId=ho.FId ",
                "T_PLN_MRPSTOCKOPTION", inv.TableNameAs);
            extendJoinSb.AppendFormat(" and {0}.FID={1} ", "T_PLN_MRPSTOCKOPTION", this.MrpGlobalDataContext.SchemaDataView.Id);

            //库存状态添加可用状态过滤
            var stockStatusField = TargetFormMetadata.BusinessInfo.GetField("FStockStatusId");
            var stockStatusEntityTable = base.GetQueryTableInfo(queryInfo, stockStatusField);
            // Only stock statuses with favailablemrp='1' pass this join, so stock in other
            // statuses never becomes supply.
            extendJoinSb.AppendFormat(" inner join t_bd_stockstatus stksta on stksta.fstockstatusid={0}.fstockstatusid and stksta.favailablemrp='1' ", stockStatusEntityTable.TableNameAs);
            // The extra joins are appended after the base FROM clause on a new line.
            queryObj.SQLFrom += "\r\n" + extendJoinSb.ToString();
        }

        /// <summary>
        /// 供应预处理
        /// </summary>
        /// <param name="processObjects"></param>
        protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            base.BeforeProcessDataEntities(processObjects);
            // Runs after the base step, so the lot expiry date is written on rows the base has
            // already prepared.
            this.UpdateExpiryDateByLotInto(processObjects);
        }


        /// <summary>
        /// 即时库存更新效验结束日为批次主档的建议失效日期
        /// </summary>
        /// <param name="processObjects"></param>
        protected virtual void UpdateExpiryDateByLotInto(IEnumerable<DynamicObject> processObjects)
        {
            // Nothing is changed for empty input or when the context's IsKFPeriod flag is off.
            if (ListUtils.IsEmpty(processObjects))
            {
                return;
            }

            if (!this.MrpGlobalDataContext.IsKFPeriod)
            {
                return;
            }

            // Only rows with a positive Lot_Id take part; rows without a lot keep their existing
            // PlanFinishDate.
            var newdata = processObjects
                               .Where(p => p.GetDynamicValue("Lot_Id", 0L) > 0)
                               .ToList();

            if (ListUtils.IsEmpty(newdata))
            {
                return;
            }

            var lotIds = newdata.Select(p => p.GetDynamicValue("Lot_Id", 0L)).ToList();

            // Builds the table-valued parameter expression for the distinct lot ids, which the
            // query joins as alias C.
            string fids = StringUtils.GetSqlWithCardinality(lotIds.Distinct().Count(), "@FID");

            StringBuilder sql = new StringBuilder();
            // Returns expiry dates only for lots of materials whose stock setting FISEXPPARTOFLOT
            // is '1'; lots of other materials return no row and their supply rows are left
            // untouched.
            sql.AppendFormat(@" select  A.FLOTID,A.FEXPIRYDATE from T_BD_LOTMASTER A INNER JOIN T_BD_MATERIALSTOCK B ON A.FMATERIALID=B.FMATERIALID AND B.FISEXPPARTOFLOT='1'   INNER JOIN {0} C ON A.FLOTID=C.FID ", fids);

            Dictionary<long, DateTime> dataList = new Dictionary<long, DateTime>();
            using (IDataReader dr = AppServiceContext.DBService.ExecuteReader(Context, sql.ToString(), new List<SqlParam>
            {
                new SqlParam("@FID",KDDbType.udt_inttable, lotIds.Distinct().ToArray()),
            }))
            {
                while (dr.Read())
                {
                    var dd = dr[1];
                    // Null expiry dates are skipped; if a lot id is read twice, the last date read
                    // wins.
                    if (dd != DBNull.Value)
                    {
                        var d = Convert.ToDateTime(dr[1]);
                        var id = Convert.ToInt64(dr[0]);
                        dataList[id] = d;
                    }
                }
            }

            // When no lot has a usable expiry date, the rows are left as they are.
            if (ListUtils.IsEmpty(dataList))
            {
                return;
            }
            DateTime d1;
            foreach (var dy in newdata)
            {
                var lotid = dy.GetDynamicValue("Lot_Id", 0L);
                if (dataList.TryGetValue(lotid, out d1))
                {
                    // Every row sharing a lot gets the same date, e.g. two rows on one lot both
                    // receive that lot's single expiry date.
                    dy["PlanFinishDate"] = d1;
                }
            }
        }

        /// <summary>
        /// 数据预处理
        /// </summary>
        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            // The cast requires every entity passed in to be a SupplyData.
            SupplyData item = (SupplyData)dataEntity;

            MaterialData materialData = null;

            // With shared materials, the material item is looked up by material id alone;
            // otherwise the key is "materialId_supplyOrgId", e.g. material 100 in org 1 gives
            // "100_1", which maps to the material data key.
            if (this.MrpGlobalDataContext.bMtrlShare)
            {
                materialData = ((MaterialData)this.MrpGlobalDataContext.DSMaterialItems[item.MaterialId_Id]);
            }
            else
            {
                long key = 0L;
                if (this.MrpGlobalDataContext.MaterialDataPkIdsEx.TryGetValue(string.Format("{0}_{1}", item.MaterialId_Id, item.SupplyOrgId_Id), out key))
                {
                    materialData = ((MaterialData)this.MrpGlobalDataContext.DSMaterialItems[key]);
                }
            }

            if (materialData == null)
            {
                // Rows whose material cannot be resolved are cancelled before any further
                // preprocessing, including the base step.
                bCancel = true;
                return;
            }

            //取出仓库优先顺序
            if (!ListUtils.IsEmpty(DicStockPriorty))
            {
                long stockId = item.StockId_Id;
                long priorty = 0;
                // Stocks without a positive priority in the scheme keep whatever StockPriority the
                // row already has.
                if (DicStockPriorty.TryGetValue(stockId, out priorty))
                {
                    dataEntity["StockPriority"] = priorty;
                }
            }
            // The resolved record's MaterialId replaces the row's material id before base
            // preprocessing, so the base sees the resolved id.
            item.MaterialId_Id = materialData.MaterialId;
            base.PreprocessDataObject(dataEntity, ref bCancel);
            //供应时间
            MrpDSDataUtil.UpdateInvSupplyDateByConsumeType(MrpGlobalDataContext, dataEntity);
        }


        /// <summary>
        /// 构造库存优先级字典
        /// </summary>
        /// <returns>Dictionary&lt;System.Int64, System.Int64&gt;.</returns>
        private Dictionary<long, long> CretateStockPriorityDic()
        {
            Dictionary<long, long> ret = new Dictionary<long, long>();

            DynamicObject schemeData = this.MrpGlobalDataContext.SchemaData;
            DynamicObjectCollection stockOption = schemeData["StockOption"] as DynamicObjectCollection;
            foreach (DynamicObject item in stockOption)
            {
                long priority = item.GetDynamicValue("StockPriority", 0L);
                // Zero or negative priorities are ignored, and a stock listed twice keeps the
                // later priority, e.g. stock 7 with priority 2 maps 7 to 2.
                if (priority > 0)
                {
                    long stockId = item.GetDynamicValue("StockId_Id", 0L);
                    ret[stockId] = priority;
                }
            }

            return ret;
        }
    }
}
