/*
 * Keeps the selected-return quantities on pick-material entries (T_SP_PICKMTRLDATA) in step with
 * the return-material entries (T_SP_RETURNMTRLENTRY) that name them as source.
 * GetSpReturnMtrlEntryData reads the return entries whose source bill type is SP_PickMtrl.
 * UpdateEntryDataByEntryKeyList takes summed return quantities off their pick entries and then
 * zeroes those return entries. UpdatePickEntryQtyList subtracts the quantities of a before-save
 * snapshot from the pick entries and then adds those of an after-save snapshot. Each update path
 * groups return entries by source entry id, sums three quantities (quantity, base-unit quantity,
 * secondary quantity), reads the matching pick rows and writes them back in one batch of
 * parameterised UPDATE statements.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.SCM.Contracts.SP;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 汽化退料单实现
    /// </summary>
    public class SpReturnMtrlService: ISpReturnMtrlService
    {


        /// <summary>
        /// 查询参转源的汽化退料单的单据体数据
        /// </summary>
        public DynamicObjectCollection GetSpReturnMtrlEntryData(Context ctx, List<long> lstFid)
        {
            // Returns null rather than an empty collection when no header ids are given, so
            // callers must check for null.
            if (lstFid == null || lstFid.Count() <= 0) return null;
            // The ids go in as one integer-table parameter that fn_StrSplit turns into a joinable
            // row set. The distinct id count is formatted into the cardinality hint so the
            // optimiser's row estimate matches the parameter. Rows are limited to entries with
            // source bill type SP_PickMtrl whose header FDOCUMENTSTATUS isn't 'Z' and
            // FCANCELSTATUS isn't 'B'.
            var sql = string.Format(@"SELECT P.FID,B.FENTRYID,B.FSRCINTERID,B.FSRCENTRYID,B.FSRCBILLTYPE,B.FQTY,B.FBASEQTY,B.FSECSTOCKQTY
                                        FROM T_SP_RETURNMTRL P 
                                        join T_SP_RETURNMTRLENTRY B on B.FID = P.FID 
                                        JOIN (SELECT /*+ cardinality(b1 {0})*/ b1.FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b1) T ON B.FID = T.FID
                                        where P.FDOCUMENTSTATUS <> 'Z' AND P.FCANCELSTATUS<>'B' AND B.FSRCBILLTYPE='SP_PickMtrl'", lstFid.Distinct().Count());
            // Distinct ids are passed so the parameter's row count equals the count put into the
            // hint above.
            var queryParam = new List<SqlParam> {
                new SqlParam("@FID", KDDbType.udt_inttable, lstFid.Distinct().ToArray())
            };
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, queryParam.ToArray());
        }

        /// <summary>
        /// 通过单据体详情主键更新单据体
        /// </summary>
        public bool UpdateEntryDataByEntryKeyList(Context ctx, List<long> ListEntryKeyList, Dictionary<long, string> listentryKeysrcbillid)
        {
            // Returns false without touching the database when no entry keys are given.
            if (ListEntryKeyList == null || ListEntryKeyList.Count <= 0) return false;
            int resultUpdate = 0;
            var lstMftSql = new List<SqlObject>();
            // Reads the current quantities of the return entries about to be cleared; these are
            // the amounts to take back off their source pick entries.
            var sql = string.Format(@"SELECT FENTRYID,FSRCENTRYID,FBASEQTY,FQTY,FSECSTOCKQTY FROM  T_SP_RETURNMTRLENTRY 
WHERE FENTRYID IN (SELECT /*+ cardinality(t2 {0})*/ t2.FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) t2)", ListEntryKeyList.Distinct().Count());
            var queryParam1 = new SqlParam("@FID", KDDbType.udt_inttable, ListEntryKeyList.Distinct().ToArray());
            // The rows are then grouped by FSRCENTRYID and the three quantities summed per group,
            // e.g. two entries with source 501 and FQTY 3 and 2 give one group 501 with FQTY 5.
            var entryData = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, new[] { queryParam1 });
            //获取取料单的来源退料单据体内码,基本单位数量，数量，辅助数量
            var stocktaError = entryData.GroupBy(data => data["FSRCENTRYID"]).Select(G => new
            {
                FSRCRNTRYID = G.Key,//退料单据体内码
                FENTRYID = string.Join(",", G.Select(t => t["FENTRYID"])),//退料单单据体ID
                FRNTRYID = G.Select(t => t["FSRCENTRYID"]).FirstOrDefault().ToString(),
                FBASEQTY = G.Sum(t => Convert.ToDecimal(t["FBASEQTY"])),//基本单位数量
                FQTY = G.Sum(t => Convert.ToDecimal(t["FQTY"])),//数量
                FSECQTY = G.Sum(t => Convert.ToDecimal(t["FSECSTOCKQTY"]))//辅助数量(入库数量)
            });
            //修改取料单
            var sqlUpdateEntryQty = string.Format(@"SELECT FENTRYID,FSELPRCDRETURNQTY,FBASESELPRCDRETURNQTY,FSECSELPRCDRETURNQTY FROM T_SP_PICKMTRLDATA 
WHERE FENTRYID IN (SELECT /*+ cardinality(t2 {0})*/ t2.FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) t2)", listentryKeysrcbillid.Values.Distinct().Count());
            // The pick entries to read come from the values of listentryKeysrcbillid, so those
            // values must be the pick entry ids that the return entries' FSRCENTRYID points to;
            // the dictionary's keys aren't read here.
            queryParam1 = new SqlParam("@FID", KDDbType.udt_inttable, listentryKeysrcbillid.Values.Distinct().ToArray());
            var entryData1 = DBUtils.ExecuteDynamicObject(ctx, sqlUpdateEntryQty, null, null, CommandType.Text, queryParam1);
            Dictionary<long, DynamicObject> entryDyData = null;
            if (entryData1 != null && entryData1.Count > 0)
            {
                // Keyed by pick entry id for lookup per group; ToDictionary throws if the query
                // returns the same FENTRYID twice.
                entryDyData = entryData1.ToDictionary(p => Convert.ToInt64(p["FENTRYID"]));
            }
            // With no pick rows found, no update is queued and the batch below has nothing to run.
            if (entryDyData != null)
            {
                foreach (var entryitem in stocktaError)
                {
                    DynamicObject entityItem = null;
                    // Group keys come back from the database as objects, so they are converted to
                    // Int64 to match the dictionary keys; groups with no pick row are skipped.
                    entryDyData.TryGetValue(Convert.ToInt64(entryitem.FSRCRNTRYID), out entityItem);
                    if (entityItem != null)
                    {
                        var entryBaseQty = Convert.ToDecimal(entityItem["FBASESELPRCDRETURNQTY"]);//基本单位数量
                        var entryQty = Convert.ToDecimal(entityItem["FSELPRCDRETURNQTY"]);//数量
                        var entrySecQty = Convert.ToDecimal(entityItem["FSECSELPRCDRETURNQTY"]);//辅助数量

                        var curBaseQty = Convert.ToDecimal(entryitem.FBASEQTY);//基本单位数量
                        var curQty = Convert.ToDecimal(entryitem.FQTY);//数量
                        var curSecQty = Convert.ToDecimal(entryitem.FSECQTY);//辅助数量
                        var strSrcSql = @"UPDATE T_SP_PICKMTRLDATA SET  FSELPRCDRETURNQTY=@Qty,FBASESELPRCDRETURNQTY=@BaseQty,FSECSELPRCDRETURNQTY =@SecQty  WHERE FENTRYID=@EntryId";
                        var paramsdatas = new List<SqlParam>();
                        // New value is the current selected-return quantity minus the group's
                        // summed return quantity, e.g. FSELPRCDRETURNQTY 10 and group FQTY 5 store
                        // 5; no lower bound is applied.
                        paramsdatas.Add(new SqlParam("@Qty", System.Data.DbType.Decimal, entryQty - curQty));
                        paramsdatas.Add(new SqlParam("@BaseQty", System.Data.DbType.Decimal, entryBaseQty - curBaseQty));
                        paramsdatas.Add(new SqlParam("@SecQty", System.Data.DbType.Decimal, entrySecQty - curSecQty));
                        paramsdatas.Add(new SqlParam("@EntryId", System.Data.DbType.Int64, Convert.ToInt64(entryitem.FSRCRNTRYID)));
                        lstMftSql.Add(new SqlObject(strSrcSql, paramsdatas));
                    }
                }
            }
            // All queued pick updates run as one batch; its count is kept for the return value.
            resultUpdate = DBUtils.ExecuteBatch(ctx, lstMftSql);

            // The entry ids are longs, so they are joined straight into the IN list; the
            // quantities are zeroed and the rows kept.
            var strSql = @"UPDATE T_SP_RETURNMTRLENTRY SET FBASEQTY=0,FQTY=0,FSECSTOCKQTY = 0  WHERE FENTRYID IN ({0});";
            strSql = string.Format(strSql, string.Join(",", ListEntryKeyList));
            var result = DBUtils.Execute(ctx, strSql);
            // True only when both the pick batch and the zeroing statement report affected rows;
            // the zeroing has already run even when this returns false.
            return result > 0 && resultUpdate > 0;
        }

        /// <summary>
        /// 调整取料单中的数量
        /// </summary>
        public bool UpdatePickEntryQtyList(Context ctx, DynamicObjectCollection BeforeSaveentitys,  DynamicObjectCollection AfterSaveentitys)
        {
            // dtupdateresult1 starts at 1 so a missing or empty before-snapshot does not make the
            // result false, while dtupdateresult2 starts at 0, so a true result needs a successful
            // batch from the after-snapshot.
            int dtupdateresult1 = 1, dtupdateresult2 = 0;
            #region 删除，反审核，禁用、取消禁用时
            //计算需要调整取料单中度入退数据
            var updateDataSql = @"UPDATE T_SP_PICKMTRLDATA
SET  FSELPRCDRETURNQTY = @Qty
    ,FBASESELPRCDRETURNQTY = @BaseQty
    ,FSECSELPRCDRETURNQTY = @SecQty
WHERE FENTRYID = @EntryId
";
            // One UPDATE text serves both passes; only the parameter values differ.
            var lstmaftersql = new List<SqlObject>();
            //处理被删掉的单据头
            if (BeforeSaveentitys != null && BeforeSaveentitys.Count > 0)
            {

                //生成需要调整的数据
                var groupdata = BeforeSaveentitys.Where(EntityData => !string.IsNullOrEmpty(EntityData.GetDynamicObjectItemValue("FSrcBillType", (string)null)) && EntityData.GetDynamicObjectItemValue("FSrcBillType", (string)null).ToString().Equals("SP_PickMtrl")).GroupBy(EntityData => EntityData.GetDynamicObjectItemValue("FSrcEntryId", (string)null)).Select(G => new
                {
                    FSRCRNTRYID = G.Key,//退料单据体内码
                    FENTRYID = string.Join(",", G.Select(t => t.GetDynamicObjectItemValue("FID", 0L))),//退料单单据体ID
                    FRNTRYID = G.Select(t => t.GetDynamicObjectItemValue("FSrcEntryId", (string)null)).FirstOrDefault().ToString(),
                    BaseQty = G.Sum(t => t.GetDynamicObjectItemValue<decimal>("FBaseQty", 0M)),//基本单位数量
                    Qty = G.Sum(t => Convert.ToDecimal(t["FQty"])),//数量
                    SecQty = G.Sum(t => Convert.ToDecimal(t["FSecStockQty"]))//辅助数量(入库数量)
                });
                // The before-snapshot is read with F-prefixed property names (FSrcBillType,
                // FSrcEntryId, FID, FBaseQty, FQty, FSecStockQty), while the after-snapshot below
                // uses SrcBillType, SrcEntryId, Id, BaseQty, Qty, SecStockQty. Group keys are
                // source entry ids as strings.
                var groupFids = groupdata.Select(itemgroup => itemgroup.FSRCRNTRYID).ToList();

                // Nothing is read or written when no snapshot entry has source bill type
                // SP_PickMtrl.
                if (groupFids.Count > 0)
                {
                    //查询来源领料单的需要调整的数据
                    var sql = string.Format(@"SELECT FENTRYID,FSELPRCDRETURNQTY,FBASESELPRCDRETURNQTY,FSECSELPRCDRETURNQTY FROM  T_SP_PICKMTRLDATA 
                                    WHERE FENTRYID IN (SELECT /*+ cardinality(t2 {0})*/ t2.FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) t2)", groupFids.Distinct().Count());
                    // Distinct source ids are passed and counted for the cardinality hint, as in
                    // the other queries.
                    var queryParam = new SqlParam("@FID", KDDbType.udt_inttable, groupFids.Distinct().ToArray());
                    var entryData = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, queryParam);
                    //调整取料单中退料数量
                    lstmaftersql = new List<SqlObject>();
                    // Each pick row is matched back to its group by comparing its FENTRYID as a
                    // string with the group key, so the key's string form must equal the id's.
                    foreach (var item in entryData)
                    {
                        //取料单退料数量
                        var PICKENTRYID = item["FENTRYID"].ToString();
                        var Qty = Convert.ToDecimal(item["FSELPRCDRETURNQTY"]);
                        var BaseQty = Convert.ToDecimal(item["FBASESELPRCDRETURNQTY"]);
                        var SecQty = Convert.ToDecimal(item["FSECSELPRCDRETURNQTY"]);
                        //退料单数量
                        var sum = groupdata.FirstOrDefault(data => data.FSRCRNTRYID == PICKENTRYID);
                        //重新计算
                        var paramsdatas = new List<SqlParam>();
                        // Removes the before-snapshot amounts, e.g. a stored 10 with a
                        // before-snapshot sum of 4 becomes 6.
                        paramsdatas.Add(new SqlParam("@Qty", System.Data.DbType.Decimal, Qty - sum.Qty));
                        paramsdatas.Add(new SqlParam("@BaseQty", System.Data.DbType.Decimal, BaseQty - sum.BaseQty));
                        paramsdatas.Add(new SqlParam("@SecQty", System.Data.DbType.Decimal, SecQty - sum.SecQty));
                        paramsdatas.Add(new SqlParam("@EntryId", System.Data.DbType.Int64, PICKENTRYID));
                        lstmaftersql.Add(new SqlObject(updateDataSql, paramsdatas));
                    }
                    // This batch runs before the after-snapshot pick rows are read, so the second
                    // pass starts from the already reduced values.
                    dtupdateresult1 = DBUtils.ExecuteBatch(ctx, lstmaftersql);
                }
            }
            #endregion
            #region 新增或者反禁用的时候
            // Adds the after-snapshot amounts back with the same grouping, lookup and matching
            // steps as the pass above.
            if (AfterSaveentitys != null && AfterSaveentitys.Count > 0)
            {
                //计算需要调整取料单中度入退数据
                var groupdata = AfterSaveentitys.Where(EntityData => !string.IsNullOrEmpty(EntityData.GetDynamicObjectItemValue("SrcBillType", (string)null)) && EntityData.GetDynamicObjectItemValue("SrcBillType", (string)null).ToString().Equals("SP_PickMtrl")).GroupBy(EntityData => EntityData.GetDynamicObjectItemValue("SrcEntryId", (string)null)).Select(G => new
                {
                    FSRCRNTRYID = G.Key,//退料单据体内码
                    FENTRYID = string.Join(",", G.Select(t => t.GetDynamicObjectItemValue("Id", 0L))),//退料单单据体ID
                    FRNTRYID = G.Select(t => t.GetDynamicObjectItemValue("SrcEntryId", (string)null)).FirstOrDefault().ToString(),
                    BaseQty = G.Sum(t => t.GetDynamicObjectItemValue<decimal>("BaseQty", 0M)),//基本单位数量
                    Qty = G.Sum(t => Convert.ToDecimal(t["Qty"])),//数量
                    SecQty = G.Sum(t => Convert.ToDecimal(t["SecStockQty"]))//辅助数量(入库数量)
                });
                var groupFids = groupdata.Select(itemgroup => itemgroup.FSRCRNTRYID).ToList();

                if (groupFids.Count > 0)
                {
                    //查询来源领料单的需要调整的数据
                    var sql = string.Format(@"SELECT FENTRYID,FSELPRCDRETURNQTY,FBASESELPRCDRETURNQTY,FSECSELPRCDRETURNQTY FROM  T_SP_PICKMTRLDATA 
                                    WHERE FENTRYID IN (SELECT /*+ cardinality(t2 {0})*/ t2.FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) t2)", groupFids.Distinct().Count());
                    var queryParam = new SqlParam("@FID", KDDbType.udt_inttable, groupFids.Distinct().ToArray());
                    var entryData = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, queryParam);
                    //调整取料单中退料数量
                    lstmaftersql = new List<SqlObject>();
                    foreach (var item in entryData)
                    {
                        //取料单退料数量
                        var PICKENTRYID = item["FENTRYID"].ToString();
                        var Qty = Convert.ToDecimal(item["FSELPRCDRETURNQTY"]);
                        var BaseQty = Convert.ToDecimal(item["FBASESELPRCDRETURNQTY"]);
                        var SecQty = Convert.ToDecimal(item["FSECSELPRCDRETURNQTY"]);
                        //退料单数量
                        var sum = groupdata.FirstOrDefault(data => data.FSRCRNTRYID == PICKENTRYID);
                        //重新计算
                        var paramsdatas = new List<SqlParam>();
                        // Continuing the example, 6 read back plus an after-snapshot sum of 6
                        // stores 12, a net change of +2 for a return edited from 4 to 6.
                        paramsdatas.Add(new SqlParam("@Qty", System.Data.DbType.Decimal, Qty + sum.Qty));
                        paramsdatas.Add(new SqlParam("@BaseQty", System.Data.DbType.Decimal, BaseQty + sum.BaseQty));
                        paramsdatas.Add(new SqlParam("@SecQty", System.Data.DbType.Decimal, SecQty + sum.SecQty));
                        paramsdatas.Add(new SqlParam("@EntryId", System.Data.DbType.Int64, PICKENTRYID));
                        lstmaftersql.Add(new SqlObject(updateDataSql, paramsdatas));
                    }
                    // Only this batch's count can turn the result true; an empty after-snapshot
                    // leaves it at 0.
                    dtupdateresult2 = DBUtils.ExecuteBatch(ctx, lstmaftersql);
                }
            }
            #endregion
            // True only when the after-snapshot batch affected rows and the before-snapshot pass,
            // if it ran, did too.
            return (dtupdateresult1 > 0 && dtupdateresult2 > 0);
        }
    }
}
