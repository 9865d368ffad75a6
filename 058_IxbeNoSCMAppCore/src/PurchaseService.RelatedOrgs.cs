/*
 * Five query methods return comma-separated bill ids for material documents. These are subcontract
 * returns, production feeds, production returns, production picks and subcontract picks that trace
 * back to a status-5 production or subcontract order through the business-flow link tables. Each
 * one first collects candidate entry ids and asks IBusinessFlowDataService to load their link
 * instances into session temp tables. It then joins those tables to order, PPBOM, material and
 * document tables, filters the order's finish date and the optional number ranges, and drops the
 * temp tables. The remaining methods query organization business relations, base-data sharing
 * strategy and whether a purchase order is tied to a payment bill, passing string inputs as
 * SqlParam values or through ToIdList and AppendCondition.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseService : IPurchaseService
    {

        /// <summary>
        /// 获取委外退料物料编码
        /// </summary>
        public string GetSubReturnMtrlIdList(Context ctx, DateTime[] dateTimes, string[] proConditions)
        {
            // The start falls back to the SQL Server minimum rather than DateTime.MinValue, so the
            // convert(DATETIME, ...) below can accept the formatted text. DateTime.MaxValue
            // formatted to whole seconds still lies inside the SQL datetime range.
            DateTime beginScrptDate = SqlDateTime.MinValue.Value;
            DateTime endScrptDate = DateTime.MaxValue;
            // A non-empty array must hold at least two dates: index 0 is the start and index 1 is
            // the end. With null or an empty array, the earliest SQL date and MaxValue defaults
            // stand for an open range.
            if (dateTimes != null && dateTimes.Length > 0)
            {
                DateTime scrCondition = dateTimes[0];
                beginScrptDate = dateTimes[0];
                DateTime endCondition = dateTimes[1];
                endScrptDate = dateTimes[1];
            }

            // Collects each matching return bill header FID as a string; the method's result is
            // these values joined by commas.
            List<string> ScrMtrl = new List<string>();
            // The temp tables that LoadInstDatasWithHis creates are dropped before this scope
            // ends, after the query that joins them has run.
            using (new SessionScope())
            {
                // Seed query: subcontract return entries whose FConsome is '0' and whose header
                // has FVmiBusiness = 1. Only these entries have their link instances loaded, so a
                // return bill outside this set cannot appear in the result.
                string replenishSql = @"SELECT T1.FENTRYID
                                FROM T_SUB_RETURNMTRLENTRY T1
                                INNER JOIN T_SUB_RETURNMTRLENTRY_A T2 ON T1.FENTRYID = T2.FENTRYID
                                INNER JOIN T_SUB_RETURNMTRL T3 ON T3.FID = T1.FID 
                                WHERE T2.FConsome='0' and T3.FVmiBusiness=1 ";

                List<long> entryIds = GetEntryIds(ctx, replenishSql);
                // Form id SUB_RETURNMTRL with entity FEntity, so the business-flow lookup starts
                // from subcontract return entries.
                ReadInstDatasWithHisArgs readInstAndHisDataArgs = new ReadInstDatasWithHisArgs("SUB_RETURNMTRL", "FEntity", entryIds.ToArray());
                IBusinessFlowDataService service = ServiceHelper.GetService<IBusinessFlowDataService>();
                // The result names four session temp tables. The query below reads only
                // TmpTableEntry, using its ftid, fttablename and finstanceid columns; all four are
                // dropped afterwards.
                ReadInstDatasWithHisResult tempTableResult = service.LoadInstDatasWithHis(ctx, readInstAndHisDataArgs);
                StringBuilder sb = new StringBuilder();
                // 委外退料
                replenishSql = string.Format(
                    @" select  distinct t7.fid
                            from T_SUB_REQORDER T
                            INNER JOIN T_SUB_REQORDERENTRY T1 ON t1.fid = t.fid                   
                            INNER JOIN T_SUB_PPBOM  T3 ON t3.FSubReqEntryId = t1.fentryid
                            INNER JOIN T_SUB_PPBOMENTRY T4 ON t4.fid = t3.fid
                            inner join t_bd_material tm on tm.fmaterialid=t4.fmaterialid
                            inner join  {0} tb on tb.ftid=t4.fentryid
                            inner join {0} tb2 on tb.finstanceid = tb2.finstanceid
                            inner join T_SUB_RETURNMTRLENTRY t5 on tb2.ftid = t5.fentryid
                            inner join T_SUB_RETURNMTRLENTRY_A t6 on t5.fentryid = t6.fentryid 
                            inner join T_SUB_RETURNMTRL t7 on t5.fid = t7.fid
                            where tb.fttablename = 'T_SUB_PPBOMENTRY'  
                            and tb2.fttablename = 'T_SUB_RETURNMTRLENTRY' 
                            and t1.fstatus=5 and t6.FConsome='0' and t7.FVmiBusiness=1 ", tempTableResult.TmpTableEntry);
                sb.Append(replenishSql);
                // Both bounds are inclusive and compare the order entry's FFINISHDATE.
                // InvariantCulture keeps the yyyy-MM-dd HH:mm:ss text independent of server
                // culture, and whole seconds are kept, so a bound carrying milliseconds is
                // truncated.
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, " and  ( {0} >= convert(DATETIME, '{1:yyyy-MM-dd HH:mm:ss}')) and ({0} <= convert(DateTime, '{2:yyyy-MM-dd HH:mm:ss}') ) ",
                    "t1.FFINISHDATE", beginScrptDate, endScrptDate));

                // proConditions holds pairs of lower and upper bounds: [0] and [1] bound the
                // material number, and [2] and [3] bound the subcontract order bill number. A
                // non-empty array must therefore hold at least four entries. A null or empty bound
                // leaves that side open.
                if (proConditions != null && proConditions.Length > 0)
                {
                    AppendCondition(sb, proConditions[0], proConditions[1], "tm", "fnumber");
                    AppendCondition(sb, proConditions[2], proConditions[3], "t", "fbillno");
                }

                // The query selects t7.fid, and each row is read back through the FID key.
                DynamicObjectCollection dys = DBUtils.ExecuteDynamicObject(ctx, sb.ToString());
                foreach (var item in dys)
                {
                    ScrMtrl.Add(Convert.ToString(item["FID"]));
                }
                //要释放通过该session创建的临时表，否则会出现内存泄漏
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableMasterIds);
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableInst);
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableAmount);
            }
            // When no bill matches, this returns an empty string.
            return string.Join(",", ScrMtrl);
        }

        /// <summary>
        /// 获取生产补料物料编码
        /// </summary>
        public string GetPRDFeedMtrlIdList(Context ctx, DateTime[] dateTimes, string[] proConditions)
        {
            // Same defaults as the subcontract return query: the earliest SQL date and
            // DateTime.MaxValue stand for an unbounded range when no dates are given.
            DateTime beginScrptDate = SqlDateTime.MinValue.Value;
            DateTime endScrptDate = DateTime.MaxValue;
            if (dateTimes != null && dateTimes.Length > 0)
            {
                DateTime scrCondition = dateTimes[0];
                beginScrptDate = dateTimes[0];
                DateTime endCondition = dateTimes[1];
                endScrptDate = dateTimes[1];
            }

            // Collects production feed bill header FIDs.
            List<string> ReplenishMtrl = new List<string>();
            using (new SessionScope())
            {
                // Seed query for production feed entries. Unlike the subcontract return query, the
                // VMI flag is read from the entry (Fentryvmibusiness) rather than from the header.
                string replenishSql = @"SELECT T1.FENTRYID
                                FROM T_PRD_FEEDMTRLDATA T1
                                INNER JOIN T_PRD_FEEDMTRLDATA_Q T2 ON T1.FENTRYID = T2.FENTRYID
                                INNER JOIN T_PRD_FEEDMTRL T3 ON T3.FID = T1.FID 
                                WHERE  T2.FConsome='0' and T1.Fentryvmibusiness=1 ";

                List<long> entryIds = GetEntryIds(ctx, replenishSql);
                // Form id PRD_FeedMtrl, so the link instances are loaded for feed entries.
                ReadInstDatasWithHisArgs readInstAndHisDataArgs = new ReadInstDatasWithHisArgs("PRD_FeedMtrl", "FEntity", entryIds.ToArray());
                IBusinessFlowDataService service = ServiceHelper.GetService<IBusinessFlowDataService>();
                ReadInstDatasWithHisResult tempTableResult = service.LoadInstDatasWithHis(ctx, readInstAndHisDataArgs);
                StringBuilder sb = new StringBuilder();
                // 生产补料
                replenishSql = string.Format(
                    @" select distinct t7.fid
                            from T_PRD_MO T
                            inner join T_PRD_MOENTRY_A T1 on t1.fid=t.fid
                            inner join T_PRD_MOENTRY t2 on  t2.fid=t.fid                     
                            inner join T_PRD_PPBOM t3 on t3.FMOEntryID=t2.fentryid
                            inner join T_PRD_PPBOMENTRY t4 on t4.fid=t3.fid
                            inner join t_bd_material tm on tm.fmaterialid=t4.fmaterialid
                            inner join  {0} tb on tb.ftid=t4.fentryid
                            inner join {0} tb2 on tb.finstanceid = tb2.finstanceid
                            inner join T_PRD_FEEDMTRLDATA t5 on tb2.ftid = t5.fentryid
                            inner join T_PRD_FEEDMTRLDATA_Q t6 on t5.fentryid = t6.fentryid 
                            inner join T_PRD_FEEDMTRL t7 on t5.fid = t7.fid
                            where tb.fttablename = 'T_PRD_PPBOMENTRY' and tb.ffirstnode = 1
                            and tb2.fttablename = 'T_PRD_FEEDMTRLDATA' 
                            and t1.fstatus=5 and t6.FConsome='0' and t5.Fentryvmibusiness=1 ", tempTableResult.TmpTableEntry);
                sb.Append(replenishSql);
                // Inclusive finish-date range on the production order entry, formatted with
                // InvariantCulture as in the other queries.
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, " and  ( {0} >= convert(DATETIME, '{1:yyyy-MM-dd HH:mm:ss}')) and ({0} <= convert(DateTime, '{2:yyyy-MM-dd HH:mm:ss}') ) ",
                    "t1.FFINISHDATE", beginScrptDate, endScrptDate));

                // [0] and [1] bound the material number and [2] and [3] bound the production order
                // bill number, so a non-empty array needs at least four entries.
                if (proConditions != null && proConditions.Length > 0)
                {
                    AppendCondition(sb, proConditions[0], proConditions[1], "tm", "fnumber");
                    AppendCondition(sb, proConditions[2], proConditions[3], "t", "fbillno");
                }

                DynamicObjectCollection dys = DBUtils.ExecuteDynamicObject(ctx, sb.ToString());
                foreach (var item in dys)
                {
                    ReplenishMtrl.Add(Convert.ToString(item["FID"]));
                }
                //要释放通过该session创建的临时表，否则会出现内存泄漏
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableMasterIds);
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableInst);
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableAmount);
            }

            // Comma-joined feed bill FIDs, or an empty string when nothing matches.
            return string.Join(",", ReplenishMtrl);
        }


        /// <summary>
        /// 获取生产退料物料编码
        /// </summary>
        /// <param name="ctx"></param>
        public string GetPRDReturnMtrlIdList(Context ctx, DateTime[] dateTimes, string[] proConditions)
        {
            // No dates means an open range, bounded by the earliest SQL date and
            // DateTime.MaxValue.
            DateTime beginScrptDate = SqlDateTime.MinValue.Value;
            DateTime endScrptDate = DateTime.MaxValue;
            if (dateTimes != null && dateTimes.Length > 0)
            {
                DateTime scrCondition = dateTimes[0];
                beginScrptDate = dateTimes[0];
                DateTime endCondition = dateTimes[1];
                endScrptDate = dateTimes[1];
            }

            // Collects production return bill header FIDs.
            List<string> RetrunNtrl = new List<string>();
            using (new SessionScope())
            {
                // Seed query for production return entries. Both the consumption flag and the
                // entry-level VMI flag come from the _A extension table (T2), and the header is
                // joined through T2.FID.
                string replenishSql = @"SELECT T1.FENTRYID
                                FROM T_PRD_RETURNMTRLENTRY T1
                                INNER JOIN T_PRD_RETURNMTRLENTRY_A T2 ON T1.FENTRYID = T2.FENTRYID
                                INNER JOIN T_PRD_RETURNMTRL T3 ON T3.FID = T2.FID 
                                WHERE T2.FConsome='0' and T2.Fentryvmibusiness=1 ";

                List<long> entryIds = GetEntryIds(ctx, replenishSql);
                // Form id PRD_ReturnMtrl, so link instances start from production return entries.
                ReadInstDatasWithHisArgs readInstAndHisDataArgs = new ReadInstDatasWithHisArgs("PRD_ReturnMtrl", "FEntity", entryIds.ToArray());
                IBusinessFlowDataService service = ServiceHelper.GetService<IBusinessFlowDataService>();
                ReadInstDatasWithHisResult tempTableResult = service.LoadInstDatasWithHis(ctx, readInstAndHisDataArgs);
                StringBuilder sb = new StringBuilder();
                // 生产退料
                replenishSql = string.Format(
                   @" select distinct t7.fid
                            from T_PRD_MO T
                            inner join T_PRD_MOENTRY_A T1 on t1.fid=t.fid
                            inner join T_PRD_MOENTRY t2 on  t2.fid=t.fid                       
                            inner join T_PRD_PPBOM t3 on t3.FMOEntryID=t2.fentryid
                            inner join T_PRD_PPBOMENTRY t4 on t4.fid=t3.fid
                            inner join t_bd_material tm on tm.fmaterialid=t4.fmaterialid
                            inner join  {0} tb on tb.ftid=t4.fentryid
                            inner join {0} tb2 on tb.finstanceid = tb2.finstanceid
                            inner join T_PRD_RETURNMTRLENTRY t5 on tb2.ftid = t5.fentryid
                            inner join T_PRD_RETURNMTRLENTRY_A t6 on t5.fentryid = t6.fentryid 
                            inner join T_PRD_RETURNMTRL t7 on t5.fid = t7.fid
                            where tb.fttablename = 'T_PRD_PPBOMENTRY' and tb.ffirstnode = 1
                            and tb2.fttablename = 'T_PRD_RETURNMTRLENTRY' 
                            and t1.fstatus=5 and t6.FConsome='0' and t6.Fentryvmibusiness=1 ", tempTableResult.TmpTableEntry);
                sb.Append(replenishSql);
                // Inclusive finish-date filter on the production order entry.
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, " and  ( {0} >= convert(DATETIME, '{1:yyyy-MM-dd HH:mm:ss}')) and ({0} <= convert(DateTime, '{2:yyyy-MM-dd HH:mm:ss}') ) ",
                    "t1.FFINISHDATE", beginScrptDate, endScrptDate));


                // Material number bounds come from [0] and [1] and production order number bounds
                // from [2] and [3], so at least four entries are needed once the array is
                // non-empty.
                if (proConditions != null && proConditions.Length > 0)
                {
                    AppendCondition(sb, proConditions[0], proConditions[1], "tm", "fnumber");
                    AppendCondition(sb, proConditions[2], proConditions[3], "t", "fbillno");
                }

                DynamicObjectCollection dys = DBUtils.ExecuteDynamicObject(ctx, sb.ToString());
                foreach (var item in dys)
                {
                    RetrunNtrl.Add(Convert.ToString(item["FID"]));
                }
                //要释放通过该session创建的临时表，否则会出现内存泄漏
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableMasterIds);
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableInst);
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableAmount);
            }
            // Comma-joined return bill FIDs, empty when none matched.
            return string.Join(",", RetrunNtrl);
        }


        /// <summary>
        /// 获取生产领料物料编码
        /// </summary>
        /// <param name="ctx"></param>
        public string GetProReceiveIdList(Context ctx, DateTime[] dateTimes, string[] proConditions)
        {
            // Defaults give an open date range when dateTimes is null or empty.
            DateTime beginScrptDate = SqlDateTime.MinValue.Value;
            DateTime endScrptDate = DateTime.MaxValue;
            if (dateTimes != null && dateTimes.Length > 0)
            {
                DateTime scrCondition = dateTimes[0];
                beginScrptDate = dateTimes[0];
                DateTime endCondition = dateTimes[1];
                endScrptDate = dateTimes[1];
            }

            // Collects production pick bill header FIDs.
            List<string> Mtrl = new List<string>();
            using (new SessionScope())
            {
                // Seed query for production pick entries, filtered on FConsome = '0' and the
                // entry-level VMI flag from the _A table.
                string replenishSql = @"SELECT T1.FENTRYID
                                FROM T_PRD_PICKMTRLDATA T1
                                INNER JOIN T_PRD_PICKMTRL T2 ON T2.FID = T1.FID 
                                INNER JOIN T_PRD_PICKMTRLDATA_A T3 ON T3.FENTRYID = T1.FENTRYID 
                                WHERE T3.FConsome='0' and T3.Fentryvmibusiness=1 ";

                List<long> entryIds = GetEntryIds(ctx, replenishSql);
                // Form id PRD_PickMtrl, so link instances are loaded for pick entries.
                ReadInstDatasWithHisArgs readInstAndHisDataArgs = new ReadInstDatasWithHisArgs("PRD_PickMtrl", "FEntity", entryIds.ToArray());
                IBusinessFlowDataService service = ServiceHelper.GetService<IBusinessFlowDataService>();
                ReadInstDatasWithHisResult tempTableResult = service.LoadInstDatasWithHis(ctx, readInstAndHisDataArgs);
                // Unlike the feed and return queries, picks join a single link row directly. Its
                // source (fsid, fstablename) must be the PPBOM entry and its target (ftid,
                // fttablename) the pick entry, so no second join on finstanceid is needed.
                StringBuilder sb = new StringBuilder();
                //生产领料
                sb.AppendLine(" select distinct t6.fid ");
                sb.AppendLine(" from T_PRD_MO T ");
                sb.AppendLine(" inner join T_PRD_MOENTRY_A T1 on t1.fid=t.fid  ");
                sb.AppendLine(" inner join T_PRD_MOENTRY t2 on  t2.fid=t.fid  ");
                sb.AppendLine(" inner join T_PRD_PPBOM t3 on t3.FMOEntryID=t2.fentryid ");
                sb.AppendLine(" inner join T_PRD_PPBOMENTRY t4 on t4.fid=t3.fid ");
                sb.AppendLine(" inner join t_bd_material tm on tm.fmaterialid=t4.fmaterialid");
                // Only the temp-table name is formatted into this line; the table-name filters are
                // appended on the next line as part of the same join condition.
                sb.AppendLine(string.Format(" inner join  {0} tb on tb.fsid=t4.fentryid  ", tempTableResult.TmpTableEntry));
                sb.AppendLine(" and tb.fttablename='T_PRD_PICKMTRLDATA' and tb.fstablename='T_PRD_PPBOMENTRY' ");
                sb.AppendLine(" inner join T_PRD_PICKMTRLDATA t5 on t5.fentryid=tb.ftid ");
                sb.AppendLine(" inner join T_PRD_PICKMTRL t6 on t5.fid=t6.fid ");
                sb.AppendLine(" inner join T_PRD_PICKMTRLDATA_A t7 on t7.fentryid=t5.fentryid ");
                // The order entry must be in status 5, and the pick entry must be unconsumed with
                // its entry-level VMI flag set.
                sb.AppendLine(" where t1.fstatus=5 and t7.FConsome='0' and t7.Fentryvmibusiness=1 ");
                // Inclusive finish-date range on the production order entry.
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, " and  ( {0} >= convert(DATETIME, '{1:yyyy-MM-dd HH:mm:ss}')) and ({0} <= convert(DateTime, '{2:yyyy-MM-dd HH:mm:ss}') ) ",
                    "t1.FFINISHDATE", beginScrptDate, endScrptDate));

                // [0] and [1] bound the material number and [2] and [3] bound the production order
                // bill number.
                if (proConditions != null && proConditions.Length > 0)
                {
                    AppendCondition(sb, proConditions[0], proConditions[1], "tm", "fnumber");
                    AppendCondition(sb, proConditions[2], proConditions[3], "t", "fbillno");
                }

                DynamicObjectCollection dys = DBUtils.ExecuteDynamicObject(ctx, sb.ToString());
                foreach (var item in dys)
                {
                    Mtrl.Add(Convert.ToString(item["FID"]));
                }
                //要释放通过该session创建的临时表，否则会出现内存泄漏
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableMasterIds);
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableInst);
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableAmount);
            }
            // Comma-joined pick bill FIDs, empty when none matched.
            return string.Join(",", Mtrl);
        }


        /// <summary>
        /// 获取委外领料物料编码
        /// </summary>
        /// <param name="ctx"></param>
        public string GetSubReceiveIdList(Context ctx, DateTime[] dateTimes, string[] proConditions)
        {
            // No dates leaves the range open between the earliest SQL date and DateTime.MaxValue.
            DateTime beginScrptDate = SqlDateTime.MinValue.Value;
            DateTime endScrptDate = DateTime.MaxValue;
            if (dateTimes != null && dateTimes.Length > 0)
            {
                DateTime scrCondition = dateTimes[0];
                beginScrptDate = dateTimes[0];
                DateTime endCondition = dateTimes[1];
                endScrptDate = dateTimes[1];
            }

            // Collects subcontract pick bill header FIDs.
            List<string> Mtrl = new List<string>();
            using (new SessionScope())
            {
                // Seed query for subcontract pick entries. The VMI flag is taken from the header
                // (T2.FVmiBusiness) and the consumption flag from the _A table.
                string replenishSql = @"SELECT T1.FENTRYID
                                FROM T_SUB_PICKMTRLDATA T1
                                INNER JOIN T_SUB_PICKMTRL T2 ON T2.FID = T1.FID 
                                INNER JOIN T_SUB_PICKMTRLDATA_A T3 ON T3.FENTRYID = T1.FENTRYID 
                                WHERE T3.FConsome='0' and T2.FVmiBusiness=1  ";

                List<long> entryIds = GetEntryIds(ctx, replenishSql);
                // Form id SUB_PickMtrl, so link instances are loaded for subcontract pick entries.
                ReadInstDatasWithHisArgs readInstAndHisDataArgs = new ReadInstDatasWithHisArgs("SUB_PickMtrl", "FEntity", entryIds.ToArray());
                IBusinessFlowDataService service = ServiceHelper.GetService<IBusinessFlowDataService>();
                ReadInstDatasWithHisResult tempTableResult = service.LoadInstDatasWithHis(ctx, readInstAndHisDataArgs);
                // Like the production pick query, this uses one direct link row from the
                // subcontract PPBOM entry (source) to the pick entry (target). Order status and
                // finish date come from the subcontract order entry t1.
                StringBuilder sb = new StringBuilder();
                //委外领料单
                sb.AppendLine(" select distinct t6.fid ");
                sb.AppendLine(" from T_SUB_REQORDER T ");
                sb.AppendLine(" INNER JOIN T_SUB_REQORDERENTRY T1 ON t1.fid = t.fid ");
                sb.AppendLine(" INNER JOIN T_SUB_PPBOM  T3 ON t3.FSubReqEntryId = t1.fentryid ");
                sb.AppendLine(" INNER JOIN T_SUB_PPBOMENTRY T4 ON t4.fid = t3.fid ");
                sb.AppendLine(" inner join t_bd_material tm on tm.fmaterialid=t4.fmaterialid");
                sb.AppendLine(string.Format(" inner join  {0} tb on tb.fsid=t4.fentryid  ", tempTableResult.TmpTableEntry));
                sb.AppendLine(" and tb.fttablename='T_SUB_PICKMTRLDATA' and tb.fstablename='T_SUB_PPBOMENTRY' ");
                sb.AppendLine(" inner join T_SUB_PICKMTRLDATA t5 on t5.fentryid=tb.ftid ");
                sb.AppendLine(" inner join T_SUB_PICKMTRL t6 on t5.fid=t6.fid ");
                sb.AppendLine(" inner join T_SUB_PICKMTRLDATA_A t7 on t7.fentryid=t5.fentryid ");
                // Requires an order entry in status 5, an unconsumed pick entry and a pick header
                // with FVmiBusiness = 1.
                sb.AppendLine(" where t1.fstatus=5 and t7.FConsome='0' and t6.FVmiBusiness=1 ");
                // Inclusive finish-date range on the subcontract order entry.
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, " and  ( {0} >= convert(DATETIME, '{1:yyyy-MM-dd HH:mm:ss}')) and ({0} <= convert(DateTime, '{2:yyyy-MM-dd HH:mm:ss}') ) ",
                    "t1.FFINISHDATE", beginScrptDate, endScrptDate));

                // The bill-number range here comes from [4] and [5] rather than [2] and [3], so a
                // non-empty array must hold at least six entries for this method. Entries [2] and
                // [3] are not read.
                if (proConditions != null && proConditions.Length > 0)
                {
                    AppendCondition(sb, proConditions[0], proConditions[1], "tm", "fnumber");
                    AppendCondition(sb, proConditions[4], proConditions[5], "t", "fbillno");
                }

                DynamicObjectCollection dys = DBUtils.ExecuteDynamicObject(ctx, sb.ToString());
                foreach (var item in dys)
                {
                    Mtrl.Add(Convert.ToString(item["FID"]));
                }
                //要释放通过该session创建的临时表，否则会出现内存泄漏
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableMasterIds);
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableInst);
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, tempTableResult.TmpTableAmount);
            }
            // Comma-joined subcontract pick bill FIDs, empty when none matched.
            return string.Join(",", Mtrl);
        }


        /// <summary>
        /// Appends at most one range clause on tableNickName.fieldName, comparing as strings.
        /// Single quotes are doubled first, so a bound such as A'1 is written as 'A''1' inside the
        /// literal. The three branches are mutually exclusive: both bounds give &gt;= and &lt;=,
        /// only the end gives &lt;=, and only the begin gives &gt;=. When both bounds are null or
        /// empty, nothing is appended and that field is not filtered.
        /// </summary>
        private void AppendCondition(StringBuilder sb, string beginCondition, string endConditon, string tableNickName, string fieldName)
        {
            beginCondition = beginCondition == null ? null : beginCondition.Replace("'", "''");
            endConditon = endConditon == null ? null : endConditon.Replace("'", "''");
            if (!string.IsNullOrEmpty(beginCondition) && !string.IsNullOrEmpty(endConditon))
            {
                sb.AppendLine(string.Format(" and  {0}.{1}>='{2}' and  {0}.{1} <='{3}'", tableNickName, fieldName, beginCondition, endConditon));
            }
            if (string.IsNullOrEmpty(beginCondition) && !string.IsNullOrEmpty(endConditon))
            {
                sb.AppendLine(string.Format(" and  {0}.{1} <='{2}'", tableNickName, fieldName, endConditon));
            }
            if (string.IsNullOrEmpty(endConditon) && !string.IsNullOrEmpty(beginCondition))
            {
                sb.AppendLine(string.Format(" and  {0}.{1}>='{2}' ", tableNickName, fieldName, beginCondition));
            }
        }

        /// <summary>
        /// Rebuilds a comma-separated id list so that only parsed long values reach the SQL text.
        /// Pieces are trimmed, and those that fail to parse are dropped. For example, " 12, x,007"
        /// becomes "12,7". When nothing parses, "-1" is returned so the IN (...) list is never
        /// empty.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> safeIds = new List<string>();
            foreach (string id in ids.Split(','))
            {
                long value;
                if (long.TryParse(id.Trim(), out value))
                {
                    safeIds.Add(value.ToString());
                }
            }
            return safeIds.Count == 0 ? "-1" : string.Join(",", safeIds);
        }

        #region IDependService接口实现

        /// <summary>
        /// 获取指定基础资料类型关联相关记录数量，此基础资料记录数量，即有关联关系的组织的数量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="brTypeid">业务关系类型标识</param>
        /// <returns>此基础资料记录数量，即有关联关系的组织的数量</returns>
        public long GetRelatedNumByBrType(Context ctx, string brTypeid)
        {
            // Returns 0 both for a missing type id and when no rows are counted.
            long num = 0;
            if (string.IsNullOrEmpty(brTypeid))
            {
                return num;
            }
            // The type id travels as a parameter, never as SQL text.
            SqlParam param = new SqlParam("@FBRTYPEID", KDDbType.String, brTypeid);
            // Counts relation entry rows (one per related organization) over all relations of this
            // business relation type.
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, "SELECT count(*) FROM T_ORG_BIZRELATIONENTRY WHERE FBIZRELATIONID in (select FBIZRELATIONID FROM T_ORG_BIZRELATION WHERE FBRTYPEID = @FBRTYPEID)", param))
            {
                if (reader.Read())
                {
                    // If the value does not parse, TryParse sets num to 0, so the method still
                    // returns 0.
                    long.TryParse(reader[0].ToString(), out num);
                }
                reader.Close();
            }
            return num;
        }


        /// <summary>
        /// 获取指定基础数据字段类型通过一个组织带出那些组织的列表，返回这些组织的FID集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">组织的FID</param>
        /// <param name="brTypeid">业务关系类型标识</param>
        /// <returns>FID集合</returns>
        public List<long> GetRelatedOrgIdListByOrgIdAndBrType(Context ctx, string orgId, string brTypeid)
        {
            //返回空表示错误
            if (string.IsNullOrEmpty(orgId) || string.IsNullOrEmpty(brTypeid))
            {
                // A null result means the inputs were missing, which callers can tell apart from
                // an empty list meaning no related organization.
                return null;
            }
            // orgId may hold several comma-separated ids. ToIdList reduces it to numeric ids
            // before it enters the IN list, and the type id stays a parameter. The query selects
            // FOrgId from the relation entries whose FRELATIONORGID is one of the given
            // organizations.
            string sqlWhere = string.Format(@"select t1.FOrgId as FID from t_org_bizrelation t 
                    inner join t_org_bizrelationentry t1 on t.fbizrelationid=t1.fbizrelationid 
                    where t.fbrtypeid=@FBRTYPEID and t1.FRELATIONORGID in ({0}) ",
                   ToIdList(orgId)
                   );
            SqlParam param = new SqlParam("@FBRTYPEID", KDDbType.String, brTypeid);
            DynamicObjectCollection dys = DBUtils.ExecuteDynamicObject(ctx, sqlWhere, null, null, CommandType.Text, param);
            // Without DISTINCT in the query, an organization found through several matching
            // relation entries appears more than once.
            List<long> orgIdList = new List<long>();
            foreach (var item in dys)
            {
                orgIdList.Add(Convert.ToInt64(item["FID"]));
            }
            return orgIdList;
        }

        /// <summary>
        /// 获取指定基础数据字段类型通过一个组织带出那些组织的列表，返回这些组织的FID集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgIds">组织的FID</param>
        /// <param name="brTypeid">业务关系类型标识</param>
        /// <returns>FID集合</returns>
        public List<long> GetDefaultRelatedOrgIdListByOrgIdAndBrType(Context ctx, string orgIds, string brTypeid)
        {
            //返回空表示错误
            if (string.IsNullOrEmpty(orgIds) || string.IsNullOrEmpty(brTypeid))
            {
                // A null result signals missing inputs, just as in
                // GetRelatedOrgIdListByOrgIdAndBrType.
                return null;
            }
            //获取默认分配组织
            string sqlWhere = string.Format(@"select t1.FOrgId as FID from t_org_bizrelation t 
                    inner join t_org_bizrelationentry t1 on t.fbizrelationid=t1.fbizrelationid 
                    where t.fbrtypeid=@FBRTYPEID and t1.FISDEFAULT ='1' and t1.FRELATIONORGID in ({0})  ",
                   ToIdList(orgIds));
            SqlParam param = new SqlParam("@FBRTYPEID", KDDbType.String, brTypeid);
            DynamicObjectCollection dys = DBUtils.ExecuteDynamicObject(ctx, sqlWhere, null, null, CommandType.Text, param);
            // Holds one FOrgId per matching row, converted with Convert.ToInt64.
            List<long> orgIdList = new List<long>();
            foreach (var item in dys)
            {
                orgIdList.Add(Convert.ToInt64(item["FID"]));
            }
            return orgIdList;
        }

        /// <summary>
        /// 指定基础资料类型是否关联
        /// </summary>
        /// <param name="ctx">ctx 上下文</param>
        /// <param name="brTypeid">业务关系类型标识</param>
        /// <returns>布尔值表示是否已设置关联</returns>
        public bool HasSetRelateBRType(Context ctx, string brTypeid)
        {
            // Counts relation headers of the given type. Any count above zero means a relation of
            // that type has been set up.
            string sqlWhere = "select count(*) from t_org_bizrelation t where t.fbrtypeid=@FBRTYPEID ";
            SqlParam param = new SqlParam("@FBRTYPEID", KDDbType.String, brTypeid);
            // ExecuteScalar is given 0 as its default value, so the method answers false unless a
            // positive count is returned.
            int isSet = DBUtils.ExecuteScalar<int>(ctx, sqlWhere, 0, param);
            return isSet != 0;
        }


        /// <summary>
        /// 指定基础资料类型是否为共享
        /// </summary>
        /// <param name="ctx">ctx 上下文</param>
        /// <param name="baseDataTypeId">元数据中的基础资料类型唯一标识</param>
        /// <returns>布尔值表示是否共享</returns>
        public bool IsBaseDataShare(Context ctx, string baseDataTypeId)
        {
            //DataShare 枚举数据与数据库值：1-共享1 2-共享2 3-三方共享 ，原共享全局共享，新版本已经统一，我们判断如果是共享的话，那么给值为1
            int isShare = 1;
            // The strategy value is a fixed integer formatted into the SQL, while the caller's
            // type id is passed as a parameter. The result is true when at least one base-data
            // type row with that id carries this strategy.
            string sqlWhere = string.Format("SELECT COUNT(1) FROM T_META_BASEDATATYPE WHERE FBASEDATATYPEID= @FBASEDATATYPEID AND FSTRATEGYTYPE= {0} ",
                 isShare);
            SqlParam param = new SqlParam("@FBASEDATATYPEID", KDDbType.String, baseDataTypeId);
            return DBUtils.ExecuteScalar<int>(ctx, sqlWhere, 0, param) > 0;
        }


        #endregion


        /// <summary>
        /// 判断此订单是否关联应付款单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orderId">订货清单Id</param>
        /// <returns>true：关联；false：未关联</returns>
        public bool IsRelatePayBill(Context ctx, long orderId)
        {
            // Although b and c are left-joined, the WHERE test on c.Fcancelstatus = 'A' discards
            // rows without a payment bill. A row therefore exists only when a payment bill entry
            // whose bill has Fcancelstatus 'A' references this order id in fassbillid.
            string sqlSearch = @" select * from  T_AP_ASSPURCHASEORDER a left join T_AP_PAYBILLENTRY b on a.fentryid=b.fentryid
             left join T_AP_PAYBILL c on b.fid=c.fid where c.Fcancelstatus='A' and a.fassbillid =@fassbillid ";
            // The order id is bound as an Int64 parameter named to match @fassbillid in the query.
            SqlParam param = new SqlParam("@fassbillid", Kingdee.BOS.KDDbType.Int64, orderId);
            // Only the presence of a first row is checked. The using block disposes the reader on
            // both return paths.
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sqlSearch, param))
            {
                if (reader.Read())
                {
                    return true;
                }
                return false;
            }
        }

    }
}
