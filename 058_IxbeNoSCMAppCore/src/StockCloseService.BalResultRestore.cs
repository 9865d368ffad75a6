/*
 * Restores stock balance result log rows from their backup table, keeps the backup profile records
 * in step with backup and restore runs, and runs configurable inventory-account-off validator
 * plug-ins. RestoreBalResultLog reads a temp table of organizations with action and last-backup
 * dates. It fails organizations whose date check fails in the caller's result list, then queues
 * deletes, paged inserts from backup and backup cleanup for the rest, and runs them as one batch.
 * UpdateStockLastBackupDate either allocates close IDs and records backup rows, or deletes profile
 * rows that no remaining backup data covers. CheckInvAccountOffValidator changes the shared
 * StockOrgOperateResult list in place, first merging failing plug-in results and then letting each
 * plug-in rewrite error collections.
 */
using IxbeNo.SCM.App.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    public partial class StockCloseService : IStockCloseService
    {
		/// <summary>
		/// Returns the IDs of organizations whose OperateSuccess is true after the date check, or
		/// null when there are none. The temp table must supply FORGID, FACTIONDATE and
		/// FLASTBACKDATE; tmpDataCount only feeds the optimizer cardinality hints.
		/// </summary>
		private List<long> RestoreBalResultLog(Context ctx, string tempTableName, int tmpDataCount, List<StockOrgOperateResult> rets)
		{
			string dateLaterMsg = ResManager.LoadKDString("还原数据失败，执行日期不能大于最近备份日期！", "004001030029630", SubSystemType.SCM, new object[0]);
			string resultMsg = ResManager.LoadKDString("还原数据失败，还未执行过备份操作。", "004001030029627", SubSystemType.SCM, new object[0]);
			string error = "";
			string sql = string.Format("select * from {0} ", tempTableName);
			using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql, new List<SqlParam>()))
			{
				// Each temp row checks one organization: a null FLASTBACKDATE fails it, and so
				// does an action date after that date. The comparison is strict, so an action date
				// equal to the last backup date passes.
				while (dataReader.Read())
				{
					error = "";
					DateTime actionDate = Convert.ToDateTime(dataReader["FACTIONDATE"]);
					if (!(dataReader["FLASTBACKDATE"] is DBNull))
					{
						if (actionDate > Convert.ToDateTime(dataReader["FLASTBACKDATE"]))
						{
							error = dateLaterMsg;
						}
					}
					else
					{
						error = resultMsg;
					}
					if (!string.IsNullOrWhiteSpace(error))
					{
						// First throws if no result entry has this FORGID, so every organization
						// in the temp table must already be in rets.
						StockOrgOperateResult stockOrgOperateResult = rets.First((StockOrgOperateResult p) => p.StockOrgID == Convert.ToInt64(dataReader["FORGID"]));
						stockOrgOperateResult.OperateSuccess = false;
						stockOrgOperateResult.ErrInfo.Add(new OperateErrorInfo
						{
							ErrMsg = error
						});
					}
				}
				dataReader.Close();
			}
			// Organizations already marked failed before this call are left out too, not only
			// those failed by the loop above.
			List<long> successOrgIds = (from p in rets
				where p.OperateSuccess
				select p.StockOrgID).ToList<long>();
			if (successOrgIds.Count < 1)
			{
				return null;
			}
			string orgFilter = "";
			bool useParamTable = false;
			// The test counts the list before Distinct. Fewer than ten IDs are inlined as a
			// literal list; otherwise the filter becomes a subquery that splits the @FID table
			// parameter, which is added only in that case.
			if (successOrgIds.Count < 10)
			{
				orgFilter = string.Join<long>(",", successOrgIds.Distinct<long>());
			}
			else
			{
				orgFilter = string.Format(" SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ", successOrgIds.Distinct<long>().Count<long>());
				useParamTable = true;
			}
			List<SqlParam> sqlParams = new List<SqlParam>();
			if (useParamTable)
			{
				sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, successOrgIds.Distinct<long>().ToArray<long>()));
			}
			long totalCount = 0L;
			// Counts backup rows per organization created at or after that organization's action
			// date, using the same join and filter as the delete and the paged inserts below.
			sql = string.Format("SELECT /*+ cardinality(T1 {0})*/ COUNT(1) FCOUNT,T0.FSTOCKORGID FORGID\r\nFROM T_STK_STKBALRESULTLOGBAK T0 INNER JOIN {1} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FCREATETIME >= T1.FACTIONDATE\r\nWHERE T0.FSTOCKORGID IN ({2}) GROUP BY T0.FSTOCKORGID ", new object[]
			{
				tmpDataCount,
				tempTableName,
				orgFilter
			});
			// The variable is reused here as a format template whose {0} is filled with each
			// organization's restored row count.
			resultMsg = ResManager.LoadKDString("还原数据成功，共还原了{0}条数据！", "004001030029628", SubSystemType.SCM, new object[0]);
			Dictionary<long, long> countByOrg = new Dictionary<long, long>();
			using (IDataReader countReader = DBUtils.ExecuteReader(ctx, sql, sqlParams))
			{
				while (countReader.Read())
				{
					long orgCount = Convert.ToInt64(countReader["FCOUNT"]);
					totalCount += orgCount;
					countByOrg[Convert.ToInt64(countReader["FORGID"])] = orgCount;
				}
				countReader.Close();
			}
			// Every successful organization gets a message in ErrInfo even though it is not an
			// error; an organization with no backup rows gets 0 because TryGetValue leaves
			// restoredCount at its default.
			foreach (StockOrgOperateResult data in rets)
			{
				if (successOrgIds.Contains(data.StockOrgID))
				{
					long restoredCount = 0L;
					countByOrg.TryGetValue(data.StockOrgID, out restoredCount);
					data.OperateSuccess = true;
					data.ErrInfo.Add(new OperateErrorInfo
					{
						ErrMsg = string.Format(resultMsg, restoredCount)
					});
				}
			}
			List<SqlObject> sqlObjects = new List<SqlObject>();
			// Removes current log rows whose FID appears among the qualifying backup rows before
			// the inserts, so the same FIDs are not written twice.
			sql = string.Format("DELETE FROM T_STK_STKBALRESULTLOG WHERE FID IN (SELECT /*+ cardinality(T1 {0})*/ T0.FID\r\nFROM T_STK_STKBALRESULTLOGBAK T0 INNER JOIN {1} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FCREATETIME >= T1.FACTIONDATE\r\nWHERE T0.FSTOCKORGID IN ({2}))", new object[]
			{
				tmpDataCount,
				tempTableName,
				orgFilter
			});
			sqlObjects.Add(new SqlObject(sql, sqlParams));
			long pageCount = 0L;
			long pageSize = 0L;
			// Each page inserts TOP pageSize qualifying backup rows and then deletes from the
			// backup every row whose FID is now in the log. The next TOP therefore reaches rows
			// not yet restored; without the per-page delete every page would select the same rows
			// again.
			this.GetStkDataOperatePageInfo(ctx, totalCount, out pageCount, out pageSize);
			// These counts only choose the form of the backup delete. They are read once and then
			// shifted by pageSize per page as an estimate. Example: log 100 and backup 500 with
			// pageSize 200 give 300 and 300 after page one, still the IN form, then 500 and 100,
			// which switches to EXISTS.
			long logCount = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_STKBALRESULTLOG", 0L);
			long bakCount = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_STKBALRESULTLOGBAK", 0L);
			for (int i = 0; i < pageCount; i++)
			{
				sql = string.Format("INSERT INTO T_STK_STKBALRESULTLOG (FID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,\r\nFMATERIALID,FBOMID,FAUXPROPID,FMTONO,FPROJECTNO,FBASEUNITID,FSECUNITID,FSTOCKSTATUSID,FLOT,FPRODUCEDATE,FEXPIRYDATE,FBASEENDQTY,FSECENDQTY,FBASEBEGQTY,FSECBEGQTY,\r\nFBASERECEIVEQTY,FSECRECEIVEQTY,FBASESENDQTY,FSECSENDQTY,FCREATETIME,FTRANID)\r\nSELECT /*+ cardinality(T1 {0})*/ TOP {1} T0.FID,T0.FSTOCKORGID,T0.FOWNERTYPEID,T0.FOWNERID,T0.FKEEPERTYPEID,T0.FKEEPERID,T0.FSTOCKID,T0.FSTOCKLOCID,\r\nT0.FMATERIALID,T0.FBOMID,T0.FAUXPROPID,T0.FMTONO,T0.FPROJECTNO,T0.FBASEUNITID,T0.FSECUNITID,T0.FSTOCKSTATUSID,T0.FLOT,T0.FPRODUCEDATE,T0.FEXPIRYDATE,T0.FBASEENDQTY,\r\nT0.FSECENDQTY,T0.FBASEBEGQTY,T0.FSECBEGQTY,T0.FBASERECEIVEQTY,T0.FSECRECEIVEQTY,T0.FBASESENDQTY,T0.FSECSENDQTY,T0.FCREATETIME,T0.FTRANID\r\nFROM T_STK_STKBALRESULTLOGBAK T0 INNER JOIN {2} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FCREATETIME >= T1.FACTIONDATE\r\nWHERE T0.FSTOCKORGID IN ({3})", new object[]
				{
					tmpDataCount,
					pageSize,
					tempTableName,
					orgFilter
				});
				sqlObjects.Add(new SqlObject(sql, sqlParams));
				if (bakCount >= logCount)
				{
					// The backup is at least as large as the log, so an IN over the log's FIDs is
					// used; the else branch uses a correlated EXISTS instead.
					sql = string.Format("DELETE FROM T_STK_STKBALRESULTLOGBAK WHERE FID IN (SELECT FID\r\nFROM T_STK_STKBALRESULTLOG WHERE FSTOCKORGID IN ({0}))", orgFilter);
				}
				else
				{
					sql = string.Format("DELETE FROM T_STK_STKBALRESULTLOGBAK WHERE EXISTS (SELECT 1\r\nFROM T_STK_STKBALRESULTLOG T0 WHERE T_STK_STKBALRESULTLOGBAK.FID = T0.FID AND T0.FSTOCKORGID IN ({0}))", orgFilter);
				}
				sqlObjects.Add(new SqlObject(sql, sqlParams));
				logCount += pageSize;
				bakCount -= pageSize;
			}
			// Reindex and statistics statements for both tables are queued after all pages.
			sql = CommonFunction.GetReindexStat(ctx, "T_STK_STKBALRESULTLOG");
			sqlObjects.Add(new SqlObject(sql, sqlParams));
			sql = CommonFunction.GetReindexStat(ctx, "T_STK_STKBALRESULTLOGBAK");
			sqlObjects.Add(new SqlObject(sql, sqlParams));
			// Nothing above touches the data until this single batch call with a 240 timeout. The
			// success messages are already in rets by now, and an exception here goes to the
			// caller.
			DBUtils.ExecuteBatchWithTime(ctx, sqlObjects, 240);
			return successOrgIds;
		}

		/// <summary>
		/// operationNumber "BackUp" records new backup profile rows and "Restore" deletes uncovered
		/// ones; any other value does nothing. orgIds must not be null.
		/// </summary>
		private void UpdateStockLastBackupDate(Context ctx, string tempTableName, int tmpDataCount, string funcMark, string operationNumber, List<long> orgIds)
		{
			string sql = "";
			string orgFilter = "";
			bool useParamTable = false;
			List<SqlParam> sqlParams = null;
			if (orgIds.Count < 10)
			{
				orgFilter = string.Join<long>(",", orgIds.Distinct<long>());
			}
			else
			{
				orgFilter = string.Format(" SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ", orgIds.Distinct<long>().Count<long>());
				useParamTable = true;
			}
			switch (operationNumber)
			{
			case "BackUp":
			{
				// A backup with an empty temp table writes nothing and leaves the counter as it
				// is.
				int tmpCount = DBUtils.ExecuteScalar<int>(ctx, string.Format("SELECT COUNT(1) FROM {0} ", tempTableName), 0);
				if (tmpCount <= 0)
				{
					return;
				}
				using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.Required))
				{
					// The self-assignment takes a write lock on the counter row inside the
					// transaction. A concurrent transaction doing the same waits here before it
					// reads the maximum ID.
					DBUtils.ExecuteWithTime(ctx, "UPDATE T_BAS_SYSTEMPROFILE SET FVALUE = FVALUE WHERE FCATEGORY = 'STK' AND FORGID = 0 AND FACCOUNTBOOKID = 0 AND FKEY = 'MAXSTKBACKPROFILEID' AND FACCTPOLICYID = 0 AND FACCTSYSTEMID = 0", null, 120);
					// The next ID base is the larger of the table's highest FCLOSEID and the
					// stored counter; a missing counter row is remembered so it is inserted rather
					// than updated.
					long maxId = DBUtils.ExecuteScalar<long>(ctx, "SELECT MAX(FCLOSEID) FROM T_STK_BACKUPPROFILE ", 1L);
					bool profileExists = true;
					using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, "SELECT FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = 'STK' AND FORGID = 0 AND FACCOUNTBOOKID = 0 AND FKEY = 'MAXSTKBACKPROFILEID' AND FACCTPOLICYID = 0 AND FACCTSYSTEMID = 0"))
					{
						if (dataReader.Read())
						{
							if (!(dataReader[0] is DBNull))
							{
								long profileMaxId = Convert.ToInt64(dataReader[0]);
								maxId = ((maxId > profileMaxId) ? maxId : profileMaxId);
							}
						}
						else
						{
							profileExists = false;
						}
					}
					// Example: a table maximum of 40, a counter of 55 and three temp rows give
					// maxId 55 and a new counter of 58. If FSEQ runs 1 to 3, the new close IDs are
					// 56 to 58.
					maxId = ((maxId == 0L) ? 1L : maxId);
					sql = "";
					if (profileExists)
					{
						sql = string.Format("UPDATE T_BAS_SYSTEMPROFILE SET FVALUE = '{0}' \r\n        WHERE FCATEGORY = 'STK' AND FORGID = 0 AND FACCOUNTBOOKID = 0 AND FKEY = 'MAXSTKBACKPROFILEID' AND FACCTPOLICYID = 0 AND FACCTSYSTEMID = 0", maxId + (long)tmpCount);
					}
					else
					{
						sql = string.Format("INSERT INTO T_BAS_SYSTEMPROFILE(FCATEGORY,FORGID,FACCOUNTBOOKID,FKEY,FVALUE,FACCTPOLICYID,FACCTSYSTEMID)\r\n        VALUES ('STK',0,0,'MAXSTKBACKPROFILEID','{0}',0,0)", maxId + (long)tmpCount);
					}
					DBUtils.ExecuteWithTime(ctx, sql, null, 120);
					// Inserts one profile row per temp row whose organization is in orgIds, with
					// the action date as FBACKUPDATE and the current user as closer.
					sql = string.Format("INSERT INTO T_STK_BACKUPPROFILE(FCLOSEID,FCATEGORY,FKEY,FBACKUPDATE,FCLOSERID,FORGID)\r\nSELECT FSEQ + @MaxId,'STK', @FuncKey, FACTIONDATE, @UserId, FORGID FROM {0} WHERE FORGID IN ({1}) ", tempTableName, orgFilter);
					sqlParams = new List<SqlParam>();
					sqlParams.Add(new SqlParam("@MaxId", KDDbType.Int64, maxId));
					sqlParams.Add(new SqlParam("@FuncKey", KDDbType.String, funcMark));
					sqlParams.Add(new SqlParam("@UserId", KDDbType.Int64, ctx.UserId));
					if (useParamTable)
					{
						sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, orgIds.Distinct<long>().ToArray<long>()));
					}
					DBUtils.ExecuteWithTime(ctx, sql, sqlParams, 120);
					// Commits the counter change and the profile inserts together; if Complete is
					// not reached, both roll back.
					scope.Complete();
				}
				break;
			}
			case "Restore":
			{
				// funcMark selects the backup table and the name of its organization column; an
				// unknown mark returns without deleting anything.
				string bakTableName = "";
				string orgFieldName = "";
				switch (funcMark)
				{
				case "InvBal":
					bakTableName = "T_STK_INVBALBAK";
					orgFieldName = "FSTOCKORGID";
					break;
				case "InvLog":
					bakTableName = "T_STK_INVENTORYLOGBAK";
					orgFieldName = "FORGID";
					break;
				case "LockLog":
					bakTableName = "T_STK_LOCKSTOCKLOGBAK";
					orgFieldName = "FSTOCKORGID";
					break;
				case "LotTrace":
					bakTableName = "T_BD_LOTMASTERBILLTRACEBAK";
					orgFieldName = "FORGID";
					break;
				case "BalOccurLog":
					bakTableName = "T_STK_STKBALOCCURLOGBAK";
					orgFieldName = "FSTOCKORGID";
					break;
				case "BalResultLog":
					bakTableName = "T_STK_STKBALRESULTLOGBAK";
					orgFieldName = "FSTOCKORGID";
					break;
				default:
					return;
				}
				// Deletes this function's STK profile rows dated at or after an organization's
				// action date. It does so only when the backup table holds no row for that
				// organization dated at or after the action date, so profile rows still backed by
				// data are kept.
				sql = string.Format("DELETE FROM T_STK_BACKUPPROFILE WHERE FORGID IN ({0}) AND \r\nEXISTS(SELECT /*+ cardinality(t0 {4})*/ 1 FROM {1} t0 WHERE T_STK_BACKUPPROFILE.FCATEGORY = 'STK' AND T_STK_BACKUPPROFILE.FKEY = @FuncKey \r\nAND T_STK_BACKUPPROFILE.FORGID = t0.FORGID \r\nAND T_STK_BACKUPPROFILE.FBACKUPDATE >= t0.FACTIONDATE \r\nAND NOT EXISTS(SELECT 1 FROM {2} t1 WHERE t0.FORGID = t1.{3} AND t1.FBACKUPDATE >= t0.FACTIONDATE))", new object[]
				{
					orgFilter,
					tempTableName,
					bakTableName,
					orgFieldName,
					tmpDataCount
				});
				sqlParams = new List<SqlParam>();
				if (useParamTable)
				{
					sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, orgIds.Distinct<long>().ToArray<long>()));
				}
				sqlParams.Add(new SqlParam("@FuncKey", KDDbType.String, funcMark));
				DBUtils.ExecuteWithTime(ctx, sql, sqlParams, 120);
				break;
			}
			}
		}

		/// <summary>
		/// Does nothing when no parameter rows exist. The first pass runs only if at least one
		/// organization has succeeded; the second pass runs whenever parameter rows exist.
		/// </summary>
		private void CheckInvAccountOffValidator(Context ctx, string tmpTableName, int tmpDataCount, DateTime closeDate, List<long> stockOrgIds, List<StockOrgOperateResult> ret, bool stkCountBillAuditCheck, bool callByOwner = false)
		{
			AbstractInvAccountValidatorPlugIn plugIn = null;
			DynamicObjectCollection invAccountParaData = this.GetInvAccountParaData(ctx);
			if (invAccountParaData != null && invAccountParaData.Count<DynamicObject>() > 0)
			{
				// The organizations already failed are handed to each plug-in as
				// AccountValidFailOrgIds.
				List<long> failStockOrgId = (from p in ret
				where !p.OperateSuccess
				select p.StockOrgID).ToList<long>();
				List<long> successStockOrgId = (from p in ret
				where p.OperateSuccess
				select p.StockOrgID).ToList<long>();
				if (successStockOrgId != null && successStockOrgId.Count<long>() > 0)
				{
					Dictionary<int, List<InvAccountValidatorResult>> resultsByPlugIn = new Dictionary<int, List<InvAccountValidatorResult>>();
					// A new plug-in instance is loaded per parameter row and keyed by the row's
					// FId. Blank names and plug-ins that fail to load are skipped. Only failing
					// results are kept, at most the first 10000 per plug-in, and a repeated FId
					// makes Add throw.
					foreach (DynamicObject paraRow in invAccountParaData)
					{
						string plugInName = Convert.ToString(paraRow["FVerifiPlugIn"]).Trim();
						int pId = Convert.ToInt32(paraRow["FId"]);
						if (!string.IsNullOrEmpty(plugInName))
						{
							plugIn = CommonService.GetPlugIn<AbstractInvAccountValidatorPlugIn>(plugInName);
							if (plugIn != null)
							{
								plugIn.Context = ctx;
								plugIn.CloseDate = closeDate;
								plugIn.AccountOrgIds = stockOrgIds;
								plugIn.TmpTableName = tmpTableName;
								plugIn.TmpDataCount = tmpDataCount;
								plugIn.AccountValidFailOrgIds = failStockOrgId;
								Logger.Info("STK", string.Format("StockCloseService InvAccountValidatorPlugIn-InvAccountOffValidatorErrInfo：{0},Begin. ", plugInName));
								List<InvAccountValidatorResult> results = plugIn.InvAccountOffValidatorErrInfo(callByOwner, stkCountBillAuditCheck);
								Logger.Info("STK", string.Format("StockCloseService InvAccountValidatorPlugIn-InvAccountOffValidatorErrInfo：{0},End. ", plugInName));
								if (results != null)
								{
									List<InvAccountValidatorResult> failResults = results.Where((InvAccountValidatorResult p) => !p.OperateSuccess).ToList<InvAccountValidatorResult>();
									if (failResults != null && failResults.Count<InvAccountValidatorResult>() > 0)
									{
										resultsByPlugIn.Add(pId, failResults.Take(10000).ToList<InvAccountValidatorResult>());
									}
								}
							}
						}
					}
					// Failures gathered from all plug-ins are merged into ret in one call after
					// the loop.
					this.MergeValidatorResultMsg(ret, resultsByPlugIn, stkCountBillAuditCheck);
				}
				// Recomputed after the merge so the second pass sees the organizations the first
				// pass failed.
				failStockOrgId = (from p in ret
				where !p.OperateSuccess
				select p.StockOrgID).ToList<long>();
				foreach (DynamicObject paraRow in invAccountParaData)
				{
					string plugInName = Convert.ToString(paraRow["FVerifiPlugIn"]).Trim();
					if (!string.IsNullOrEmpty(plugInName))
					{
						plugIn = CommonService.GetPlugIn<AbstractInvAccountValidatorPlugIn>(plugInName);
						if (plugIn != null)
						{
							plugIn.Context = ctx;
							plugIn.CloseDate = closeDate;
							plugIn.AccountOrgIds = stockOrgIds;
							plugIn.TmpTableName = tmpTableName;
							plugIn.TmpDataCount = tmpDataCount;
							plugIn.AccountValidFailOrgIds = failStockOrgId;
							// The copies share ret's collection references but do not carry
							// OperateSuccess. Edits inside those collections reach ret at once,
							// while collections the plug-in replaces are copied back only if it
							// returns true.
							List<StockOrgOperateResult> modifiedRets = (from p in ret
							select new StockOrgOperateResult
							{
								StockOrgID = p.StockOrgID,
								ErrInfo = p.ErrInfo,
								StkBillDraftErrInfo = p.StkBillDraftErrInfo,
								StkCountBillAuditErrInfo = p.StkCountBillAuditErrInfo,
								MinusErrObject = p.MinusErrObject
							}).ToList<StockOrgOperateResult>();
							Logger.Info("STK", string.Format("StockCloseService InvAccountValidatorPlugIn-InvAccountOffModifyErrInfo：{0},Begin. ", plugInName));
							bool modified = plugIn.InvAccountOffModifyErrInfo(callByOwner, modifiedRets);
							Logger.Info("STK", string.Format("StockCloseService InvAccountValidatorPlugIn-InvAccountOffModifyErrInfo：{0},End. ", plugInName));
							if (modified)
							{
								foreach (StockOrgOperateResult data in modifiedRets)
								{
									// Every copy comes from ret, so a target is found. Each
									// collection is replaced only when both the target and the
									// copy hold a non-null value, so a plug-in cannot null one
									// out.
									StockOrgOperateResult target = ret.FirstOrDefault((StockOrgOperateResult p) => p.StockOrgID == data.StockOrgID);
									if (target.ErrInfo != null && data.ErrInfo != null)
									{
										target.ErrInfo = data.ErrInfo;
									}
									if (target.StkBillDraftErrInfo != null && data.StkBillDraftErrInfo != null)
									{
										target.StkBillDraftErrInfo = data.StkBillDraftErrInfo;
									}
									if (target.StkCountBillAuditErrInfo != null && data.StkCountBillAuditErrInfo != null)
									{
										target.StkCountBillAuditErrInfo = data.StkCountBillAuditErrInfo;
									}
									if (target.MinusErrObject != null && data.MinusErrObject != null)
									{
										target.MinusErrObject = data.MinusErrObject;
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
