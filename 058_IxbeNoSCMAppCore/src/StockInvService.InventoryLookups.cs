/*
 * Loads on-hand inventory rows for a set of materials and narrows them to the dimensions of one
 * request line. The helpers at the end collect the distinct MaterialMasterId of every detail arg
 * as an array, a comma-joined string or a list. Those results feed one of four loaders: the
 * STK_Inventory query service, a SQL join on a split id table, a bulk-table query that can deduct
 * reserve-link quantities and pass its SQL through a plug-in, or a SQL query with a literal IN
 * list. The three SQL loaders map rows into STK_Inventory objects, and GetInvDataByOtherCondition
 * filters such a sequence against one GetInvStockDetailArg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.Args;
using IxbeNo.SCM.Common.BusinessEntity.STK;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 即时库存查询算法实现
    /// </summary>
    public partial class StockInvService : IStockInvService
    {
        /// <summary>
        /// Each criterion applies only when the arg sets it, meaning a non-blank string or a
        /// non-zero id, so an arg with nothing set returns data unchanged. The filters chain lazily
        /// through Where, except the two MTO branches, which call ToList.
        /// </summary>
        private IEnumerable<STK_Inventory> GetInvDataByOtherCondition(IEnumerable<STK_Inventory> data, GetInvStockDetailArg item, bool filterBlankMto, string defStr)
        {
            //指定保管者
            if (!item.KeeperTypeId.IsNullOrEmptyOrWhiteSpace() && item.KeeperId != 0)
            {
                // Keeper type and keeper id are matched together and only when both are given, so
                // a keeper type with KeeperId 0 adds no keeper filter.
                data = data.Where(p => p.KeeperTypeId == item.KeeperTypeId && p.KeeperId == item.KeeperId);
            }
            //指定货主
            if (!item.OwnerTypeId.IsNullOrEmptyOrWhiteSpace() && item.OwnerId != 0)
            {
                // The same pairing applies to owners: OwnerTypeId and OwnerId must both be set
                // before rows are narrowed.
                data = data.Where(p => p.OwnerTypeId == item.OwnerTypeId && p.OwnerId == item.OwnerId);
            }
            if (item.BomId != 0)
            {
                data = data.Where(p => p.BOMID == item.BomId);
            }

            if (!item.LotText.IsNullOrEmptyOrWhiteSpace())
            {
                data = data.Where(p => p.LotText == item.LotText);
            }

            // ProductDate gates this whole block. A request with only an ExpiryDate therefore
            // filters nothing by date.
            if (!item.ProductDate.IsNullOrEmpty() && item.ProductDate != DateTime.MinValue)
            {
                // Inside the gate the ProductDate test reduces to ProduceDate equality. ExpiryDate
                // must also match unless it is empty or DateTime.MinValue.
                data = data.Where(p => (item.ProductDate.IsNullOrEmpty() || item.ProductDate == DateTime.MinValue || p.ProduceDate == item.ProductDate)
                    && (item.ExpiryDate.IsNullOrEmpty() || item.ExpiryDate == DateTime.MinValue || p.ExpiryDate == item.ExpiryDate));
            }

            if (item.StockId != 0)
            {
                data = data.Where(p => p.StockId == item.StockId);
            }
            if (item.StockLocId != 0)
            {
                data = data.Where(p => p.StockLocId == item.StockLocId);
            }
            if (item.StockStatusId != 0)
            {
                data = data.Where(p => p.StockStatusId == item.StockStatusId);
            }
            if (item.AuxPropId != 0)
            {
                data = data.Where(p => p.AuxPropId == item.AuxPropId);
            }

            // 库存查询接口, 根据计划跟踪号取数据时, 如果传参为 " ", 则取所有跟踪号的数据
            if (item.MtoNo != null && item.MtoNo.Length > 0 && item.MtoNo != " ")
            {
                // Any non-empty value other than exactly one space is matched literally, including
                // other whitespace such as two spaces. A single space skips this branch.
                data = data.Where(p => p.MTONo == item.MtoNo).ToList();
            }
            else if (filterBlankMto && string.IsNullOrWhiteSpace(item.MtoNo))
            {
                // This branch is reached for null, empty or whitespace MtoNo, including the single
                // space, and only when filterBlankMto is true. Rows must then carry defStr as
                // MTONo. When filterBlankMto is false, rows with every MTO number are kept.
                data = data.Where(p => p.MTONo == defStr).ToList();
            }
            if (!item.ProjectNo.IsNullOrEmptyOrWhiteSpace())
            {
                data = data.Where(p => p.ProjectNo == item.ProjectNo);
            }

            return data;
        }
        /// <summary>
        /// 即时库存查询
        /// <para></para>
        /// step1:MaterialId in
        /// </summary>
        private DynamicObjectCollection GetInventoryByQueryService(Context ctx, string materialIds)
        {
            // The query targets the STK_Inventory form. With a blank materialIds no filter clause
            // is set, so every inventory row of the form is requested.
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
            queryParam.FormId = "STK_Inventory";
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(materialIds))
            {
                // materialIds is placed into the IN list as text, so it must already be a
                // comma-separated list of numeric ids, such as "101,205".
                queryParam.FilterClauseWihtKey = string.Format(" FMaterialId in ({0}) ", materialIds);
            }

            // The result is a DynamicObjectCollection rather than STK_Inventory objects. FLot here
            // is the lot id only; no lot number or lot-master dates are joined, unlike the SQL
            // loaders.
            String keys = "FId,FMaterialId,FStockOrgId,FKeeperTypeId,FKeeperId,FOwnerTypeId,FOwnerId,FStockId,FStockLocId,FAuxPropId,FStockStatusId,FLot,FBomId,FMtoNo,FProjectNo,FProduceDate,FExpiryDate,FBaseQty";
            List<SelectorItemInfo> selectors = SelectorItemInfo.CreateItems(keys);
            queryParam.SelectItems = selectors;
            IQueryService queryService = ServiceHelper.GetService<IQueryService>();
            return queryService.GetDynamicObjectCollection(ctx, queryParam, null);
        }
        /// <summary>
        /// The ids travel as one udt_inttable parameter that fn_StrSplit turns into rows, instead
        /// of being inlined into the SQL text.
        /// </summary>
        private List<STK_Inventory> GetInventoryByInQuery(Context ctx, long[] ids)
        {
            var result = new List<STK_Inventory>();
            // The cardinality hint receives the id count, so 3 ids give "cardinality(b 3)". The
            // inner join to t_bd_materialstock drops inventory rows whose material has no row
            // there. When fisexppartoflot is '1', both dates come from the lot master; otherwise
            // they come from the inventory row. The left join keeps rows without a lot.
            var sql = string.Format(@"SELECT t.FMaterialId,t.FStockOrgId,t.FKeeperTypeId,t.FKeeperId,t.FOwnerTypeId,t.FOwnerId,t.FStockId,t.FStockLocId,
t.FAuxPropId,t.FStockStatusId,t.FLot,tlot.FNumber as FLotText,t.FBomId,t.FMtoNo,t.FProjectNo,
case when tm.fisexppartoflot = '1' then tlot.FProduceDate else t.FProduceDate end as FProduceDate,
case when tm.fisexppartoflot = '1' then tlot.FExpiryDate else t.FExpiryDate end as FExpiryDate,t.FBaseQty
FROM t_stk_inventory t 
INNER JOIN (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FID,',',1)) b) TId ON T.FMaterialId = TId.FID 
INNER JOIN t_bd_materialstock tm on t.FMaterialId=tm.FMaterialId
LEFT JOIN t_bd_lotmaster tlot on t.FLot = tlot.FLotId", ids.Count());
            var paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@FID", KDDbType.udt_inttable, ids));
            var dbService = ServiceHelper.GetService<IDBService>();
            // The using block disposes the reader even if mapping a row throws.
            using (var dr = dbService.ExecuteReader(ctx, sql, paramList))
            {
                while (dr.Read())
                {
                    // Id and SecQty are not read by this loader and keep their defaults.
                    var inv = new STK_Inventory();
                    inv.AuxPropId = DBReaderUtils.GetValue<long>(dr, "FAuxPropId");
                    inv.StockId = DBReaderUtils.GetValue<long>(dr, "FStockId");
                    inv.StockLocId = DBReaderUtils.GetValue<long>(dr, "FStockLocId");
                    inv.StockOrgId = DBReaderUtils.GetValue<long>(dr, "FStockOrgId");
                    inv.MaterialId = DBReaderUtils.GetValue<long>(dr, "FMaterialId");
                    inv.KeeperId = DBReaderUtils.GetValue<long>(dr, "FKeeperId");
                    inv.OwnerId = DBReaderUtils.GetValue<long>(dr, "FOwnerId");
                    inv.StockStatusId = DBReaderUtils.GetValue<long>(dr, "FStockStatusId");
                    inv.Lot = DBReaderUtils.GetValue<long>(dr, "FLot");
                    inv.LotText = DBReaderUtils.GetValue<string>(dr, "FLotText");
                    inv.BOMID = DBReaderUtils.GetValue<long>(dr, "FBomId");
                    inv.MTONo = DBReaderUtils.GetValue<string>(dr, "FMtoNo");
                    inv.ProjectNo = DBReaderUtils.GetValue<string>(dr, "FProjectNo");
                    inv.ProduceDate = DBReaderUtils.GetValue<DateTime>(dr, "FProduceDate");
                    inv.ExpiryDate = DBReaderUtils.GetValue<DateTime>(dr, "FExpiryDate");
                    inv.KeeperTypeId = DBReaderUtils.GetValue<string>(dr, "FKeeperTypeId");
                    inv.OwnerTypeId = DBReaderUtils.GetValue<string>(dr, "FOwnerTypeId");
                    inv.BaseQty = DBReaderUtils.GetValue<decimal>(dr, "FBaseQty");
                    result.Add(inv);
                }
            }
            return result;
        }

        /// <summary>
        /// 批量表方式获取数据，主要考虑在库存数据较大（几十万）并发时走批量表方式节省获取DB的性能开销
        /// <para>是否考虑：柔性预留（预占）；组织间共享产品库存；多库存单位审核超库存；</para>
        /// step1:修改为DB批量表方式 
        /// step2:修改为组织间共享查询范围去掉组织条件
        /// step3:支持DB返回辅单位数量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstMaterialId">物料</param>
        private List<STK_Inventory> GetInventoryByBulkTable(Context ctx, String returnQtyField, bool weakReserveIsEffective, List<Int64> lstMaterialId, AbstractGetInvStockPlugIn plugin = null)
        {
            var result = new List<STK_Inventory>();
            // A null or empty material list returns an empty list before any service call or query
            // runs.
            if (lstMaterialId == null || lstMaterialId.Count < 1)
            {
                return result;
            }

            //是否启用计划柔性预留
            CommonService service = new CommonService();
            // This flag is used twice: it shapes the reserve subquery and is handed to the
            // plug-in.
            bool isUsePLNReserve = service.IsUsePLNReserve(ctx);
            //产品为组织间共享
            bool isMaterialBaseDataShare = CommonService.IsBaseDataShare(ctx, "BD_MATERIAL");

            StringBuilder bulkBuilder = new StringBuilder();

            bulkBuilder.AppendLine("SELECT t.FId FInvId, t.FMaterialId,t.FStockOrgId,t.FKeeperTypeId,t.FKeeperId,t.FOwnerTypeId,t.FOwnerId,t.FStockId,t.FStockLocId,");
            bulkBuilder.AppendLine("t.FAuxPropId,t.FStockStatusId,t.FLot,tlot.FNumber as FLotText,t.FBomId,t.FMtoNo,t.FProjectNo,");
            bulkBuilder.AppendLine("case when tms.fisexppartoflot = '1' then tlot.FProduceDate else t.FProduceDate end as FProduceDate,");
            bulkBuilder.AppendLine("case when tms.fisexppartoflot = '1' then tlot.FExpiryDate else t.FExpiryDate end as FExpiryDate, ");
            //返回基本数量和辅单位数量
            bulkBuilder.AppendFormat("t.FBaseQty {0} AS FBaseQty, ", returnQtyField.Equals("2") ? "- ISNULL(TSUB.FBASELOCKQTY,0) " : "");
            bulkBuilder.AppendFormat("t.FSecQty {0} AS FSecQty ", returnQtyField.Equals("2") ? "- ISNULL(TSUB.FSECLOCKQTY,0) " : "");
            bulkBuilder.AppendLine(" from t_stk_inventory t  ");
            // The material ids are sent as one parameter split by fn_StrSplit. The hint carries
            // the list count, for example 2 for two ids.
            bulkBuilder.AppendFormat(" inner join (select /*+ cardinality(b {0})*/ fid from TABLE(fn_StrSplit(@FMaterialId, ',',1)) b) t2 on t2.FId=t.FMaterialId ", lstMaterialId.Count);
            // Without sharing, the match is on master id plus FUSEORGID equal to the stock org.
            // With sharing, only the master id is compared.
            bulkBuilder.AppendFormat(" INNER JOIN T_BD_MATERIAL tm ON t.FMATERIALID = tm.FMASTERID {0} \n", isMaterialBaseDataShare ? "" : " AND t.FSTOCKORGID = tm.FUSEORGID ");
            bulkBuilder.AppendLine(" inner join t_bd_materialstock tms on tm.FMaterialId=tms.FMaterialId");
            bulkBuilder.AppendLine(" left join t_bd_lotmaster tlot on t.FLot = tlot.FLotId");
            if (returnQtyField.Equals("2"))
            {
                // Link entries supplied by STK_Inventory are grouped by FSUPPLYINTERID, so each
                // inventory row joins at most one summed row. If weakReserveIsEffective is false,
                // only headers with FRESERVETYPE '3' count. If plan reserve is off, only entries
                // with FLINKTYPE '4' count.
                bulkBuilder.AppendLine().AppendFormat(@" LEFT JOIN 
        (SELECT TLKE.FSUPPLYINTERID AS FINVENTRYID, SUM(TLKE.FBASEQTY) AS FBASELOCKQTY,SUM(TLKE.FSECQTY) AS FSECLOCKQTY
            FROM T_PLN_RESERVELINKENTRY TLKE INNER JOIN T_PLN_RESERVELINK TLKH ON TLKE.FID = TLKH.FID
           WHERE TLKE.FSUPPLYFORMID = 'STK_Inventory' {0} {1}
           GROUP BY TLKE.FSUPPLYINTERID) TSUB ON T.FID = TSUB.FINVENTRYID",
                weakReserveIsEffective ? "" : " AND TLKH.FRESERVETYPE = '3' ",
                isUsePLNReserve ? "" : " AND TLKE.FLINKTYPE = '4' ");
            }
            List<SqlParam> parameter = new List<SqlParam>();
            parameter.Add(new SqlParam("@FMaterialId", System.Data.DbType.String, lstMaterialId.ToArray()));
            String sqltext = bulkBuilder.ToString();
            // The plug-in may rewrite the SQL text and can modify the parameter list, which is the
            // same object used for execution.
            if (plugin != null)
            {
                sqltext = plugin.RegexGetInvDataSql(isUsePLNReserve, sqltext, parameter);
            }
            // Only the first table of the data set is read.
            System.Data.DataTable dt = DBUtils.ExecuteDataSet(ctx, sqltext, parameter).Tables[0];
            //需要返回辅单位数量SECQTY
            List<STK_Inventory> invList = new List<STK_Inventory>();
            if (dt != null && dt.Rows.Count > 0)
            {
                STK_Inventory inv;
                foreach (System.Data.DataRow item in dt.Rows)
                {
                    // Numeric columns go through Convert, so a DBNull in any of them throws. Only
                    // FLotText and the two dates are null-checked. This is the only STK_Inventory
                    // loader that fills Id, from FInvId as text, and SecQty.
                    inv = new STK_Inventory()
                    {
                        Id = item["FInvId"].ToString(),
                        AuxPropId = Convert.ToInt64(item["FAuxPropId"]),
                        StockId = Convert.ToInt64(item["FStockId"]),
                        StockLocId = Convert.ToInt64(item["FStockLocId"]),
                        StockOrgId = Convert.ToInt64(item["FStockOrgId"]),
                        MaterialId = Convert.ToInt64(item["FMaterialId"]),
                        KeeperTypeId = item["FKeeperTypeId"].ToString(),
                        KeeperId = Convert.ToInt64(item["FKeeperId"]),
                        OwnerId = Convert.ToInt64(item["FOwnerId"]),
                        StockStatusId = Convert.ToInt64(item["FStockStatusId"]),
                        Lot = Convert.ToInt64(item["FLot"]),
                        LotText = (item["FLotText"]) is DBNull ? "" : item["FLotText"].ToString(),
                        BOMID = Convert.ToInt64(item["FBomId"]),
                        MTONo = item["FMtoNo"].ToString(),
                        ProjectNo = item["FProjectNo"].ToString(),
                        OwnerTypeId = item["FOwnerTypeId"].ToString(),
                        BaseQty = Convert.ToDecimal(item["FBaseQty"]),
                        SecQty = Convert.ToDecimal(item["FSecQty"])
                    };
                    // Null dates leave the property at the object's default instead of throwing.
                    if (!(item["FProduceDate"] is DBNull))
                    {
                        inv.ProduceDate = Convert.ToDateTime(item["FProduceDate"]);
                    }
                    if (!(item["FExpiryDate"] is DBNull))
                    {
                        inv.ExpiryDate = Convert.ToDateTime(item["FExpiryDate"]);
                    }
                    invList.Add(inv);
                }
            }
            // AfterGetAllData runs even when no rows came back. It receives both the raw DataTable
            // and the mapped list, so it can adjust entries using columns the mapping skipped.
            if (plugin != null)
            {
                plugin.AfterGetAllData(dt, invList);
            }
            return invList;
        }
        /// <summary>
        /// This loader has the same columns as GetInventoryByInQuery but uses the
        /// organisation-aware material join of the bulk loader.
        /// </summary>
        private List<STK_Inventory> GetInventoryByIds(Context ctx, string materialIds)
        {
            //产品为组织间共享
            bool isMaterialBaseDataShare = CommonService.IsBaseDataShare(ctx, "BD_MATERIAL");
            StringBuilder bulkBuilder = new StringBuilder();
            bulkBuilder.AppendLine("SELECT t.FMaterialId,t.FStockOrgId,t.FKeeperTypeId,t.FKeeperId,t.FOwnerTypeId,t.FOwnerId,t.FStockId,t.FStockLocId,");
            bulkBuilder.AppendLine("t.FAuxPropId,t.FStockStatusId,t.FLot,tlot.FNumber as FLotText,t.FBomId,t.FMtoNo,t.FProjectNo,");
            bulkBuilder.AppendLine("case when tms.fisexppartoflot = '1' then tlot.FProduceDate else t.FProduceDate end as FProduceDate,");
            bulkBuilder.AppendLine("case when tms.fisexppartoflot = '1' then tlot.FExpiryDate else t.FExpiryDate end as FExpiryDate,t.FBaseQty");
            bulkBuilder.AppendLine("FROM t_stk_inventory t");
            bulkBuilder.AppendFormat(" INNER JOIN T_BD_MATERIAL tm ON t.FMATERIALID = tm.FMASTERID {0} \n", isMaterialBaseDataShare ? "" : " AND t.FSTOCKORGID = tm.FUSEORGID ");
            bulkBuilder.AppendLine("join t_bd_materialstock tms on tm.FMaterialId=tms.FMaterialId");
            bulkBuilder.AppendLine("left join t_bd_lotmaster tlot on t.FLot = tlot.FLotId");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(materialIds))
            {
                // A blank materialIds adds no WHERE clause, so every inventory row is loaded.
                // Otherwise the ids are inserted as literal text.
                bulkBuilder.AppendLine(string.Format("WHERE t.FMaterialId in ({0})", materialIds));
            }
            // ExecuteEnumerable is read lazily through Select. The ToList below pulls all rows
            // before the method returns.
            var invQuery = DBUtils.ExecuteEnumerable(ctx, bulkBuilder.ToString(), System.Data.CommandType.Text)
                .Select(p => new STK_Inventory()
                {
                    AuxPropId = DBReaderUtils.GetValue<long>(p, "FAuxPropId"),
                    StockId = DBReaderUtils.GetValue<long>(p, "FStockId"),
                    StockLocId = DBReaderUtils.GetValue<long>(p, "FStockLocId"),
                    StockOrgId = DBReaderUtils.GetValue<long>(p, "FStockOrgId"),
                    MaterialId = DBReaderUtils.GetValue<long>(p, "FMaterialId"),
                    KeeperId = DBReaderUtils.GetValue<long>(p, "FKeeperId"),
                    OwnerId = DBReaderUtils.GetValue<long>(p, "FOwnerId"),
                    StockStatusId = DBReaderUtils.GetValue<long>(p, "FStockStatusId"),
                    Lot = DBReaderUtils.GetValue<long>(p, "FLot"),
                    LotText = DBReaderUtils.GetValue<string>(p, "FLotText"),
                    BOMID = DBReaderUtils.GetValue<long>(p, "FBomId"),
                    MTONo = DBReaderUtils.GetValue<string>(p, "FMtoNo"),
                    ProjectNo = DBReaderUtils.GetValue<string>(p, "FProjectNo"),
                    ProduceDate = DBReaderUtils.GetValue<DateTime>(p, "FProduceDate"),
                    ExpiryDate = DBReaderUtils.GetValue<DateTime>(p, "FExpiryDate"),
                    KeeperTypeId = DBReaderUtils.GetValue<string>(p, "FKeeperTypeId"),
                    OwnerTypeId = DBReaderUtils.GetValue<string>(p, "FOwnerTypeId"),
                    BaseQty = DBReaderUtils.GetValue<decimal>(p, "FBaseQty")
                });
            return invQuery.ToList();
        }
        /// <summary>
        /// 获取物料ID
        /// </summary>
        /// <param name="getInvArgs"></param>
        /// <returns></returns>
        private long[] GetMaterialIds(GetInvStockArgs getInvArgs)
        {
            // Ids keep first-seen order. List.Contains makes each lookup linear, so deduplication
            // grows quadratically with the number of detail args.
            List<long> lstMaterialId = new List<long>();
            List<GetInvStockDetailArg> stockDetailArg = getInvArgs.StockDetailArg;
            foreach (GetInvStockDetailArg item in stockDetailArg)
            {
                // 物料标识是否在列表中, 如果不存在, 将当前标识加入
                if (!lstMaterialId.Contains(item.MaterialMasterId))
                {
                    lstMaterialId.Add(item.MaterialMasterId);
                }
            }
            return lstMaterialId.ToArray();
        }

        /// <summary>
        /// 获取物料ID
        /// </summary>
        /// <param name="getInvArgs"></param>
        /// <returns></returns>
        private string GetMaterialIdString(GetInvStockArgs getInvArgs)
        {
            List<long> lstMaterialId = new List<long>();
            List<GetInvStockDetailArg> stockDetailArg = getInvArgs.StockDetailArg;

            //参数中物料个数大于1000个时直接全查不拼接字符串
            if (stockDetailArg.Count > 1000)
            {
                // The limit counts detail args, not distinct materials, so 1001 args for a single
                // material still return "". An empty string makes GetInventoryByQueryService and
                // GetInventoryByIds load every material.
                return "";
            }
            foreach (GetInvStockDetailArg item in stockDetailArg)
            {
                // 物料标识是否在列表中, 如果不存在, 将当前标识加入
                if (!lstMaterialId.Contains(item.MaterialMasterId))
                {
                    lstMaterialId.Add(item.MaterialMasterId);
                }
            }
            // Duplicates are removed before joining, so ids 5, 7, 5 give "5,7". No args give "".
            return string.Join(",", lstMaterialId);
        }

        /// <summary>
        /// 获取物料ID
        /// </summary>
        /// <param name="getInvArgs"></param>
        /// <returns></returns>
        private List<long> GetMaterialIdList(GetInvStockArgs getInvArgs)
        {

            // The same deduplication without the 1000-arg cutoff, returned as a List, which
            // matches the parameter type of GetInventoryByBulkTable.
            List<long> lstMaterialId = new List<long>();
            List<GetInvStockDetailArg> stockDetailArg = getInvArgs.StockDetailArg;
            foreach (GetInvStockDetailArg item in stockDetailArg)
            {
                // 物料标识是否在列表中, 如果不存在, 将当前标识加入
                if (!lstMaterialId.Contains(item.MaterialMasterId))
                {
                    lstMaterialId.Add(item.MaterialMasterId);
                }
            }
            return lstMaterialId;

        }
    }

}
