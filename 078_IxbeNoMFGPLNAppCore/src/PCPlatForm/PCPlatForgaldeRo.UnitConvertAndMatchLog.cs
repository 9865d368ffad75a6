/*
 * Builds unit-conversion requests from supply rows, and reads and updates the
 * T_PRD_PMMatchDetailLog tables. Each pair of methods is split by order type: 'A' rows go with
 * T_PRD_PPBOMENTRY and 'B' rows with T_SUB_PPBOMENTRY. The two unit-conversion methods gather one
 * request per distinct supply id and send the whole set to BDService in one call. The read methods
 * return the confirm-use-rate flag of log rows for a list of ids. The two update methods queue
 * MERGE statements and send them in one ExecuteBatch call, and each method skips the database when
 * its input list is empty.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.PCPlatForm
{
    public partial class PCPlatForgaldeRo : IPCPlatForgaldeRo
    {
        /// <summary>
        /// 获取单位换算列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplyDatas"></param>
        /// <returns>key:供应关系主键Id,供应早欢算率实体</returns>
        public Dictionary<long, UnitConvert> GetSupplyUnitConvertRateList(Context ctx, List<DynamicObject> supplyDatas)
        {
            // Stays empty and is returned as is when no request is built, so BDService is not
            // called for an empty input.
            var unitConvertRateList = new Dictionary<long, UnitConvert>();//返回结果
            var unitConvertRate = new List<GetUnitConvertRateArgs>();
            foreach (var supplyData in supplyDatas)
            {
                // Ids already queued are read again from the request list on each pass, so a
                // repeated supply id keeps only its first row; for ids 10, 10, 11 two requests are
                // built, for 10 and 11. A row missing the field reads as 0, so all such rows share
                // a single request.
                var processedIds = unitConvertRate.Select(s => s.PrimaryKey).ToList();
                // Keyed on the supply entry id here, where GetPlOrderSupplyUnitConvertRateList
                // keys on INCOMSUPPLYID.
                var supplyId = supplyData.GetDynamicValue<long>("INCOMSUPPLYENTRYID", 0);
                if (processedIds.Contains(supplyId))//已经处理过的供应关系，跳过
                {
                    continue;
                }
                var materialId = supplyData.GetDynamicValue<long>("INCOMMTRLID_Id", 0);
                // The material object supplies the master id and the MaterialBase rows. The source
                // unit is the base unit of the first MaterialBase row and the target unit is the
                // supply row's own unit, so the rate asked for converts from the material's base
                // unit into the supply unit.
                var materialData = supplyData.GetDynamicValue<DynamicObject>("INCOMMTRLID");
                var materialMasterId = materialData.GetDynamicValue<long>("MSTERID", 0);
                var materialBaseData = materialData.GetDynamicValue<DynamicObjectCollection>("MaterialBase");
                unitConvertRate.Add(new GetUnitConvertRateArgs
                {
                    PrimaryKey = supplyId,//供应关系主键，不明确的单位换算可以同步当前供应关系主键进行单位换算
                    MaterialId = materialId,//物料id
                    MasterId = materialMasterId,//物料主数据id
                    SourceUnitId = materialBaseData.FirstOrDefault().GetDynamicValue<long>("BaseUnitId_Id", 0),//单据体上源单位id
                    DestUnitId = supplyData.GetDynamicValue<long>("INCONSUPPLYUNITID_Id", 0)//单据体上目标单位id							
                });
            }
            // All requests go to BDService in a single call, and its dictionary replaces the empty
            // one.
            if (unitConvertRate.Count > 0)
            {
                unitConvertRateList = AppServiceContext.BDService.GetUnitConvertRateList(ctx, unitConvertRate);
            }
            return unitConvertRateList;
        }

        /// <summary>
        /// 生计划订单获取单位换算列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplyDatas"></param>
        /// <returns>key:供应关系主键Id,供应早欢算率实体</returns>
        public Dictionary<long, UnitConvert> GetPlOrderSupplyUnitConvertRateList(Context ctx, List<DynamicObject> supplyDatas)
        {
            // Same steps as GetSupplyUnitConvertRateList except that rows are keyed and
            // deduplicated on INCOMSUPPLYID instead of INCOMSUPPLYENTRYID, so several entries
            // under one supply id yield a single request taken from the first of them.
            var unitConvertRateList = new Dictionary<long, UnitConvert>();//返回结果
            var unitConvertRate = new List<GetUnitConvertRateArgs>();
            foreach (var supplyData in supplyDatas)
            {
                var processedIds = unitConvertRate.Select(s => s.PrimaryKey).ToList();
                var supplyId = supplyData.GetDynamicValue<long>("INCOMSUPPLYID", 0);
                if (processedIds.Contains(supplyId))//已经处理过的供应关系，跳过
                {
                    continue;
                }
                var materialId = supplyData.GetDynamicValue<long>("INCOMMTRLID_Id", 0);
                var materialData = supplyData.GetDynamicValue<DynamicObject>("INCOMMTRLID");
                var materialMasterId = materialData.GetDynamicValue<long>("MSTERID", 0);
                var materialBaseData = materialData.GetDynamicValue<DynamicObjectCollection>("MaterialBase");
                unitConvertRate.Add(new GetUnitConvertRateArgs
                {
                    PrimaryKey = supplyId,//供应关系主键，不明确的单位换算可以同步当前供应关系主键进行单位换算
                    MaterialId = materialId,//物料id
                    MasterId = materialMasterId,//物料主数据id
                    SourceUnitId = materialBaseData.FirstOrDefault().GetDynamicValue<long>("BaseUnitId_Id", 0),//单据体上源单位id
                    DestUnitId = supplyData.GetDynamicValue<long>("INCONSUPPLYUNITID_Id", 0)//单据体上目标单位id							
                });
            }
            if (unitConvertRate.Count > 0)
            {
                unitConvertRateList = AppServiceContext.BDService.GetUnitConvertRateList(ctx, unitConvertRate);
            }
            return unitConvertRateList;
        }

        /// <summary>
        /// 获取生成计划单使用率相关数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moEntryIds"></param>
        /// <returns></returns>
        public List<DynamicObject> GetPrdPPBOMConfirmUseRateDatas(Context ctx, List<long> moEntryIds)
        {
            // Returned both for an empty id list and for a query that finds nothing, so callers
            // receive a list from either early exit.
            var dyData = new List<DynamicObject>();
            if (ListUtils.IsEmpty(moEntryIds))
            {
                return dyData;
            }
            // Reads each log row of order type 'A' whose FMOENTRYID is in the given ids, with
            // FPPBOMENTRYID and the FCONFIRMUSERATE flag from the _A table joined on FENTRYID; a
            // log row without an _A row is left out by the inner join. The same distinct id set
            // feeds both the cardinality count and the table parameter, so the two agree.
            var sql = string.Format(
 $@"SELECT T.FMOENTRYID,T.FPPBOMENTRYID,T1.FCONFIRMUSERATE AS CONFIRMUSERATE FROM T_PRD_PMMatchDetailLog T 
INNER JOIN T_PRD_PMMatchDetailLog_A T1 ON T.FENTRYID=T1.FENTRYID
INNER JOIN {StringUtils.GetSqlWithCardinality(moEntryIds.Distinct().Count(), "@MOENTRYIDS", 1, true)} TT ON T.FMOENTRYID=TT.FID 
WHERE T.FSELORDERTYPE='A' ");
            var paraLst = new List<SqlParam>
            {
                new SqlParam("@MOENTRYIDS", KDDbType.udt_inttable, moEntryIds.Distinct().ToArray()),
            };
            var ret = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, paraLst.ToArray());
            if (ListUtils.IsEmpty(ret))
            {
                return dyData;
            }
            return ret.ToList();
        }

        /// <summary>
        /// 获取委外生成计划单使用率相关数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subEntryIds"></param>
        /// <returns></returns>
        public List<DynamicObject> GetSubPPBOMConfirmUseRateDatas(Context ctx, List<long> subEntryIds)
        {
            // Mirror of GetPrdPPBOMConfirmUseRateDatas: the ids are again matched against
            // FMOENTRYID, and only the order type filter changes, to 'B'.
            var dyData = new List<DynamicObject>();
            if (ListUtils.IsEmpty(subEntryIds))
            {
                return dyData;
            }
            var sql = string.Format(
 $@"SELECT T.FMOENTRYID,T.FPPBOMENTRYID,T1.FCONFIRMUSERATE AS CONFIRMUSERATE FROM T_PRD_PMMatchDetailLog T 
INNER JOIN T_PRD_PMMatchDetailLog_A T1 ON T.FENTRYID=T1.FENTRYID
INNER JOIN {StringUtils.GetSqlWithCardinality(subEntryIds.Distinct().Count(), "@SUBENTRYIDS", 1, true)} TT ON T.FMOENTRYID=TT.FID 
WHERE T.FSELORDERTYPE='B' ");
            var paraLst = new List<SqlParam>
            {
                new SqlParam("@SUBENTRYIDS", KDDbType.udt_inttable, subEntryIds.Distinct().ToArray()),
            };
            var ret = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, paraLst.ToArray());
            if (ListUtils.IsEmpty(ret))
            {
                return dyData;
            }
            return ret.ToList();
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="prdPPBomEntryIds"></param>
        /// <param name="subPPBomEntryIds"></param>
        public void UpdateAdjustPMMatchDetailLog(Context ctx, List<long> prdPPBomEntryIds, List<long> subPPBomEntryIds)
        {
            // Collects two statements per non-empty list, so both order types go to the database
            // in a single ExecuteBatch call.
            var stmtList = new List<KeyValuePair<string, List<SqlParam>>>();
            if (!ListUtils.IsEmpty(prdPPBomEntryIds))
            {
                // Copies FUSERATE, FMUSTQTY and FBASEMUSTQTY from each listed T_PRD_PPBOMENTRY row
                // onto the type 'A' log rows that point to it through FPPBOMENTRYID; log rows for
                // entries not in the list are untouched.
                var sql = string.Format(
 $@"MERGE INTO T_PRD_PMMatchDetailLog U1
USING
(SELECT T.FENTRYID,T1.FUSERATE AS PPUSERATE,T1.FMUSTQTY AS PPMUSTQTY,T1.FBASEMUSTQTY AS PPBASEMUSTQTY FROM T_PRD_PMMatchDetailLog T
INNER JOIN T_PRD_PPBOMENTRY T1 ON T.FPPBOMENTRYID=T1.FENTRYID 
INNER JOIN {StringUtils.GetSqlWithCardinality(prdPPBomEntryIds.Distinct().Count(), "@PRDPPBOMENTRYIDS", 1, true)} TT ON T1.FENTRYID=TT.FID
WHERE T.FSELORDERTYPE='A'
) U2 ON U1.FENTRYID=U2.FENTRYID
WHEN MATCHED THEN 
UPDATE SET U1.FUSERATE=U2.PPUSERATE,U1.FMUSTQTY=U2.PPMUSTQTY,U1.FBASEMUSTQTY=U2.PPBASEMUSTQTY ");
                var paraLst = new List<SqlParam>
                {
                    new SqlParam("@PRDPPBOMENTRYIDS", KDDbType.udt_inttable, prdPPBomEntryIds.Distinct().ToArray()),
                };
                stmtList.Add(new KeyValuePair<string, List<SqlParam>>(sql, paraLst));
                // Sets the confirm flag to '2' only where the log row's FUSERATE equals the
                // entry's. This statement is queued after the copy above, so when the batch runs
                // them in that order the two rates match for every row just updated unless one is
                // NULL, as SQL equality on NULL is not true.
                var sql1 = string.Format(
 $@"MERGE INTO T_PRD_PMMatchDetailLog_A U1
USING
(SELECT T.FENTRYID,T2.FCONFIRMUSERATE FROM T_PRD_PMMatchDetailLog T
INNER JOIN T_PRD_PMMatchDetailLog_A T2 ON T.FENTRYID=T2.FENTRYID
INNER JOIN T_PRD_PPBOMENTRY T1 ON T.FPPBOMENTRYID=T1.FENTRYID 
INNER JOIN {StringUtils.GetSqlWithCardinality(prdPPBomEntryIds.Distinct().Count(), "@PRDPPBOMENTRYIDS1", 1, true)} TT ON T1.FENTRYID=TT.FID
WHERE T.FSELORDERTYPE='A' AND T.FUSERATE=T1.FUSERATE
) U2 ON U1.FENTRYID=U2.FENTRYID
WHEN MATCHED THEN 
UPDATE SET U1.FCONFIRMUSERATE='2' ");//更新确认为：1-未确认, 用量：2-确认用量
                var paraLst1 = new List<SqlParam>
                {
                    new SqlParam("@PRDPPBOMENTRYIDS1", KDDbType.udt_inttable, prdPPBomEntryIds.Distinct().ToArray()),
                };
                stmtList.Add(new KeyValuePair<string, List<SqlParam>>(sql1, paraLst1));
            }
            if (!ListUtils.IsEmpty(subPPBomEntryIds))
            {
                // Same copy as the 'A' branch, but reading T_SUB_PPBOMENTRY and limited to log
                // rows of order type 'B'.
                var sql = string.Format(
 $@"MERGE INTO T_PRD_PMMatchDetailLog U1
USING
(SELECT T.FENTRYID,T1.FUSERATE AS PPUSERATE,T1.FMUSTQTY AS PPMUSTQTY,T1.FBASEMUSTQTY AS PPBASEMUSTQTY FROM T_PRD_PMMatchDetailLog T
INNER JOIN T_SUB_PPBOMENTRY T1 ON T.FPPBOMENTRYID=T1.FENTRYID 
INNER JOIN {StringUtils.GetSqlWithCardinality(subPPBomEntryIds.Distinct().Count(), "@SUBPPBOMENTRYIDS", 1, true)} TT ON T1.FENTRYID=TT.FID
WHERE T.FSELORDERTYPE='B'
) U2 ON U1.FENTRYID=U2.FENTRYID
WHEN MATCHED THEN 
UPDATE SET U1.FUSERATE=U2.PPUSERATE,U1.FMUSTQTY=U2.PPMUSTQTY,U1.FBASEMUSTQTY=U2.PPBASEMUSTQTY ");
                var paraLst = new List<SqlParam>
                {
                    new SqlParam("@SUBPPBOMENTRYIDS", KDDbType.udt_inttable, subPPBomEntryIds.Distinct().ToArray()),
                };
                stmtList.Add(new KeyValuePair<string, List<SqlParam>>(sql, paraLst));

                // Same rate-equality confirm step as the 'A' branch, for type 'B' rows joined to
                // T_SUB_PPBOMENTRY.
                var sql1 = string.Format(
 $@"MERGE INTO T_PRD_PMMatchDetailLog_A U1
USING
(SELECT T.FENTRYID,T2.FCONFIRMUSERATE FROM T_PRD_PMMatchDetailLog T
INNER JOIN T_PRD_PMMatchDetailLog_A T2 ON T.FENTRYID=T2.FENTRYID
INNER JOIN T_SUB_PPBOMENTRY T1 ON T.FPPBOMENTRYID=T1.FENTRYID 
INNER JOIN {StringUtils.GetSqlWithCardinality(subPPBomEntryIds.Distinct().Count(), "@SUBPPBOMENTRYIDS1", 1, true)} TT ON T1.FENTRYID=TT.FID
WHERE T.FSELORDERTYPE='B' AND T.FUSERATE=T1.FUSERATE
) U2 ON U1.FENTRYID=U2.FENTRYID
WHEN MATCHED THEN 
UPDATE SET U1.FCONFIRMUSERATE='2' ");//更新确认为：1-未确认, 用量：2-确认用量
                var paraLst1 = new List<SqlParam>
                {
                    new SqlParam("@SUBPPBOMENTRYIDS1", KDDbType.udt_inttable, subPPBomEntryIds.Distinct().ToArray()),
                };
                stmtList.Add(new KeyValuePair<string, List<SqlParam>>(sql1, paraLst1));
            }
            // Either non-empty list has added two statements above, so the batch sent here is
            // never empty.
            if (!ListUtils.IsEmpty(prdPPBomEntryIds) || !ListUtils.IsEmpty(subPPBomEntryIds))
            {
                AppServiceContext.DbUtils.ExecuteBatch(ctx, stmtList);
            }
        }

        /// <summary>
        /// 更新PMMatchDetailLog表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="prdPPBomEntryIds"></param>
        /// <param name="subPPBomEntryIds"></param>
        public void UpdatePMMatchDetailLog(Context ctx, List<long> prdPPBomEntryIds, List<long> subPPBomEntryIds)
        {
            // Unlike UpdateAdjustPMMatchDetailLog, this sets the confirm flag to '2' on every log
            // row of the matching order type whose FPPBOMENTRYID is listed, with no comparison of
            // use rates and no copy of quantities.
            var stmtList = new List<KeyValuePair<string, List<SqlParam>>>();
            if (!ListUtils.IsEmpty(prdPPBomEntryIds))
            {
                // The source query joins the _A table to pick the log rows, so only log rows that
                // have an _A row are updated.
                var sql = string.Format(
 $@"MERGE INTO T_PRD_PMMatchDetailLog_A U1
USING
(SELECT T.FENTRYID,T1.FCONFIRMUSERATE FROM T_PRD_PMMatchDetailLog T
INNER JOIN T_PRD_PMMatchDetailLog_A T1 ON T.FENTRYID=T1.FENTRYID
INNER JOIN {StringUtils.GetSqlWithCardinality(prdPPBomEntryIds.Distinct().Count(), "@PRDPPBOMENTRYIDS", 1, true)} TT ON T.FPPBOMENTRYID=TT.FID
WHERE T.FSELORDERTYPE='A'
) U2 ON U1.FENTRYID=U2.FENTRYID
WHEN MATCHED THEN 
UPDATE SET U1.FCONFIRMUSERATE='2' ");//更新确认为：1-未确认, 用量：2-确认用量
                var paraLst = new List<SqlParam>
                {
                    new SqlParam("@PRDPPBOMENTRYIDS", KDDbType.udt_inttable, prdPPBomEntryIds.Distinct().ToArray()),
                };
                stmtList.Add(new KeyValuePair<string, List<SqlParam>>(sql, paraLst));
            }
            if (!ListUtils.IsEmpty(subPPBomEntryIds))
            {
                // Same flag update for type 'B' rows; the parameter name can repeat the one above
                // because each statement carries its own parameter list.
                var sql = string.Format(
 $@"MERGE INTO T_PRD_PMMatchDetailLog_A U1
USING
(SELECT T.FENTRYID,T1.FCONFIRMUSERATE FROM T_PRD_PMMatchDetailLog T
INNER JOIN T_PRD_PMMatchDetailLog_A T1 ON T.FENTRYID=T1.FENTRYID
INNER JOIN {StringUtils.GetSqlWithCardinality(subPPBomEntryIds.Distinct().Count(), "@SUBPPBOMENTRYIDS", 1, true)} TT ON T.FPPBOMENTRYID=TT.FID
WHERE T.FSELORDERTYPE='B'
) U2 ON U1.FENTRYID=U2.FENTRYID
WHEN MATCHED THEN 
UPDATE SET U1.FCONFIRMUSERATE='2' ");//更新确认为：1-未确认, 用量：2-确认用量
                var paraLst = new List<SqlParam>
                {
                    new SqlParam("@SUBPPBOMENTRYIDS", KDDbType.udt_inttable, subPPBomEntryIds.Distinct().ToArray()),
                };
                stmtList.Add(new KeyValuePair<string, List<SqlParam>>(sql, paraLst));
            }
            // Runs only when a branch above queued a statement, so ExecuteBatch never receives an
            // empty list.
            if (!ListUtils.IsEmpty(prdPPBomEntryIds) || !ListUtils.IsEmpty(subPPBomEntryIds))
            {
                AppServiceContext.DbUtils.ExecuteBatch(ctx, stmtList);
            }
        }
    }
}
