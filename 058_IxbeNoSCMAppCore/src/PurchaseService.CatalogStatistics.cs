/*
 * Refreshes supplier catalog entries from purchase order lines. Order rows for the given
 * purchasing organizations are summed per organization, supplier, material and business type, then
 * matched against existing catalog entries through ExistRecord. Each aggregate then becomes an
 * UPDATE statement, a row handed to ResetRecord, or a new entry row, depending on the statistics
 * type and whether an entry exists; unit conversion rates are fetched in one batch before that.
 * The catalog dates, entry writes and entry renumbering all run in one transaction scope, which is
 * completed only after the last step.
 */
using Kingdee.BOS.App;
using Kingdee.BOS;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.SCM.PUR;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System.Data;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.App.Data;
using System.Transactions;
using IxbeNo.BD.Contracts;
using Kingdee.BOS.Core.Bill;
using IxbeNo.SCM.Core;
using IxbeNo.Core.SCM;
using Kingdee.BOS.Util;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 采购服务
    /// </summary>
    public partial class PurchaseService : IPurchaseService
    {
        #region 供应链目录统计
        /// <summary>
        /// 更新供应链目录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgList">采购组织列表</param>
        /// <param name="statisticsType">统计方式</param>
        /// <param name="isCreateHYQD">是否新增合以清单</param>
        /// <param name="ExeDatetime">执行时间</param>
        public void UpdatePurCatalog(Context ctx, List<OrgInfo> orgList, string statisticsType, bool isCreateHYQD, DateTime ExeDatetime)
        {
            #region 1、获取采购定单中符合条件的记录
            // OrgIds only filters the order query; each organization's catalog id stays in orgList
            // and is joined back in later.
            List<long> OrgIds = orgList.Select(p => p.OrgId).ToList();
            DynamicObjectCollection SuppCatalog_PurOrderEntry = GetPurOrderDataByPurOrgId(ctx, OrgIds, statisticsType);
            #endregion
            #region 2、按采购订单分录表信息按采购组织、供应商、物料对当前表sql【SuppCatalog_PurOrderEntry】相关信息汇总
            // Rows are sorted by FDATE descending before grouping, and GroupBy keeps that order
            // inside each group. So the FirstOrDefault picks for UnitId, BaseUnitId and
            // IsSourceControl come from the latest-dated line, while RecentOrderNo, SupMatNo and
            // SupMatName come from the latest FCREATEDATE. OrderNum counts distinct FId values, so
            // lines from orders 7, 7 and 9 give 2. The group key uses the raw business type, so
            // two unmapped types stay separate aggregates even though both get supply type CG.
            var statistics = SuppCatalog_PurOrderEntry.OrderByDescending(p => p["FDATE"]).GroupBy(p => new { purchaseorgid = Convert.ToInt64(p["FPURCHASEORGID"]), supplierid = Convert.ToInt64(p["FSUPPLIERID"]), materialid = Convert.ToInt64(p["FMATERIALID"]), businesstype = Convert.ToString(p["FBUSINESSTYPE"]) }).Select(g => new SupplyStatisticalData()
            {
                PurOrgid = g.Key.purchaseorgid,
                Supplierid = g.Key.supplierid,
                MaterialId = g.Key.materialid,
                SupplyType = ConvertBusinessTypeToSupplyType(g.Key.businesstype),
                AllBaseOrderQty = g.Select(p => Convert.ToDecimal(p["FBASEUNITQTY"])).Sum(),
                AllOrderAmount = g.Select(p => Convert.ToDecimal(p["FALLAMOUNT_LC"])).Sum(),
                OrderNum = g.Select(p => Convert.ToInt64(p["FId"])).Distinct().Count(),
                RecentOrderDate = g.Select(p => Convert.ToDateTime(p["FDATE"])).Max(),
                FirstOrderDate = g.Select(p => Convert.ToDateTime(p["FDATE"])).Min(),
                RecentOrderNo = g.OrderByDescending(p => Convert.ToDateTime(p["FCREATEDATE"])).Select(p => Convert.ToString(p["FBILLNO"])).FirstOrDefault(),
                UnitId = g.Select(p => Convert.ToInt64(p["FUNITID"])).FirstOrDefault(),
                BaseUnitId = g.Select(p => Convert.ToInt64(p["FBASEUNITID"])).FirstOrDefault(),
                IsSourceControl = g.Select(p => Convert.ToString(p["FISSOURCECONTROL"])).FirstOrDefault(),
                SupMatNo = g.OrderByDescending(p => Convert.ToDateTime(p["FCREATEDATE"])).Select(p => Convert.ToString(p["FSUPMATID"])).FirstOrDefault(),
                SupMatName = g.OrderByDescending(p => Convert.ToDateTime(p["FCREATEDATE"])).Select(p => Convert.ToString(p["FSUPMATNAME"])).FirstOrDefault()
            });
            // 排序
            var orderStatistics = statistics.OrderBy(p => p.PurOrgid).ThenBy(p => p.MaterialId)
                            .ThenByDescending(p => p.AllBaseOrderQty);
            #endregion

            #region 3. 整合供应商目录统计结果及组织ID

            // 源供应商目录采购组织统计：采购组织列表,采购组织对应供应商目录ID
            // 源供应商目录统计：供应商目录ID，统计日期，采购组织ID，物料ID，供应商ID，供货类型
            // 根据采购组织匹配供应商目录表中的供应商目录ID(供应商目录表中记录的是供应商目录ID和统计日期)

            var statisticsList = orgList.GroupJoin(
                                                        orderStatistics,
                                                        o => o.OrgId,
                                                        m => m.PurOrgid,
                                                        (o, purData) => new
                                                        {
                                                            orgInfo = o,
                                                            purData = purData
                                                        }).ToList();
            #endregion

            #region 4. 整理2个表数据
            // Gets one row per orgList entry, holding the run date and that organization's catalog
            // FID, for the batch update of FRECENTSTATISTICSDATE.
            DataTable dtUpdatePurCatalog = new DataTable();
            dtUpdatePurCatalog.Columns.Add("FRECENTSTATISTICSDATE");
            dtUpdatePurCatalog.Columns.Add("FID");

            // Key table for ExistRecord; its four columns mirror the GroupKeyExistRecord fields
            // used for the lookups further down.
            DataTable dtAddOrUpdatePurCatalogEty = new DataTable();
            dtAddOrUpdatePurCatalogEty.Columns.Add("purchaseorgid");
            dtAddOrUpdatePurCatalogEty.Columns.Add("materialid");
            dtAddOrUpdatePurCatalogEty.Columns.Add("supplierid");
            dtAddOrUpdatePurCatalogEty.Columns.Add("supplyType");

            // A row of zero ids with supply type CG is added before the real keys, so the table
            // has at least one row even when no order lines were found.
            DataRow dr = dtAddOrUpdatePurCatalogEty.NewRow();
            dr[0] = 0L;
            dr[1] = 0L;
            dr[2] = 0L;
            dr[3] = "CG";
            dtAddOrUpdatePurCatalogEty.Rows.Add(dr);

            // 暂时用批量更新对付物料供应商存在多条数据时, Update 匹配条件会匹配到多条数据,先删除后插入
            DataTable dtdeletedPurCatalogEty = new DataTable();

            // AddRecord fills this with new entry rows per aggregate, and its two-argument
            // overload writes them inside the transaction.
            DataTable dtAddPurCatalogEty = new DataTable($"T_PUR_CATALOGENTRY");

            // statisticsList is a group join of orgList with the sorted aggregates. Every
            // organization appears even with no orders, with an empty purData, and it still gets a
            // statistics-date row.
            foreach (var item in statisticsList)
            {
                //dtUpdatePurCatalog记录供应商目录统计日期
                var catalogInfo0 = dtUpdatePurCatalog.NewRow();
                // Date drops the time of day, so every run on the same day writes the same value.
                catalogInfo0[0] = ExeDatetime.Date;
                catalogInfo0[1] = item.orgInfo.CatalogId;
                dtUpdatePurCatalog.Rows.Add(catalogInfo0);

                foreach (var purOrder in item.purData)
                {
                    // One key row per aggregate, so ExistRecord can answer for all of them in one
                    // call.
                    var catalogInfo = dtAddOrUpdatePurCatalogEty.NewRow();
                    // 用于再次从数据库查询供应商目录表中数据是否已存在
                    catalogInfo[0] = purOrder.PurOrgid;
                    catalogInfo[1] = purOrder.MaterialId;
                    catalogInfo[2] = purOrder.Supplierid;
                    catalogInfo[3] = purOrder.SupplyType;
                    dtAddOrUpdatePurCatalogEty.Rows.Add(catalogInfo);
                }
            }
            #endregion
            #region 5. 更新表单数据
            // 从数据库中查询统计的供应商目录条目是否存在
            var existRecord = ExistRecord(ctx, dtAddOrUpdatePurCatalogEty);
            // 更新来源控制供应商目录的语句
            List<SqlObject> sqlList = new List<SqlObject>();
            // 获取单位转化数量信息
            List<UnitConvertRateKey> unitConvertRateKeyList = new List<UnitConvertRateKey>();
            // This first pass only gathers unit-conversion keys for aggregates that match an
            // existing entry. GetUnitConvertRates can then fetch them all at once before the
            // second pass builds the writes.
            foreach (var item in statisticsList)
            {
                foreach (var purOrder in item.purData)
                {
                    // A key that is found but maps to null is treated like a missing key; it adds
                    // no conversion key here.
                    if (existRecord.TryGetValue(
                        new GroupKeyExistRecord()
                        {
                            purchaseorgid = purOrder.PurOrgid,
                            materialid = purOrder.MaterialId,
                            supplierid = purOrder.Supplierid,
                            supplyType = purOrder.SupplyType
                        }, out ExistRecordValue existData) && existData != null)
                    {
                        if (existData.IsExistRecord)
                        {
                            // For statistics type A, compared ignoring case, the base unit is
                            // converted into the unit stored on the existing entry. Any other type
                            // converts into the order line's own unit.
                            if (StringUtils.EqualsIgnoreCase("A", statisticsType))
                            {
                                UnitConvertRateKey key = new UnitConvertRateKey()
                                {
                                    materialId = purOrder.MaterialId,
                                    sourceUnitId = purOrder.BaseUnitId,
                                    destUnitId = existData.ExistRecord.UnitId,
                                };
                                // Keys are deduplicated because GetUnitConvertRates adds each key
                                // to a dictionary, which throws on a repeat. Equality is whatever
                                // UnitConvertRateKey defines.
                                if (!unitConvertRateKeyList.Contains(key))
                                {
                                    unitConvertRateKeyList.Add(key);
                                }
                            }
                            else
                            {
                                UnitConvertRateKey key = new UnitConvertRateKey()
                                {
                                    materialId = purOrder.MaterialId,
                                    sourceUnitId = purOrder.BaseUnitId,
                                    destUnitId = purOrder.UnitId,
                                };
                                if (!unitConvertRateKeyList.Contains(key))
                                {
                                    unitConvertRateKeyList.Add(key);
                                }
                            }
                        }
                    }
                }
            }
            // Keys the service returns no rate for are absent from this dictionary. It is passed
            // unchanged to UpdateRecord, ResetRecord and AddRecord.
            Dictionary<UnitConvertRateKey, UnitConvert> unitConvertDic =
                GetUnitConvertRates(ctx, unitConvertRateKeyList);
            // The second pass repeats the lookup and routes each aggregate. An existing entry
            // becomes an UPDATE statement for type A, or goes to ResetRecord for other types. A
            // key found but flagged as not existing, or not found at all, creates a new entry only
            // when IsSourceControl is "0".
            foreach (var item in statisticsList)
            {
                foreach (var purOrder in item.purData)
                {
                    if (existRecord.TryGetValue(
                        new GroupKeyExistRecord()
                        {
                            purchaseorgid = purOrder.PurOrgid,
                            materialid = purOrder.MaterialId,
                            supplierid = purOrder.Supplierid,
                            supplyType = purOrder.SupplyType
                        }, out ExistRecordValue existData) && existData != null)
                    {
                        // 存在更新
                        if (existData.IsExistRecord)
                        {
                            if (StringUtils.EqualsIgnoreCase("A", statisticsType))
                            {
                                // UpdateRecord returns the statement instead of running it; the
                                // whole list runs in one ExecuteBatch inside the transaction.
                                SqlObject sql = UpdateRecord(ctx, existData.Entryid, purOrder,
                                existData.ExistRecord, unitConvertDic);
                                sqlList.Add(sql);
                            }
                            else
                            {
                                // dtdeletedPurCatalogEty is handed to ResetRecord here, and the
                                // two-argument ResetRecord processes that table inside the
                                // transaction below.
                                ResetRecord(ctx, existData.Entryid, purOrder, dtdeletedPurCatalogEty, unitConvertDic);
                            }
                        }
                        else
                        {
                            // 来源控制目录不存在则新增供应商目录条目
                            if (purOrder.IsSourceControl == "0")
                            {
                                // Aggregates whose IsSourceControl is anything but "0" get no new
                                // entry, here and in the not-found branch below.
                                AddRecord(ctx, item.orgInfo.CatalogId, purOrder, dtAddPurCatalogEty, unitConvertDic);
                            }
                        }
                    }
                    else
                    {
                        // 来源控制目录不存在则新增供应商目录条目
                        if (purOrder.IsSourceControl == "0")
                        {
                            AddRecord(ctx, item.orgInfo.CatalogId, purOrder, dtAddPurCatalogEty, unitConvertDic);
                        }
                    }
                }
            }
            // Order inside the scope: catalog dates, reset rows, inserts, UPDATE batch, then
            // renumbering. Renumbering must come last so that newly inserted entries also get FSEQ
            // values. If any step throws, Complete is never reached and the scope is not
            // committed.
            using (var transaction = new KDTransactionScope(TransactionScopeOption.Required))
            {
                // 更新统计日期
                UpdatePurCatalog(ctx, dtUpdatePurCatalog);
                // 暂时用批量更新对付物料供应商存在多条数据时, Update 匹配条件会匹配到多条数据,先删除后插入
                ResetRecord(ctx, dtdeletedPurCatalogEty);
                // 插入新的供应商目录条目
                AddRecord(ctx, dtAddPurCatalogEty);
                // 更新来源控制供应商目录的数据
                if (sqlList.Count > 0)
                {
                    // Skipped when empty, for example when no type A aggregate matched an existing
                    // entry.
                    DBUtils.ExecuteBatch(ctx, sqlList);
                }

                // 更新供应商目录条目序号
                UpdatePurCatalogEtySEQ(ctx, orgList);
                transaction.Complete();
            }
            #endregion
        }

        /// <summary>
        /// 供货类型转化
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string ConvertBusinessTypeToSupplyType(string type)
        {
            // WW stays WW, VMICG becomes VMI, and CG or any other value, including null, falls
            // back to CG.
            string result = string.Empty;
            switch (type)
            {
                case "WW":
                    result = "WW";
                    break;
                case "VMICG":
                    result = "VMI";
                    break;
                case "CG":
                    result = "CG";
                    break;
                default:
                    result = "CG";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Asks the unit conversion service for one rate on every call, with no caching, and
        /// returns that rate's ConvertQty of qty.
        /// </summary>
        private decimal UnitQtyConvert(Context ctx, long materialId, long sourceUnitId, long destUnitId, decimal qty)
        {
            // 目标物料对应物料目录记录的单位和源访问单位进行单位换算
            IUnitConvertService unitConvertService = ServiceHelper.GetService<IUnitConvertService>();
            UnitConvert unitConvert = unitConvertService.GetUnitConvertRate(ctx, new GetUnitConvertRateArgs()
            {
                MaterialId = materialId,
                SourceUnitId = sourceUnitId,
                DestUnitId = destUnitId
            });
            return unitConvert.ConvertQty(qty, "");
        }

        /// <summary>
        /// With a dictionary, a missing key is fetched from the service and added to the caller's
        /// dictionary, so later calls with that key skip the service. With null, every call goes to
        /// the service.
        /// </summary>
        private UnitConvert GetUnitConvert(Context ctx, long materialId, long sourceUnitId, long destUnitId, Dictionary<UnitConvertRateKey, UnitConvert> unitConvertRates = null)
        {
            UnitConvertRateKey key = new UnitConvertRateKey()
            {
                materialId = materialId,
                sourceUnitId = sourceUnitId,
                destUnitId = destUnitId,
            };
            UnitConvert unitConvert;
            if (unitConvertRates != null)
            {
                if (!unitConvertRates.TryGetValue(key, out unitConvert))
                {
                    IUnitConvertService unitConvertService = ServiceHelper.GetService<IUnitConvertService>();
                    unitConvert = unitConvertService.GetUnitConvertRate(ctx, new GetUnitConvertRateArgs()
                    {
                        MaterialId = materialId,
                        SourceUnitId = sourceUnitId,
                        DestUnitId = destUnitId
                    });
                    unitConvertRates.Add(key, unitConvert);
                }
            }
            else
            {
                IUnitConvertService unitConvertService = ServiceHelper.GetService<IUnitConvertService>();
                unitConvert = unitConvertService.GetUnitConvertRate(ctx, new GetUnitConvertRateArgs()
                {
                    MaterialId = materialId,
                    SourceUnitId = sourceUnitId,
                    DestUnitId = destUnitId
                });
            }
            return unitConvert;
        }

        /// <summary>
        /// Each key's list index becomes the PrimaryKey of its request, and the reply, keyed by
        /// that index, is mapped back to the key. For example, keys [k0, k1] send PrimaryKey 0 and
        /// 1, and a reply holding only 0 yields {k0: rate}. Keys without a reply are left out. A
        /// repeated key in the list makes the index dictionary's Add throw.
        /// </summary>
        private Dictionary<UnitConvertRateKey, UnitConvert> GetUnitConvertRates(
            Context ctx,
            List<UnitConvertRateKey> unitConvertRateKeyList)
        {
            // 构建参数列表
            List<GetUnitConvertRateArgs> args = new List<GetUnitConvertRateArgs>();
            Dictionary<UnitConvertRateKey, long> tempUnitConvertRateKeyDic =
                new Dictionary<UnitConvertRateKey, long>();
            for (int i = 0; i < unitConvertRateKeyList.Count; i++)
            {
                var temp = unitConvertRateKeyList[i];
                args.Add(new GetUnitConvertRateArgs()
                {
                    MaterialId = temp.materialId,
                    SourceUnitId = temp.sourceUnitId,
                    DestUnitId = temp.destUnitId,
                    PrimaryKey = i,
                });
                tempUnitConvertRateKeyDic.Add(temp, i);
            }

            IUnitConvertService unitConvertService = ServiceHelper.GetService<IUnitConvertService>();
            // One batched service call covers all keys instead of one call per key.
            var unitConvertDic = unitConvertService.GetUnitConvertRateList(ctx, args);

            Dictionary<UnitConvertRateKey, UnitConvert> result = new Dictionary<UnitConvertRateKey, UnitConvert>();
            foreach (var item in tempUnitConvertRateKeyDic)
            {
                if (unitConvertDic.TryGetValue(item.Value, out var unitConvert))
                {
                    result.Add(item.Key, unitConvert);
                }
            }

            return result;
        }

        /// <summary>
        /// 刷新供应商目录条目的序号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgList"></param>
        private void UpdatePurCatalogEtySEQ(Context ctx, List<OrgInfo> orgList)
        {
            // With no organizations there are no catalogs, so nothing is queried or renumbered.
            if (orgList == null || orgList.Count == 0)
            {
                return;
            }

            // 供应商目录ID
            var CatalogIds = orgList.Select(p => p.CatalogId).ToArray();
            // Selects every entry row of the listed catalogs. The catalog ids go in as one
            // integer-table parameter, expanded by fn_StrSplit, and the cardinality hint uses
            // their count.
            string strSql = $@" select a.fid, a.fentryid,a.FMATERIALID,a.FETYSUPPLIERID from T_PUR_CATALOGENTRY a inner join (select /*+ cardinality(tmp {CatalogIds.Length})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp) b on a.fid=b.fid ";
            SqlParam para = new SqlParam("@FID", KDDbType.Udt_inttable, CatalogIds);
            DynamicObjectCollection tempData = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null,
                CommandType.Text, para);
            // ILookup是不可变类型的多词典。 创建后，无法将元素添加到ILookup或从中移除。
            // ILookup包含一系列IGrouping对象。若要为特定键创建ILookup实例，请调用ToLookup方法。
            ILookup<long, DynamicObject> looupData = null;
            if (tempData != null || tempData.Count > 0)
            {
                // Groups the entry rows by catalog FID so each catalog is numbered on its own.
                looupData = tempData
                            .ToLookup(p => Convert.ToInt64(p["fid"]));
            }
            DataTable dtUpdatePurCatalogEty = new DataTable();
            dtUpdatePurCatalogEty.Columns.Add("FSEQ");
            dtUpdatePurCatalogEty.Columns.Add("fentryid");
            // Within each catalog, entries are sorted by material and then supplier, and get FSEQ
            // 1, 2, 3 and so on. For example, entries 11 (material 5, supplier 2), 12 (material 3,
            // supplier 9) and 13 (material 5, supplier 1) become 12→1, 13→2 and 11→3.
            foreach (var item in looupData)
            {
                // 按物料ID排序（升序）_按供应商ID排序（升序）
                // 每个供应商目录的条目序号从1开始递增，步长为1
                var fentryid = item.OrderBy(p => Convert.ToInt64(p["FMATERIALID"]))
                    .ThenBy(p => Convert.ToInt64(p["FETYSUPPLIERID"])).Select(p => Convert.ToInt64(p["fentryid"])).ToArray();
                int count = fentryid.Count();
                for (int i = 0; i < count; i++)
                {
                    var etyid = fentryid[i];
                    DataRow dr = dtUpdatePurCatalogEty.NewRow();
                    // Numbering restarts at 1 for every catalog because i is reset per group.
                    dr[0] = i + 1;
                    dr[1] = etyid;
                    dtUpdatePurCatalogEty.Rows.Add(dr);
                }
            }
            // Writes FSEQ to T_PUR_CATALOGENTRY row by row, matching each table row on fentryid.
            BatchSqlParam bachSqlHeaCatg = new BatchSqlParam($"T_PUR_CATALOGENTRY", dtUpdatePurCatalogEty);
            bachSqlHeaCatg.AddSetExpression("FSEQ", KDDbType.Int64, "FSEQ");
            bachSqlHeaCatg.AddWhereExpression("fentryid", KDDbType.Int64, "fentryid", string.Empty);
            DBUtils.BatchUpdate(ctx, bachSqlHeaCatg, string.Empty);
        }

        /// <summary>
        /// 删除目录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="catalogId">目录ID</param>
        private void DeleteRecord(Context ctx, long catalogId)
        {
            // Removes every entry row of the given catalog; the header row in T_PUR_CATALOG is
            // left alone.
            string strSql = $@" delete from T_PUR_CATALOGENTRY where FID=@FID ";
            List<SqlParam> para = new List<SqlParam>()
            {
                new SqlParam("@FID", System.Data.DbType.Int64,catalogId)
            };

            DBUtils.Execute(ctx, strSql, para);
        }

        /// <summary>
        /// 批量更新供应商目录最近统计日期
        /// </summary>
        private void UpdatePurCatalog(Context ctx, DataTable dtUpdatePurCatalog)
        {
            // The caller adds one row per organization, so the table is empty only when orgList
            // was empty.
            if (dtUpdatePurCatalog.Rows.Count < 1)
            {
                return;
            }

            // Sets FRECENTSTATISTICSDATE on each T_PUR_CATALOG row whose FID matches a table row.
            // An organization listed twice just writes the same date twice.
            BatchSqlParam updatePurCatalog = new BatchSqlParam($"T_PUR_CATALOG", dtUpdatePurCatalog);
            updatePurCatalog.AddSetExpression("FRECENTSTATISTICSDATE", KDDbType.DateTime, "FRECENTSTATISTICSDATE");
            updatePurCatalog.AddWhereExpression("FID", KDDbType.Int64, "FID", string.Empty);
            DBUtils.BatchUpdate(ctx, updatePurCatalog, string.Empty);
        }
        #endregion
    }
}
