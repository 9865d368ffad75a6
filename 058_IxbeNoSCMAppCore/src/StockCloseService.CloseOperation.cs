/*
 * Runs the stock-closing steps of the stock close service and keeps the per-organization operating
 * markers that go with a close. All steps share one list of StockOrgOperateResult. A check that
 * finds a problem sets OperateSuccess to false and adds an error entry, and later steps take only
 * the organizations still marked successful. DoInvCloseOperate fills a new temporary balance table
 * through a fixed sequence of helper calls and runs the negative-inventory check. In one
 * transaction it then replaces the balance rows for the close date and records that date. The
 * remaining methods insert, read and delete rows in T_STK_ORGOPERTATINGINFO by transaction id,
 * organization and category.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Transactions;

namespace IxbeNo.SCM.App.Core
{
    public partial class StockCloseService : IStockCloseService
    {
        private void CheckNoAuditStkCountBill(Context ctx, string tmpTableName, DateTime closeDate, List<StockOrgOperateResult> ret, bool stkCountBillAuditCheck, bool callByOwner)
        {
            // When the audit check is switched off, ret is returned unchanged and no query runs.
            if (!stkCountBillAuditCheck)
            {
                return;
            }

            // Only organizations that passed earlier checks are queried, so an organization that
            // has already failed gets no extra count-bill errors.
            List<long> tmpOrgIds = ret.Where(p => p.OperateSuccess).Select(p => p.StockOrgID).ToList();
            if (tmpOrgIds == null || tmpOrgIds.Count() <= 0)
            {
                return;
            }
            string sql = "";
            List<SqlParam> paramList;
            // Stock-organization mode finds count bills backed up after the organization's latest
            // STK close date, or at any time if it has never closed. The backup must be earlier
            // than the cutoff, and the status neither C nor Z. The formatted {0} puts the number
            // of distinct ids into the cardinality hint.
            if (!callByOwner)
            {
                sql = string.Format(@"SELECT DISTINCT T0.FBILLNO,T0.FSTOCKORGID FORGID FROM T_STK_STKCOUNTINPUT T0
LEFT JOIN (SELECT FORGID ,MAX(FCLOSEDATE) AS FCLOSEDATE FROM T_STK_CLOSEPROFILE WHERE FCATEGORY = @Stk GROUP BY FORGID) T1
   ON T0.FSTOCKORGID = T1.FORGID 
 WHERE T0.FSTOCKORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b) 
   AND T0.FBACKUPDATE IS NOT NULL AND (T0.FBACKUPDATE > T1.FCLOSEDATE OR T1.FCLOSEDATE IS NULL) AND T0.FBACKUPDATE < @CloseDate 
AND T0.FDOCUMENTSTATUS <> @StatusC AND T0.FDOCUMENTSTATUS <> @StatusZ ", tmpOrgIds.Distinct().Count());
                paramList = new List<SqlParam>();
                paramList.Add(new SqlParam("@Stk", KDDbType.String, "STK"));
                paramList.Add(new SqlParam("@OrgId", KDDbType.udt_inttable, tmpOrgIds.Distinct().ToArray()));
                // The cutoff is closeDate plus one day. A backup taken later on the close day than
                // closeDate's time of day is therefore still caught.
                paramList.Add(new SqlParam("@CloseDate", KDDbType.DateTime, closeDate.AddDays(1)));
                paramList.Add(new SqlParam("@StatusC", KDDbType.String, "C"));
                paramList.Add(new SqlParam("@StatusZ", KDDbType.String, "Z"));
            }
            else
            {
                // Owner mode matches entry rows whose owner type is BD_OwnerOrg against the ids.
                // It has no lower bound from the close profile, so every unaudited bill backed up
                // before the cutoff counts.
                sql = string.Format(@"SELECT DISTINCT T1.FBILLNO,T2.FOWNERID FORGID FROM T_STK_STKCOUNTINPUT T1 
 INNER JOIN T_STK_STKCOUNTINPUTENTRY T2 ON T1.FID = T2.FID
 WHERE T2.FOWNERTYPEID = @OwnerOrgType AND T2.FOWNERID IN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b) 
       AND T1.FBACKUPDATE IS NOT NULL AND  T1.FBACKUPDATE < @CloseDate AND T1.FDOCUMENTSTATUS <> @StatusC AND T1.FDOCUMENTSTATUS <> @StatusZ ", tmpOrgIds.Distinct().Count());
                paramList = new List<SqlParam>();
                paramList.Add(new SqlParam("@OwnerOrgType", KDDbType.String, "BD_OwnerOrg"));
                paramList.Add(new SqlParam("@OrgId", KDDbType.udt_inttable, tmpOrgIds.Distinct().ToArray()));
                paramList.Add(new SqlParam("@CloseDate", KDDbType.DateTime, closeDate.AddDays(1)));
                paramList.Add(new SqlParam("@StatusC", KDDbType.String, "C"));
                paramList.Add(new SqlParam("@StatusZ", KDDbType.String, "Z"));

            }
            // The stock-organization and owner message texts are both loaded here; the callByOwner
            // flag picks one of them per row.
            string ownerOrgErrorTip = ResManager.LoadKDString("货主组织{0}{1}存在未审核的{2}{3}。", "004001030001909", SubSystemType.SCMC, new object[0]);
            string StckOrgErrorTip = ResManager.LoadKDString("库存组织{0}{1}存在未审核的{2}{3}。", "004001030000532", SubSystemType.SCMC, new object[0]);
            string billcountWork = ResManager.LoadKDString("盘点作业", "004001030029392", SubSystemType.SCMC, new object[0]);
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql, paramList))
            {
                while (dr.Read())
                {
                    // FORGID holds either the stock organization or the owner id, depending on the
                    // mode, and is matched against StockOrgID. Rows whose id is not in ret are
                    // ignored.
                    var curRet = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                    if (curRet != null)
                    {
                        // Each distinct bill and organization row adds its own entry. An
                        // organization with three unaudited bills gets three messages.
                        curRet.OperateSuccess = false;
                        string tipInfo = string.Format(callByOwner ? ownerOrgErrorTip : StckOrgErrorTip,
                                                        curRet.StockOrgNumber,
                                                        curRet.StockOrgName,
                                                        billcountWork,
                                                        dr["FBILLNO"]);
                        // The error list is created on first use. Entries already in it are kept
                        // and appended to.
                        if (curRet.StkCountBillAuditErrInfo == null)
                        {
                            curRet.StkCountBillAuditErrInfo = new List<OperateErrorInfo>();
                        }
                        curRet.StkCountBillAuditErrInfo.Add(new OperateErrorInfo()
                        {
                            ErrType = 500,
                            ErrObjType = "",
                            ErrObjKeyField = "",
                            ErrObjKeyID = "",
                            ErrMsg = tipInfo
                        });
                    }     
                }
            }
        }
        private void DoInvCloseOperate(Context ctx, string tmpTableName, DateTime closeDate, List<string> exFormIds, List<StockOrgOperateResult> ret, bool minusCheck, bool recordMidData, string tranId)
        {
            // Only organizations still marked successful are closed. Both the list and the
            // comma-joined string built from it are fixed at this point.
            List<long> tmpOrgIds = ret.Where(p => p.OperateSuccess).Select(p => p.StockOrgID).ToList();
            if (tmpOrgIds == null || tmpOrgIds.Count() <= 0)
            {
                return;
            }
            // The string holds only joined long values, for example 101,205. It is passed to
            // GetPreCloseDateInfo and spliced into the IN list of the later DELETE.
            string orgIds = string.Join<long>(",", tmpOrgIds);
            string sql = "";
            IDBService dbService = ServiceHelper.GetService<IDBService>();

            #region 创建库存余额表
            string tmpTable = dbService.CreateTemporaryTableName(ctx);
            BuildInvBalTmpTable(ctx, tmpTable);
            #endregion

            #region 写入上一期结束日期余额
            FillPreDataFromInvBal(ctx, tmpTable, closeDate, tmpTableName, tmpOrgIds);
            #endregion

            #region 写入动态数据
            StockBillDataService stockBillDataService = new StockBillDataService(ctx, GetPreCloseDateInfo(ctx, orgIds, closeDate, tmpTableName));
            // This adds to the caller's list, so after the call exFormIds contains STK_InvInit. A
            // second call with the same list adds it again.
            exFormIds.Add("STK_InvInit");
            string billAppTmpTable = stockBillDataService.BuildStockBillData(exFormIds, "");
            // With recordMidData set, T_STK_STKBALOCCUR is emptied completely, not just for these
            // organizations. It is then refilled from the bill data. Each quantity is multiplied
            // by FQTYADDOPTION, so a base quantity of 5 with option -1 is stored as -5.
            if (recordMidData)
            {
                string midTable = "T_STK_STKBALOCCUR";
                sql = string.Format("DELETE FROM {0}", midTable);
                DBUtils.ExecuteWithTime(ctx, sql, null, 300);
                sql = string.Format(@"INSERT /*+ APPEND */ INTO {0} (FUPSTOCKFLAG,FFORMID,FQTYADDOPTION,FSTOCKORGID,
FMATERIALID,FLOT,FAUXPROPID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FBASEQTY,
FBASEUNITID,FSECQTY,FSECUNITID,FKEEPERID,FKEEPERTYPEID,FOWNERID,
FOWNERTYPEID,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBILLID,FBILLNO,FBILLDATE,FBILLSTATUS,FBILLCANCELSTATUS)
SELECT FUPSTOCKFLAG,FFORMID,FQTYADDOPTION,FSTOCKORGID,
FMATERIALID,FLOT,FAUXPROPID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,TO_DECIMAL(FBASEQTY * FQTYADDOPTION, 23, 10),
FBASEUNITID,TO_DECIMAL(FSECQTY * FQTYADDOPTION, 23, 10),FSECUNITID,FKEEPERID,FKEEPERTYPEID,FOWNERID,
FOWNERTYPEID,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBILLID,FBILLNO,FBILLDATE,FBILLSTATUS,FBILLCANCELSTATUS
FROM {1} ", midTable, billAppTmpTable);
                DBUtils.ExecuteWithTime(ctx, sql, null, 900);
            }
            // This can mark organizations failed in ret before the balances are calculated and
            // written.
            CheckBaseDataUseOrg(ctx, ret, billAppTmpTable);
            FillBillAppData(ctx, tmpTable, billAppTmpTable, false, "");
            #endregion

            // As written, end quantities are calculated only after the previous balances and the
            // bill data have both been added to the temporary table. The negative-inventory check
            // follows.
            CalTmpDataEndQty(ctx, tmpTable);

            CheckMinusInv(ctx, ret, tmpTable, minusCheck, tranId, false);

            // The deletion, the balance update and the close-date record commit together. If
            // Complete is not reached, all of them roll back. The Required option joins an ambient
            // transaction when one exists.
            using (KDTransactionScope tsc = new KDTransactionScope(TransactionScopeOption.Required))
            {

                #region 清除上次月结数据
                // Balance rows of type 0 for exactly closeDate are removed first, so closing the
                // same date again replaces those rows instead of adding a second set.
                sql = string.Format("DELETE FROM T_STK_INVBAL WHERE FBALDATE = @BalDate AND FBALTYPE = 0 AND FSTOCKORGID IN ({0})", orgIds);
                List<SqlParam> otherParams = new List<SqlParam>();
                otherParams.Add(new SqlParam("@BalDate", KDDbType.DateTime, closeDate));
                DBUtils.ExecuteWithTime(ctx, sql, otherParams, 120);
                #endregion

                UpdateInvBaltable(ctx, ret, tmpTable, billAppTmpTable,closeDate);
                AddStkOrgAcctCloseDate(ctx, tmpTableName, closeDate, ret);
                tsc.Complete();
            }

            // Both temporary tables are dropped only after the transaction block has finished
            // normally.
            CommonService.DropTmpTable(ctx, tmpTable);
            CommonService.DropTmpTable(ctx, billAppTmpTable);
        }


        /// <summary>
        /// Removes every operating-info row written under tranId, whatever its organization or
        /// category. It is the counterpart of RecordClosingInfo, which inserts rows under the same
        /// id.
        /// </summary>
        private void DeleteClosingInfo(Context ctx, string tranId, string tmpTableName, DateTime closeDate)
        {

            string delSql = "DELETE T_STK_ORGOPERTATINGINFO WHERE FTRANID = @TranId";
            List<SqlParam> delParam = new List<SqlParam>();
            delParam.Add(new SqlParam("@TranId", KDDbType.String, tranId));
            DBUtils.Execute(ctx, delSql, delParam);
        }

        /// <summary>
        /// The category ALL removes every category for the given organizations; any other value
        /// removes only that category. An empty or null id list does nothing, and a null category
        /// throws at Equals.
        /// </summary>
        public  void DeleteOrgOperatingInfo(Context ctx, string category, List<long> orgIds)
        {
            if (orgIds == null || orgIds.Count < 1)
            {
                return;
            }
            string delSql = "";
            List<SqlParam> paramList = new List<SqlParam>();
            if (category.Equals("ALL"))
            {
                delSql = string.Format("DELETE T_STK_ORGOPERTATINGINFO WHERE FORGID IN (SELECT /*+ cardinality(TD {0})*/ TD.FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) TD ) ", orgIds.Distinct().Count());
                paramList.Add(new SqlParam("@FID", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
            }
            else
            {
                delSql = string.Format("DELETE T_STK_ORGOPERTATINGINFO WHERE FORGID IN (SELECT /*+ cardinality(TD {0})*/ TD.FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) TD ) AND FCATEGORY = @Category ", orgIds.Distinct().Count());
                paramList.Add(new SqlParam("@FID", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
                paramList.Add(new SqlParam("@Category", KDDbType.String, category));
            }
            DBUtils.Execute(ctx, delSql, paramList);
        }

        /// <summary>
        /// Has the same effect as DeleteOrgOperatingInfo with the category STKCLOSING.
        /// </summary>
        public void DeleteOrgClosingInfo(Context ctx, List<long> orgIds)
        {
            if (orgIds == null || orgIds.Count < 1)
            {
                return;
            }
            string delSql = string.Format("DELETE T_STK_ORGOPERTATINGINFO WHERE FORGID IN (SELECT /*+ cardinality(TD {0})*/ TD.FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) TD ) AND FCATEGORY = @Category ", orgIds.Distinct().Count());
            List<SqlParam> paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@FID", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
            paramList.Add(new SqlParam("@Category", KDDbType.String, "STKCLOSING"));
            DBUtils.Execute(ctx, delSql, paramList);
        }

        /// <summary>
        /// sfiledkey is spliced into the SQL as a column name. The pattern therefore allows only a
        /// letter or underscore followed by letters, digits, underscores or dots. Any other value
        /// makes the method return without deleting.
        /// </summary>
        public void DeleteMinusCheckData(Context ctx, List<long> orgIds, string sfiledkey)
        {
            if (orgIds == null || orgIds.Count < 1)
            {
                return;
            }
            if (sfiledkey == null || !Regex.IsMatch(sfiledkey, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
            {
                return;
            }
            // Only results whose check time is more than two days before now are removed. A row
            // checked three days ago is deleted; one checked two days ago is kept.
            string delSql = string.Format(@"DELETE T_STK_INVMINUSCHECKRESULT 
                                            WHERE {0} IN (SELECT /*+ cardinality(TD {1})*/ TD.FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) TD ) 
                                            AND DATEDIFF(D,FCHECKTIME,GETDATE()) > 2 ", sfiledkey, orgIds.Distinct().Count());
            List<SqlParam> paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@FID", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
 
            DBUtils.Execute(ctx, delSql, paramList);
        }

        /// <summary>
        /// Inserts one STKCLOSING row per row of tmpTableName, all with the same tranId and
        /// closeDate. If an organization appears twice in that table, it gets two rows.
        /// </summary>
        private void RecordClosingInfo(Context ctx, string tranId, string tmpTableName, DateTime closeDate)
        {
            string insertSql = string.Format(@"INSERT INTO T_STK_ORGOPERTATINGINFO(FTRANID,FORGID,FENDDATE,FCATEGORY) SELECT @TranId,FOrgId,@FCloseDate,@Category FROM {0}", tmpTableName);
            List<SqlParam> insertParam = new List<SqlParam>();
            insertParam.Add(new SqlParam("@TranId", KDDbType.String, tranId));
            insertParam.Add(new SqlParam("@FCloseDate", KDDbType.DateTime, closeDate));
            insertParam.Add(new SqlParam("@Category", KDDbType.String, "STKCLOSING"));
            DBUtils.Execute(ctx, insertSql, insertParam);
        }

        /// <summary>
        /// Returns null, not an empty list, for a blank category, the category ALL, or no
        /// organization ids. Otherwise the list may be empty, and an organization with several
        /// stored rows appears once per row.
        /// </summary>
        public IEnumerable<KeyValuePair<long, DateTime>> GetOrgOperatingInfo(Context ctx, string category, List<long> orgIds)
        {
            if (category.IsNullOrEmptyOrWhiteSpace() || category.Equals("ALL")||orgIds == null || orgIds.Count < 1)
            {
                return null;
            }
            List<KeyValuePair<long, DateTime>> closeInfo = new List<KeyValuePair<long, DateTime>>();
            string sql = string.Format("SELECT FORGID,FENDDATE FROM T_STK_ORGOPERTATINGINFO WHERE FORGID IN (SELECT /*+ cardinality(TD {0})*/ TD.FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) TD) AND FCATEGORY = @Category", orgIds.Distinct().Count());
            List<SqlParam> sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
            sqlParam.Add(new SqlParam("@Category", KDDbType.String, category));
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, sqlParam))
            {
                while (reader.Read())
                {
                    closeInfo.Add(new KeyValuePair<long, DateTime>(Convert.ToInt64(reader[0]), Convert.ToDateTime(reader[1])));
                }
                reader.Close();
            }
            return closeInfo;
        }
        
        /// <summary>
        /// 对比库存组织单据内码与权限组织下物料内码是否一致
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ret"></param>
        /// <param name="billTmpTableName"></param>
        private void CheckBaseDataUseOrg(Context ctx, List<StockOrgOperateResult> ret, string billTmpTableName)
        {
            string strError = ResManager.LoadKDString("{0}{1}的物料{2}{3}的内码{4}与{5}下的内码{6}的不一致！", "004001030028727", SubSystemType.SCMC, new object[0]);
            // Finds bill rows whose material id differs from the material that has the same
            // FMASTERID and whose use organization is the bill's stock organization. Form and
            // material names come in the user's locale. Because the joins are inner joins, a row
            // with no name in that locale is not returned.
            string sql = string.Format(@"SELECT DISTINCT T0.FSTOCKORGID,TFL.FNAME FFORMNAME,T0.FBILLNO,
TM1.FNUMBER FMATNUMBER,TML.FNAME FMATNAME,
T0.FMATERIALID FBMATERIALID, TM2.FMATERIALID FTMATERIALID  
FROM {0} T0 INNER JOIN T_META_OBJECTTYPE_L TFL ON T0.FFORMID = TFL.FID AND TFL.FLOCALEID = @LocaleId
INNER JOIN T_BD_MATERIAL TM1 ON T0.FMATERIALID = TM1.FMATERIALID
INNER JOIN T_BD_MATERIAL_L TML ON T0.FMATERIALID = TML.FMATERIALID AND TML.FLOCALEID = @LocaleId
INNER JOIN T_BD_MATERIAL TM2 ON TM1.FMASTERID = TM2.FMASTERID AND TM2.FUSEORGID = T0.FSTOCKORGID 
WHERE T0.FMATERIALID <> TM2.FMATERIALID", billTmpTableName);
            // The locale comes from the caller's context, so the form and material names in the
            // messages follow the user's language.
            SqlParam p1 = new SqlParam("@LocaleId", KDDbType.Int32, ctx.UserLocale.LCID);
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql, p1))
            {
                while (dr.Read())
                {
                    // Rows for organizations not in ret are skipped. Each remaining row fails its
                    // organization and adds a message with both ids, for example bill material
                    // 1001 against the organization's 1002.
                    StockOrgOperateResult r = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(dr[0]));
                    if (r == null)
                    {
                        continue;
                    }
                    r.OperateSuccess = false;
                    r.ErrInfo.Add(new OperateErrorInfo()
                    {
                        ErrType = 6,
                        ErrObjType = "",
                        ErrObjKeyField = "",
                        ErrObjKeyID = "",
                        ErrMsg = string.Format(strError, dr["FFORMNAME"] is DBNull ? "" : dr["FFORMNAME"].ToString(),
                            dr["FBILLNO"], dr["FMATNUMBER"], dr["FMATNAME"] is DBNull ? "" : dr["FMATNAME"].ToString(),
                            dr["FBMATERIALID"], r.StockOrgName, dr["FTMATERIALID"])
                    });
                }
                dr.Close();
            }
        }
    }
}
