/*
 * Moves log rows between live tables and their backup tables for the stock organizations listed in
 * a temp table: the restore method copies rows from T_STK_STKBALOCCURLOGBAK back into
 * T_STK_STKBALOCCURLOG, and the backup method copies rows from T_STK_STKBALRESULTLOG into
 * T_STK_STKBALRESULTLOGBAK. Each method first checks a date rule for every temp-table row and
 * marks the matching entry in rets as failed when it breaks. It then builds an org filter from the
 * orgs still marked successful and writes a per-org row count into their success message. Finally
 * it queues delete, paged insert/delete and reindex statements and runs them together in one
 * ExecuteBatchWithTime call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Resource;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App.Utils;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
	public partial class StockCloseService : IStockCloseService
	{

		/// <summary>
		/// 恢复余额
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="tempTableName">临时表名</param>
		/// <param name="tmpDataCount">临时表记录数</param>
		/// <param name="rets">组织操作结果集合</param>
		private List<long> RestoreBalOccurLog(Context ctx, string tempTableName, int tmpDataCount, List<StockOrgOperateResult> rets)
		{
			string errInfo = ResManager.LoadKDString("还原数据失败，执行日期不能大于最近备份日期！", "004001030029630", SubSystemType.SCM, new object[0]);
			string noBackupYetMsg = ResManager.LoadKDString("还原数据失败，还未执行过备份操作。", "004001030029627", SubSystemType.SCM, new object[0]);
			string errMsg = "";
			// The temp table holds one row per org, with FORGID, FACTIONDATE and FLASTBACKDATE;
			// the backup method also reads FLASTCLOSEDATE and FCOMPDATE from it.
			string sql = string.Format("select * from {0} ", tempTableName);
			DateTime date;
			using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql))
			{
				while (dataReader.Read())
				{
					// Reset for each row so that one org's error does not carry over to the next
					// org.
					errMsg = "";
					date = Convert.ToDateTime(dataReader["FACTIONDATE"]);
					// A null FLASTBACKDATE means the org was never backed up, so restore is
					// refused. Otherwise the action date must not be later than the last backup
					// date: an action date one day after it fails, and an equal date passes.
					if (!(dataReader["FLASTBACKDATE"] is DBNull))
					{
						if (date > Convert.ToDateTime(dataReader["FLASTBACKDATE"]))
						{
							errMsg = errInfo;
						}
					}
					else
					{
						errMsg = noBackupYetMsg;
					}
					if (!string.IsNullOrWhiteSpace(errMsg))
					{
						// First throws if rets has no entry for this org. If the org appears twice
						// in the temp table, it gets two error messages.
						StockOrgOperateResult stockOrgOperateResult = rets.First((StockOrgOperateResult p) => p.StockOrgID == Convert.ToInt64(dataReader["FORGID"]));
						stockOrgOperateResult.OperateSuccess = false;
						stockOrgOperateResult.ErrInfo.Add(new OperateErrorInfo
						{
							ErrMsg = errMsg
						});
					}
				}
				dataReader.Close();
			}
			// The successful orgs are taken from rets, not from the temp table, so an entry
			// already failed before this call is left out.
			List<long> successOrgIds = rets.Where((StockOrgOperateResult p) => p.OperateSuccess).Select((StockOrgOperateResult p) => p.StockOrgID).ToList();
			if (successOrgIds.Count < 1)
			{
				// The method returns null rather than an empty list when no org passed, so callers
				// must check for null.
				return null;
			}
			string orgIdFilter = "";
			bool usingFn = false;
			// Fewer than 10 IDs are inlined as literals, for example "101,102". A larger list
			// becomes a subquery that splits the @FID table parameter, with a cardinality hint set
			// to the distinct count.
			if (successOrgIds.Count < 10)
			{
				orgIdFilter = string.Join(",", successOrgIds.Distinct());
			}
			else
			{
				orgIdFilter = string.Format(" SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ", successOrgIds.Distinct().Count());
				usingFn = true;
			}
			List<SqlParam> sqlParams = new List<SqlParam>();
			if (usingFn)
			{
				// The same sqlParams list is passed to every queued statement, including the ones
				// that have no @FID.
				sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, successOrgIds.Distinct().ToArray()));
			}
			long totalCount = 0L;
			// Counts, per org, the backup rows created on or after that org's FACTIONDATE; the
			// delete and insert statements below use the same join and filter.
			sql = string.Format("SELECT /*+ cardinality(T1 {0})*/ COUNT(1) FCOUNT,T0.FSTOCKORGID FORGID\r\nFROM T_STK_STKBALOCCURLOGBAK T0 INNER JOIN {1} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FCREATETIME >= T1.FACTIONDATE\r\nWHERE T0.FSTOCKORGID IN ({2}) GROUP BY T0.FSTOCKORGID ", tmpDataCount, tempTableName, orgIdFilter);
			// errMsg is reused here as the success format string, where {0} is the org's restored
			// row count.
			errMsg = ResManager.LoadKDString("还原数据成功，共还原了{0}条数据！", "004001030029628", SubSystemType.SCM, new object[0]);
			Dictionary<long, long> orgCounts = new Dictionary<long, long>();
			long count;
			using (IDataReader countReader = DBUtils.ExecuteReader(ctx, sql, sqlParams))
			{
				while (countReader.Read())
				{
					count = Convert.ToInt64(countReader["FCOUNT"]);
					totalCount += count;
					orgCounts[Convert.ToInt64(countReader["FORGID"])] = count;
				}
				countReader.Close();
			}
			foreach (StockOrgOperateResult item in rets)
			{
				if (successOrgIds.Contains(item.StockOrgID))
				{
					long orgCount = 0L;
					// An org with no matching backup rows gets 0 from TryGetValue and is still
					// reported as a success with a count of zero.
					orgCounts.TryGetValue(item.StockOrgID, out orgCount);
					// The success messages are added now, before any data statement has run; the
					// database is changed only by the batch at the end.
					item.OperateSuccess = true;
					item.ErrInfo.Add(new OperateErrorInfo
					{
						ErrMsg = string.Format(errMsg, orgCount)
					});
				}
			}
			List<SqlObject> sqlObjects = new List<SqlObject>();
			// Removes live rows whose FID is about to be restored, so that the inserts below do
			// not create duplicate FIDs.
			sql = string.Format("DELETE FROM T_STK_STKBALOCCURLOG WHERE FID IN (SELECT /*+ cardinality(T1 {0})*/ T0.FID\r\nFROM T_STK_STKBALOCCURLOGBAK T0 INNER JOIN {1} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FCREATETIME >= T1.FACTIONDATE\r\nWHERE T0.FSTOCKORGID IN ({2}))", tmpDataCount, tempTableName, orgIdFilter);
			sqlObjects.Add(new SqlObject(sql, sqlParams));
			long pageSize = 0L;
			long pageRowCount = 0L;
			// Turns totalCount into a number of passes (pageSize) and a number of rows per pass
			// (pageRowCount).
			GetStkDataOperatePageInfo(ctx, totalCount, out pageSize, out pageRowCount);
			// These table-wide counts only decide which form of the delete each pass uses.
			long logCount = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_STKBALOCCURLOG", 0L, new SqlParam[0]);
			long backupCount = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_STKBALOCCURLOGBAK", 0L, new SqlParam[0]);
			for (int i = 0; i < pageSize; i++)
			{
				// The insert has no filter that skips rows already copied. Each pass relies on the
				// delete that follows it to remove those rows from the backup table, so that the
				// next TOP picks new rows.
				sql = string.Format("INSERT INTO T_STK_STKBALOCCURLOG (FID,FUPSTOCKFLAG,FFORMID,FQTYADDOPTION,FSTOCKORGID,FMATERIALID,FLOT,\r\nFAUXPROPID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FBASEQTY,FBASEUNITID,FSECQTY,FSECUNITID,FKEEPERID,FKEEPERTYPEID,FOWNERID,FOWNERTYPEID,FBOMID,FMTONO,\r\nFPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBILLID,FBILLNO,FBILLDATE,FBILLSTATUS,FBILLCANCELSTATUS,FCREATETIME,FTRANID)\r\nSELECT /*+ cardinality(T1 {0})*/ TOP {1} T0.FID,T0.FUPSTOCKFLAG,T0.FFORMID,T0.FQTYADDOPTION,T0.FSTOCKORGID,T0.FMATERIALID,T0.FLOT,\r\nT0.FAUXPROPID,T0.FSTOCKID,T0.FSTOCKLOCID,T0.FSTOCKSTATUSID,T0.FBASEQTY,T0.FBASEUNITID,T0.FSECQTY,T0.FSECUNITID,T0.FKEEPERID,T0.FKEEPERTYPEID,\r\nT0.FOWNERID,T0.FOWNERTYPEID,T0.FBOMID,T0.FMTONO,T0.FPROJECTNO,T0.FPRODUCEDATE,T0.FEXPIRYDATE,T0.FBILLID,T0.FBILLNO,T0.FBILLDATE,T0.FBILLSTATUS,\r\nT0.FBILLCANCELSTATUS,T0.FCREATETIME,T0.FTRANID\r\nFROM T_STK_STKBALOCCURLOGBAK T0 INNER JOIN {2} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FCREATETIME >= T1.FACTIONDATE\r\nWHERE T0.FSTOCKORGID IN ({3})", tmpDataCount, pageRowCount, tempTableName, orgIdFilter);
				sqlObjects.Add(new SqlObject(sql, sqlParams));
				// Both forms delete the backup rows whose FID now exists in the live table for
				// these orgs. IN is used while the backup table is at least as large as the live
				// table, and EXISTS otherwise.
				if (backupCount >= logCount)
				{
					sql = string.Format("DELETE FROM T_STK_STKBALOCCURLOGBAK WHERE FID IN (SELECT FID\r\nFROM T_STK_STKBALOCCURLOG WHERE FSTOCKORGID IN ({0}))", orgIdFilter);
				}
				else
				{
					sql = string.Format("DELETE FROM T_STK_STKBALOCCURLOGBAK WHERE EXISTS (SELECT 1\r\nFROM T_STK_STKBALOCCURLOG T0 WHERE T_STK_STKBALOCCURLOGBAK.FID = T0.FID AND T0.FSTOCKORGID IN ({0}))", orgIdFilter);
				}
				sqlObjects.Add(new SqlObject(sql, sqlParams));
				// The counts are adjusted by the estimated rows moved. For example, with live
				// 1000, backup 500 and 400 rows per pass, the first pass uses EXISTS, and the
				// counts then become 1400 and 100.
				logCount += pageRowCount;
				backupCount -= pageRowCount;
			}
			// The reindex/statistics statements for both tables run last, after every data change.
			sql = CommonFunction.GetReindexStat(ctx, "T_STK_STKBALOCCURLOG");
			sqlObjects.Add(new SqlObject(sql, sqlParams));
			sql = CommonFunction.GetReindexStat(ctx, "T_STK_STKBALOCCURLOGBAK");
			sqlObjects.Add(new SqlObject(sql, sqlParams));
			// The queued statements run in one call with a time value of 240.
			DBUtils.ExecuteBatchWithTime(ctx, sqlObjects, 240);
			return successOrgIds;
		}



		/// <summary>
		/// 备份数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="tempTableName">临时表名</param>
		/// <param name="tmpDataCount">临时表记录数</param>
		private List<long> BackupBalResultLog(Context ctx, string tempTableName, int tmpDataCount, List<StockOrgOperateResult> rets)
		{
			string errInfo = ResManager.LoadKDString("备份数据失败，执行日期不能大于当前日期的前三个月。", "004001030029629", SubSystemType.SCM, new object[0]);
			string notAfterLastBackupMsg = ResManager.LoadKDString("备份数据失败，执行日期需要大于最近备份日期。", "004001030029624", SubSystemType.SCM, new object[0]);
			string errMsg = "";
			string sql = string.Format("select * from {0} ", tempTableName);
			// The server's system time, taken from ITimeService, serves as "today" for the
			// three-month rule.
			DateTime dateTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
			DateTime date;
			using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql))
			{
				while (dataReader.Read())
				{
					errMsg = "";
					// The result is unused, but a DBNull in FLASTCLOSEDATE throws
					// InvalidCastException here.
					Convert.ToDateTime(dataReader["FLASTCLOSEDATE"]);
					date = Convert.ToDateTime(dataReader["FACTIONDATE"]);
					// The action date must be at least three months before today. If today is the
					// 10th, an action date on the 11th three months earlier fails. This rule is
					// checked first, so an org gets at most one message.
					if (date.AddMonths(3) > dateTime.Date)
					{
						errMsg = errInfo;
					}
					else if (!(dataReader["FLASTBACKDATE"] is DBNull) && date <= Convert.ToDateTime(dataReader["FLASTBACKDATE"]))
					{
						errMsg = notAfterLastBackupMsg;
					}
					if (!string.IsNullOrWhiteSpace(errMsg))
					{
						StockOrgOperateResult stockOrgOperateResult = rets.First((StockOrgOperateResult p) => p.StockOrgID == Convert.ToInt64(dataReader["FORGID"]));
						stockOrgOperateResult.OperateSuccess = false;
						stockOrgOperateResult.ErrInfo.Add(new OperateErrorInfo
						{
							ErrMsg = errMsg
						});
					}
				}
				dataReader.Close();
			}
			List<long> successOrgIds = rets.Where((StockOrgOperateResult p) => p.OperateSuccess).Select((StockOrgOperateResult p) => p.StockOrgID).ToList();
			if (successOrgIds.Count < 1)
			{
				return null;
			}
			string orgIdFilter = "";
			bool usingFn = false;
			if (successOrgIds.Count < 10)
			{
				orgIdFilter = string.Join(",", successOrgIds.Distinct());
			}
			else
			{
				orgIdFilter = string.Format(" SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ", successOrgIds.Distinct().Count());
				usingFn = true;
			}
			List<SqlParam> sqlParams = new List<SqlParam>();
			if (usingFn)
			{
				sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, successOrgIds.Distinct().ToArray()));
			}
			long totalCount = 0L;
			// The rows selected are those created before the temp table's FCOMPDATE, not before
			// FACTIONDATE; FACTIONDATE is only stored into FBACKUPDATE by the insert below.
			sql = string.Format("SELECT /*+ cardinality(T1 {0})*/ COUNT(1) FCOUNT,T0.FSTOCKORGID FORGID\r\nFROM T_STK_STKBALRESULTLOG T0 INNER JOIN {1} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FCREATETIME < FCOMPDATE\r\nWHERE T0.FSTOCKORGID IN ({2}) GROUP BY T0.FSTOCKORGID ", tmpDataCount, tempTableName, orgIdFilter);
			errMsg = ResManager.LoadKDString("备份数据成功，共备份了{0}条数据！", "004001030029625", SubSystemType.SCM, new object[0]);
			Dictionary<long, long> orgCounts = new Dictionary<long, long>();
			long count;
			using (IDataReader countReader = DBUtils.ExecuteReader(ctx, sql, sqlParams))
			{
				while (countReader.Read())
				{
					count = Convert.ToInt64(countReader["FCOUNT"]);
					totalCount += count;
					orgCounts[Convert.ToInt64(countReader["FORGID"])] = count;
				}
				countReader.Close();
			}
			foreach (StockOrgOperateResult item in rets)
			{
				if (successOrgIds.Contains(item.StockOrgID))
				{
					long orgCount = 0L;
					orgCounts.TryGetValue(item.StockOrgID, out orgCount);
					item.OperateSuccess = true;
					item.ErrInfo.Add(new OperateErrorInfo
					{
						ErrMsg = string.Format(errMsg, orgCount)
					});
				}
			}
			List<SqlObject> sqlObjects = new List<SqlObject>();
			// Clears backup rows with the FIDs about to be copied, so that the paged inserts do
			// not duplicate them.
			sql = string.Format("DELETE FROM T_STK_STKBALRESULTLOGBAK WHERE FID IN (SELECT /*+ cardinality(T1 {0})*/ T0.FID\r\nFROM T_STK_STKBALRESULTLOG T0 INNER JOIN {1} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FCREATETIME < FCOMPDATE\r\nWHERE T0.FSTOCKORGID IN ({2}))", tmpDataCount, tempTableName, orgIdFilter);
			sqlObjects.Add(new SqlObject(sql, sqlParams));
			long pageSize = 0L;
			long pageRowCount = 0L;
			GetStkDataOperatePageInfo(ctx, totalCount, out pageSize, out pageRowCount);
			long logCount = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_STKBALRESULTLOG", 0L, new SqlParam[0]);
			long backupCount = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_STKBALRESULTLOGBAK", 0L, new SqlParam[0]);
			for (int i = 0; i < pageSize; i++)
			{
				// T1.FACTIONDATE fills FBACKUPDATE. As in restore, each pass depends on the next
				// delete removing the copied rows from the live table.
				sql = string.Format("INSERT INTO T_STK_STKBALRESULTLOGBAK (FID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,\r\nFMATERIALID,FBOMID,FAUXPROPID,FMTONO,FPROJECTNO,FBASEUNITID,FSECUNITID,FSTOCKSTATUSID,FLOT,FPRODUCEDATE,FEXPIRYDATE,FBASEENDQTY,FSECENDQTY,FBASEBEGQTY,FSECBEGQTY,\r\nFBASERECEIVEQTY,FSECRECEIVEQTY,FBASESENDQTY,FSECSENDQTY,FCREATETIME,FBACKUPDATE,FTRANID)\r\nSELECT /*+ cardinality(T1 {0})*/ TOP {1} T0.FID,T0.FSTOCKORGID,T0.FOWNERTYPEID,T0.FOWNERID,T0.FKEEPERTYPEID,T0.FKEEPERID,T0.FSTOCKID,T0.FSTOCKLOCID,\r\nT0.FMATERIALID,T0.FBOMID,T0.FAUXPROPID,T0.FMTONO,T0.FPROJECTNO,T0.FBASEUNITID,T0.FSECUNITID,T0.FSTOCKSTATUSID,T0.FLOT,T0.FPRODUCEDATE,T0.FEXPIRYDATE,T0.FBASEENDQTY,\r\nT0.FSECENDQTY,T0.FBASEBEGQTY,T0.FSECBEGQTY,T0.FBASERECEIVEQTY,T0.FSECRECEIVEQTY,T0.FBASESENDQTY,T0.FSECSENDQTY,T0.FCREATETIME,T1.FACTIONDATE,T0.FTRANID\r\nFROM T_STK_STKBALRESULTLOG T0 INNER JOIN {2} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FCREATETIME < T1.FCOMPDATE\r\nWHERE T0.FSTOCKORGID IN ({3})", tmpDataCount, pageRowCount, tempTableName, orgIdFilter);
				sqlObjects.Add(new SqlObject(sql, sqlParams));
				// This mirrors the restore method with the roles swapped: it deletes live rows
				// whose FID exists in the backup table for these orgs, using IN while the live
				// table is the larger one.
				if (logCount >= backupCount)
				{
					sql = string.Format("DELETE FROM T_STK_STKBALRESULTLOG WHERE FID IN (SELECT FID\r\nFROM T_STK_STKBALRESULTLOGBAK WHERE FSTOCKORGID IN ({0}))", orgIdFilter);
				}
				else
				{
					sql = string.Format("DELETE FROM T_STK_STKBALRESULTLOG WHERE EXISTS (SELECT 1\r\nFROM T_STK_STKBALRESULTLOGBAK T0 WHERE T_STK_STKBALRESULTLOG.FID = T0.FID AND T0.FSTOCKORGID IN ({0}))", orgIdFilter);
				}
				sqlObjects.Add(new SqlObject(sql, sqlParams));
				// The live count shrinks and the backup count grows by one page per pass.
				logCount -= pageRowCount;
				backupCount += pageRowCount;
			}
			sql = CommonFunction.GetReindexStat(ctx, "T_STK_STKBALRESULTLOG");
			sqlObjects.Add(new SqlObject(sql, sqlParams));
			sql = CommonFunction.GetReindexStat(ctx, "T_STK_STKBALRESULTLOGBAK");
			sqlObjects.Add(new SqlObject(sql, sqlParams));
			// Nothing is written to either table before this single batch call.
			DBUtils.ExecuteBatchWithTime(ctx, sqlObjects, 240);
			return successOrgIds;
		}
	}
}
