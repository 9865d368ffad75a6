/*
 * Builds period-end stock balances for an inventory close and writes them to the balance and log
 * tables. GetDateInvBalByOwner runs the owner-based pass inside one transaction: it builds an
 * owner-to-stock-org temp table and runs the close checks, then loads opening balances and bill
 * quantities into the intermediate table, computes end quantities and checks for negative stock.
 * Checks record failures in the shared List<StockOrgOperateResult>. UpdateInvBaltable and
 * BackUpBalTempData write rows only for stock orgs still marked successful in that list.
 * GetBillSumData separately folds bill rows into a summary table keyed by master IDs.
 */
using IxbeNo.SCM.App.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;

using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Resource;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Enums;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD;
using IxbeNo.Core.SCM.STK;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.Common;
using IxbeNo.SCM.Common.BusinessEntity;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    public partial class StockCloseService : IStockCloseService
    {
        /// <summary>
        /// 获取单据余额数据 - 按单据获取余额
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billTmpTableName">单据余额临时表</param>
        #region 获取单据余额数据 - 汇总到一个临时表
        private void GetBillSumData(Context ctx, string billTmpTableName, bool callByOwner = false, string tempTableName = "", string tmpSumBillName = "", string strDefault = "")
        {
            // Blanks production and expiry dates in the bill temp table for materials whose
            // FISEXPPARTOFLOT flag is '1'. This must run before the aggregation below, so that
            // such rows group together whatever dates the bills carried.
            string strSql = string.Format(@"MERGE INTO {0} IT 
USING (SELECT FMATERIALID FROM T_BD_MATERIALSTOCK WHERE FISEXPPARTOFLOT = '{1}' ) IT2
ON (IT.FMATERIALID = IT2.FMATERIALID)
WHEN MATCHED THEN UPDATE
SET IT.FPRODUCEDATE = NULL,IT.FEXPIRYDATE = NULL", billTmpTableName, '1');
            DBUtils.ExecuteWithTime(ctx, strSql, null, 120);
            
            // Every dimension column is NOT NULL with a 0 or strDefault default. FCOMBINEID is a
            // persisted computed key built from material, org, stock, keeper type+id, owner
            // type+id, location, aux prop, status, lot and BOM. For example, material 100, org 1,
            // stock 5, keeper BD_KeeperOrg/1, owner BD_OwnerOrg/1, location 0, aux 0, status 10,
            // lot 0, BOM 0 gives "100_1_5BD_KeeperOrg1BD_OwnerOrg1_0_0_10_0_0". MTO, project,
            // units and dates are not part of it.
            string strInventoryTmpTable = string.Format(@"CREATE TABLE {0} (
FMATERIALID INT DEFAULT 0 NOT NULL,
FSTOCKORGID INT DEFAULT 0 NOT NULL,
FKEEPERTYPEID VARCHAR(36) DEFAULT '{1}' NOT NULL,
FKEEPERID INT DEFAULT 0 NOT NULL,
FOWNERTYPEID VARCHAR(36) DEFAULT '{1}' NOT NULL,
FOWNERID INT DEFAULT 0 NOT NULL,
FSTOCKID INT DEFAULT 0 NOT NULL,
FSTOCKLOCID INT DEFAULT 0 NOT NULL,
FAUXPROPID INT DEFAULT 0 NOT NULL,
FSTOCKSTATUSID INT DEFAULT 0 NOT NULL,
FLOT INT DEFAULT 0 NOT NULL,
FBOMID INT DEFAULT 0 NOT NULL,
FMTONO NVARCHAR(255) DEFAULT '{1}' NOT NULL,
FPROJECTNO NVARCHAR(30) DEFAULT '{1}' NOT NULL,
FPRODUCEDATE DATETIME,
FEXPIRYDATE DATETIME,
FBASEUNITID INT DEFAULT 0 NOT NULL,
FBASERECEIVEQTY DECIMAL(23,10) DEFAULT 0 NOT NULL,
FBASESENDQTY DECIMAL(23,10) DEFAULT 0 NOT NULL,
FSECUNITID INT DEFAULT 0 NOT NULL,
FSECRECEIVEQTY DECIMAL(23,10) DEFAULT 0 NOT NULL,
FSECSENDQTY DECIMAL(23,10) DEFAULT 0 NOT NULL,
FCOMBINEID AS ( TO_CHAR(FMATERIALID) || TO_CHAR('_') || TO_CHAR(FSTOCKORGID) || TO_CHAR('_') || TO_CHAR(FSTOCKID) 
	 || TO_CHAR(FKEEPERTYPEID) || TO_CHAR(FKEEPERID) 
	 || TO_CHAR(FOWNERTYPEID) || TO_CHAR(FOWNERID) || TO_CHAR('_') 
     || TO_CHAR(FSTOCKLOCID) || TO_CHAR('_') || TO_CHAR(FAUXPROPID) || TO_CHAR('_') 
     || TO_CHAR(FSTOCKSTATUSID) || TO_CHAR('_') || TO_CHAR(FLOT) || TO_CHAR('_') || TO_CHAR(FBOMID)) PERSISTED
)", tmpSumBillName, strDefault);

            // The table must exist before the INSERT…SELECT below fills it.
            CommonFunction.ExecuteSimpleDDLSql(ctx, strInventoryTmpTable);

            // BASE+SEC 数量统一在此区分加减后然后再持久化到临时表

            StringBuilder strSum = new StringBuilder();
            strSum.AppendFormat("INSERT INTO {0}(FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,", tmpSumBillName);
            strSum.Append("FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,FBOMID,FAUXPROPID,FMTONO,FPROJECTNO,FBASEUNITID,FSECUNITID,FSTOCKSTATUSID,");
            strSum.Append("FLOT,FPRODUCEDATE,FEXPIRYDATE,FBASERECEIVEQTY,FSECRECEIVEQTY,FBASESENDQTY,FSECSENDQTY ) ");
            // Material, owner, keeper, stock, BOM, units and lot are translated to their
            // FMASTERID, so bills that reference copies of the same master data under different
            // use orgs fall into one group.
            strSum.Append(" SELECT TM.FMASTERID AS FMATERIALID,TBT.FSTOCKORGID,TBT.FOWNERTYPEID,TOW.FMASTERID AS FOWNERID,");
            strSum.Append("TBT.FKEEPERTYPEID,TK.FMASTERID AS FKEEPERID,TS.FMASTERID AS FSTOCKID,");
            // ISNULL fills the NOT NULL target columns with 0 when a bill row has no location,
            // BOM, aux property, secondary unit or lot.
            strSum.Append("ISNULL(TBT.FSTOCKLOCID,0) AS FSTOCKLOCID,");
            strSum.Append("ISNULL(TBOM.FMASTERID,0) AS FBOMID,ISNULL(TBT.FAUXPROPID,0) AS FAUXPROPID");
            // strDefault is also the column default for FMTONO and FPROJECTNO, so missing values
            // match rows that omitted these columns.
            strSum.AppendFormat(",ISNULL(TBT.FMTONO,'{0}') AS FMTONO,ISNULL(TBT.FPROJECTNO,'{0}') AS FPROJECTNO,", strDefault);
            strSum.Append("TUB.FMASTERID AS FBASEUNITID,ISNULL(TUC.FMASTERID,0) AS FSECUNITID,TBT.FSTOCKSTATUSID,");
            strSum.Append("ISNULL(TLT.FMASTERID, 0) AS FLOT,");
            strSum.Append("TBT.FPRODUCEDATE, ");
            strSum.Append("TBT.FEXPIRYDATE, ");                       
            // FQTYADDOPTION decides the direction. For example, rows of 10 at option 1 and 4 at
            // option -1 in one group give receive 10 and send 4. Rows with any other option add to
            // neither.
            strSum.Append("SUM(CASE WHEN TBT.FQTYADDOPTION = 1 THEN TBT.FBASEQTY ELSE 0 END) AS FBASERECEIVEQTY,");
            strSum.Append("SUM(CASE WHEN TBT.FQTYADDOPTION = 1 THEN TBT.FSECQTY ELSE 0 END) AS FSECRECEIVEQTY,");
            strSum.Append("SUM(CASE WHEN TBT.FQTYADDOPTION = -1 THEN TBT.FBASEQTY ELSE 0 END) AS FBASESENDQTY,");
            strSum.AppendLine("SUM(CASE WHEN TBT.FQTYADDOPTION = -1 THEN TBT.FSECQTY ELSE 0 END) AS FSECSENDQTY ");
            strSum.AppendFormat("  FROM {0} TBT  ", billTmpTableName);
            // The INNER JOINs drop bill rows with no matching owner, keeper, stock, material,
            // material-stock record or base unit. The LEFT JOINs keep rows lacking a BOM,
            // secondary unit or lot.
            strSum.AppendFormat(" INNER JOIN {0} TOW ON TBT.FOWNERTYPEID = TOW.FFORMID AND TBT.FOWNERID = TOW.FITEMID ", "V_ITEMCLASS_OWNER");
            strSum.AppendFormat(" INNER JOIN {0} TK ON TBT.FKEEPERTYPEID = TK.FFORMID AND TBT.FKEEPERID = TK.FITEMID ", "V_ITEMCLASS_KEEPER");
            strSum.AppendFormat(" INNER JOIN {0} TS ON TBT.FSTOCKID = TS.FSTOCKID ", "T_BD_STOCK");
            strSum.AppendFormat(" INNER JOIN {0} TM ON TBT.FMATERIALID = TM.FMATERIALID ", "T_BD_MATERIAL");
            strSum.AppendFormat(" INNER JOIN {0} TMS ON TM.FMATERIALID = TMS.FMATERIALID ", "T_BD_MATERIALSTOCK");
            strSum.AppendFormat(" LEFT JOIN T_ENG_BOM TBOM ON TBT.FBOMID = TBOM.FID");
            strSum.AppendFormat(" INNER JOIN {0} TUB ON TBT.FBASEUNITID = TUB.FUNITID", "T_BD_UNIT");
            strSum.AppendFormat(" LEFT JOIN {0} TUC ON TBT.FSECUNITID = TUC.FUNITID", "T_BD_UNIT");
            strSum.AppendFormat(" LEFT JOIN {0} TLT ON TBT.FLOT = TLT.FLOTID", "T_BD_LOTMASTER");
            // Only rows flagged '1' in FUPSTOCKFLAG are summed.
            strSum.AppendLine(" WHERE TBT.FUPSTOCKFLAG = '1'");

            // In the owner-based pass, initial-inventory (STK_InvInit) rows count only for stock
            // orgs whose FSTKCLOSEDATE in tempTableName is null; all other forms pass regardless.
            if (callByOwner)
            {
                strSum.AppendLine(" AND (TBT.FFORMID <> 'STK_InvInit' OR  (TBT.FFORMID = 'STK_InvInit' AND  ");
                strSum.AppendFormat("  TBT.FSTOCKORGID IN (SELECT FSTOCKORGID FROM {0} WHERE FSTKCLOSEDATE IS NULL )))", tempTableName);
            }

            // The grouping also covers MTO, project, units and dates, which FCOMBINEID omits.
            // Several summary rows can therefore share one FCOMBINEID, so the index created below
            // is not unique.
            strSum.AppendLine(" GROUP BY TM.FMASTERID,TBT.FSTOCKORGID,TBT.FOWNERTYPEID,TOW.FMASTERID,");
            strSum.AppendLine("TBT.FKEEPERTYPEID,TK.FMASTERID,TS.FMASTERID,");
            strSum.AppendLine("TBT.FSTOCKLOCID,TBOM.FMASTERID,");
            strSum.AppendLine("TBT.FAUXPROPID,TBT.FMTONO,TBT.FPROJECTNO,");
            strSum.AppendLine("TUB.FMASTERID,TUC.FMASTERID,TBT.FSTOCKSTATUSID,");
            strSum.AppendLine("TLT.FMASTERID,TBT.FPRODUCEDATE,TBT.FEXPIRYDATE");
            DBUtils.ExecuteWithTime(ctx, strSum.ToString(), null, 900);

            // 添加索引
            strSql = string.Format("CREATE INDEX {0} ON {1} (FCOMBINEID)", tmpSumBillName.Replace("TMP", "IXD"), tmpSumBillName);
            // The index is created after the bulk insert, so the insert does not have to maintain
            // it. Its name is the table name with "TMP" replaced by "IXD", for example TMP1234
            // becoming IXD1234.
            CommonFunction.ExecuteSimpleDDLSql(ctx, strSql);
        }
        #endregion

        /// <summary>
        /// 计算本期结余数量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tmpDataTableName">中间表</param>
        #region 计算临时表余额数量
        private void CalTmpDataEndQty(Context ctx, string tmpDataTableName)
        {
            // Applies end = begin + receive - send to every row of the table for both base and
            // secondary units; for example, begin 5, receive 10, send 4 gives 11. It must run
            // after the opening balances and bill quantities are filled, and before the
            // negative-stock check reads the end columns.
            StringBuilder strCalSql = new StringBuilder();
            strCalSql.AppendFormat("UPDATE {0} ", tmpDataTableName);
            strCalSql.AppendLine(" SET FBASEENDQTY = FBASEBEGQTY + FBASERECEIVEQTY - FBASESENDQTY,");
            strCalSql.AppendLine(" FSECENDQTY = FSECBEGQTY + FSECRECEIVEQTY - FSECSENDQTY;");
            DBUtils.ExecuteWithTime(ctx, strCalSql.ToString(), null, 120);        
        }
        #endregion

        /// <summary>
        /// 将单据余额临时表记录和库存余额临时表记录备份到日志表中
        /// </summary>
        /// <param name="tranId"></param>
        #region 将临时表记录备份到日志
        private void BackUpBalTempData(Context ctx,
            List<StockOrgOperateResult> ret, string balResultTableName, 
            string billTmpTableName, string tranId)
        {
            // The successful stock org IDs become a comma-separated IN list, such as
            // "100001,100002". If no org succeeded, the method returns without logging anything.
            IEnumerable<string> successIds = ret.Where(p => p.OperateSuccess).Select(p => p.StockOrgID.ToString());
            string strRet = "";

            if (successIds != null
                && successIds.Count() > 0)
            {
                strRet = string.Join(",", successIds);
            }
            if (string.IsNullOrWhiteSpace(strRet))
            {
                return;
            }

            StringBuilder strSql = new StringBuilder();
            // Copies every bill temp row for the successful orgs into the occurrence log with no
            // FUPSTOCKFLAG filter. Quantities are multiplied by FQTYADDOPTION, so sends are stored
            // as negatives; for example, 4 at option -1 is logged as -4.
            strSql.AppendFormat(@"INSERT /*+ APPEND */ INTO T_STK_STKBALOCCURLOG (FTRANID,FUPSTOCKFLAG,FFORMID,FQTYADDOPTION,FSTOCKORGID,
FMATERIALID,FLOT,FAUXPROPID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FBASEQTY,
FBASEUNITID,FSECQTY,FSECUNITID,FKEEPERID,FKEEPERTYPEID,FOWNERID,
FOWNERTYPEID,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,
FBILLID,FBILLNO,FBILLDATE,
FBILLSTATUS,FBILLCANCELSTATUS)
SELECT @BalTranId,FUPSTOCKFLAG,FFORMID,FQTYADDOPTION,FSTOCKORGID,
FMATERIALID,FLOT,FAUXPROPID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,TO_DECIMAL(FBASEQTY * FQTYADDOPTION, 23, 10),
FBASEUNITID,TO_DECIMAL(FSECQTY * FQTYADDOPTION,23,10),FSECUNITID,FKEEPERID,FKEEPERTYPEID,FOWNERID,
FOWNERTYPEID,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,
FBILLID,FBILLNO,FBILLDATE,
FBILLSTATUS,FBILLCANCELSTATUS
FROM {0} WHERE FSTOCKORGID IN ({1}) ", billTmpTableName, strRet );
            List<SqlParam> sqlParams = new List<SqlParam>();
            // The same transaction ID is bound to both log inserts so their rows can be matched
            // later.
            sqlParams.Add(new SqlParam("@BalTranId", KDDbType.String, tranId));
            DBUtils.ExecuteWithTime(ctx, strSql.ToString(), sqlParams, 900);

            strSql = new StringBuilder();
            // Records the computed begin, receive, send and end quantities per balance dimension
            // from the result table, under the same transaction ID.
            strSql.AppendFormat(@"INSERT /*+ APPEND */ INTO T_STK_STKBALRESULTLOG (FTRANID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,
FSTOCKLOCID,FMATERIALID,FBOMID,FAUXPROPID,FMTONO,FPROJECTNO,FBASEUNITID,FSECUNITID,FSTOCKSTATUSID,FLOT,FPRODUCEDATE,FEXPIRYDATE,FBASEENDQTY,FSECENDQTY,
FBASEBEGQTY,FSECBEGQTY,FBASERECEIVEQTY,FSECRECEIVEQTY,FBASESENDQTY,FSECSENDQTY)
SELECT @BalTranId,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,FMATERIALID,FBOMID,FAUXPROPID,FMTONO,FPROJECTNO,
FBASEUNITID,FSECUNITID,FSTOCKSTATUSID,FLOT,FPRODUCEDATE,FEXPIRYDATE,FBASEENDQTY,FSECENDQTY,FBASEBEGQTY,FSECBEGQTY,FBASERECEIVEQTY,FSECRECEIVEQTY,
FBASESENDQTY,FSECSENDQTY FROM {0}  WHERE FSTOCKORGID IN ({1}) ",balResultTableName, strRet);
            sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@BalTranId", KDDbType.String, tranId));
            DBUtils.ExecuteWithTime(ctx, strSql.ToString(), sqlParams, 900);
        }
        #endregion

        /// <summary>
        /// 将需要更新到（正式）余额表的数据直接整体更新
        /// </summary>
        /// <param name="billTmpTableName">单据余额临时表</param>
        /// <param name="tmpDataTableName">中间表</param>
        /// <param name="closeDate">关账日期</param>
        #region 将临时表数据整体更新到余额
        private void UpdateInvBaltable(Context ctx, List<StockOrgOperateResult> ret, 
            string tmpDataTableName, string billTmpTableName, DateTime closeDate)
        {
            // Builds the same successful-org IN list as the backup; if no org succeeded,
            // T_STK_INVBAL and the ID counter stay untouched.
            IEnumerable<string> successIds = ret.Where(p => p.OperateSuccess).Select(p => p.StockOrgID.ToString());
            string strRet = "";

            if (successIds != null
                && successIds.Count() > 0)
            {
                strRet = string.Join(",", successIds);
            }
            if (string.IsNullOrWhiteSpace(strRet))
            {
                return;
            }


            StringBuilder strTxt = new StringBuilder();
            List<string> txtList = new List<string>();
            // Counts the rows that have at least one nonzero quantity. That count sizes the block
            // of new IDs reserved below, so it must use the same filter as the final INSERT.
            int nTotalCount = DBUtils.ExecuteScalar<int>(ctx,
                string.Format(@"SELECT COUNT(1) FROM {0} WHERE FSTOCKORGID IN ({1}) 
AND (FBASEBEGQTY <> 0 OR FSECBEGQTY <> 0 OR FBASERECEIVEQTY <> 0 OR FSECRECEIVEQTY <> 0 OR FBASESENDQTY <> 0 OR 
     FSECSENDQTY <> 0 OR FBASEENDQTY <> 0 OR FSECENDQTY <> 0)", tmpDataTableName, strRet), 0);

            if (nTotalCount <= 0)
            {
                return;
            }

            // The starting ID is the larger of the current MAX(FID) in T_STK_INVBAL and the
            // MAXCLOSEID value kept in T_BAS_SYSTEMPROFILE.
            long maxInvBalId = DBUtils.ExecuteScalar<long>(ctx,
                    string.Format("SELECT MAX(FID) FROM {0} ", "T_STK_INVBAL"), 1);
            //   库存余额表新增ID从该表中取，表名为 T_BAS_SYSTEMPROFILE, FKEY为'MAXCLOSEID'
            bool bIsRecord = true;

            // 采用PUB_COMMON_GetLastestID，当前方式还是慢，因此采用在业务系统参数中表中维护最大关账ID的方式
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, @"SELECT FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = 'STK' AND FORGID = 0 AND FACCOUNTBOOKID = 0 AND FKEY = 'MAXCLOSEID' AND FACCTPOLICYID = 0 AND FACCTSYSTEMID = 0"))
            {
                // With no profile row, bIsRecord becomes false and the row is inserted below. A
                // row holding NULL leaves the MAX(FID) value in place.
                if (reader.Read())
                {
                    if (!reader[0].Equals(DBNull.Value))
                    {
                        long maxCloseId = Convert.ToInt64(reader[0]);
                        maxInvBalId = maxInvBalId > maxCloseId ? maxInvBalId : maxCloseId;
                    }
                }
                else
                {
                    bIsRecord = false; 
                }
            }
            // A zero starting point becomes 1, so generated IDs begin at 2.
            maxInvBalId = (maxInvBalId == 0 ? 1 : maxInvBalId);

            string strMaxId = "";
            if (bIsRecord)
            {
                // Reserves the block by storing start + count. For example, start 5000 with 120
                // rows stores 5120, and the insert uses IDs 5001 to 5120. The counter is written
                // before the insert, so the next close starts above this block.
                strMaxId = string.Format(@"UPDATE T_BAS_SYSTEMPROFILE SET FVALUE = '{0}' 
WHERE FCATEGORY = 'STK' AND FORGID = 0 AND FACCOUNTBOOKID = 0 AND FKEY = 'MAXCLOSEID' AND FACCTPOLICYID = 0 AND FACCTSYSTEMID = 0",
                              maxInvBalId + nTotalCount);
            }
            else
            {
                strMaxId = string.Format(@"INSERT INTO T_BAS_SYSTEMPROFILE(FCATEGORY,FORGID,FACCOUNTBOOKID,FKEY,FVALUE,FACCTPOLICYID,FACCTSYSTEMID)
VALUES ('STK',0,0,'MAXCLOSEID','{0}',0,0)", maxInvBalId + nTotalCount);
            }

            DBUtils.ExecuteWithTime(ctx, strMaxId, null, 120);
            //  将中间表的数据直接插到库存余额表中
            string sCloseDate = " {ts'" + closeDate.ToString("yyyy-MM-dd HH:mm:ss") + "'} ";

            // ROW_NUMBER ordered by material, plus the start ID, gives consecutive FIDs within the
            // reserved block. Rows are written with FBALTYPE 0, and the org list and nonzero
            // filter are the same as in the count.
            strMaxId = string.Format(@"INSERT INTO {0}(FID,FBALTYPE,FBALDATE,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,
FKEEPERID,FSTOCKID,FSTOCKLOCID,FMATERIALID,FBOMID,FAUXPROPID,FMTONO,FPROJECTNO,FBASEUNITID,
FSECUNITID,FSTOCKSTATUSID,FLOT,FPRODUCEDATE,FEXPIRYDATE,FBASEBEGQTY,FSECBEGQTY,FBASERECEIVEQTY,
FSECRECEIVEQTY,FBASESENDQTY,FSECSENDQTY,FBASEENDQTY,FSECENDQTY) 
SELECT ROW_NUMBER() OVER (ORDER BY T0.FMATERIALID) + {1} AS FID,0,{2},T0.FSTOCKORGID,T0.FOWNERTYPEID,T0.FOWNERID,T0.FKEEPERTYPEID,
T0.FKEEPERID,T0.FSTOCKID,T0.FSTOCKLOCID,T0.FMATERIALID,T0.FBOMID,T0.FAUXPROPID,T0.FMTONO,T0.FPROJECTNO,T0.FBASEUNITID,
T0.FSECUNITID,T0.FSTOCKSTATUSID,T0.FLOT,T0.FPRODUCEDATE,T0.FEXPIRYDATE,T0.FBASEBEGQTY,T0.FSECBEGQTY,T0.FBASERECEIVEQTY,
T0.FSECRECEIVEQTY,T0.FBASESENDQTY,T0.FSECSENDQTY,T0.FBASEENDQTY,T0.FSECENDQTY FROM {3} T0 WHERE T0.FSTOCKORGID IN ({4}) 
 AND (T0.FBASEBEGQTY <> 0 OR T0.FSECBEGQTY <> 0 OR T0.FBASERECEIVEQTY <> 0 OR T0.FSECRECEIVEQTY <> 0 OR T0.FBASESENDQTY <> 0 OR 
     T0.FSECSENDQTY <> 0 OR T0.FBASEENDQTY <> 0 OR T0.FSECENDQTY <> 0)", "T_STK_INVBAL", maxInvBalId, sCloseDate, tmpDataTableName, strRet);
            DBUtils.ExecuteWithTime(ctx, strMaxId, null, 900);
        }
        #endregion

        #region 按货主获取日结数据
        /// <summary>
        /// 按货主组织获取日结数据 - 独立事务
        /// </summary>
        /// <param name="ctx">PaaS API 会话</param>
        /// <param name="owners">货主</param>
        /// <param name="endDate">关账日期</param>
        /// <param name="checkMinus">是否校验负库存</param>
        /// <param name="checkStkCountBillAudit">是否检查盘点单审核</param>
        /// <param name="checkStkBillDraft">是否检查暂存库存业务单据</param>
        /// <param name="tempTableName">临时表名</param>
        public List<StockOrgOperateResult> GetDateInvBalByOwner(Context ctx, List<OwnerRelateStockOrg> owners, DateTime endDate,
            string tempTableName, bool checkMinus = true, bool checkStkCountBillAudit = true, bool checkStkBillDraft = true)
        {
            // A null or empty owner list returns null rather than an empty list, so callers must
            // check for null.
            if (owners == null || owners.Count < 1)
            {
                return null;
            }

            // 返回结果
            List<StockOrgOperateResult> ret = new List<StockOrgOperateResult>();

            using (new SessionScope())
            {
                // 创建货主相关的库存组织临时表
                string ownerOrgTable = "";
                // Creates and fills the owner/stock-org temp table. When it yields no rows, the
                // table is dropped if it was named and the method returns null without starting a
                // transaction.
                int nOwnerCount = InitOwnerInvBalTmpTable(ctx, owners, endDate, out ownerOrgTable);
                if (nOwnerCount <= 0)
                {
                    if (!string.IsNullOrWhiteSpace(ownerOrgTable))
                    {
                        DBUtils.DropSessionTemplateTable(ctx, ownerOrgTable);
                    }
                    return null;
                }

                // 获取启用和停用的单据节点标识列表
                List<string> useStockFormIds = new List<string>();
                List<string> blankStockFormIds = new List<string>();
                CommonService.GetUseAndBlankStockFormIds(ctx, ref useStockFormIds, ref blankStockFormIds);

                // The checks, the intermediate-table build and the balance calculation all share
                // one transaction. Any exception before Complete leaves it uncompleted.
                using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.Required))
                {                                     
                    // A sequential GUID identifies this run and is passed both to
                    // GetStockOrgRetInfo and to the negative-stock check.
                    String strTransactionId = SequentialGuid.NewGuid().ToString();
                    // ret is passed in here and to every later check. CheckBillMaterial looks up
                    // its entries by stock org ID to mark failures.
                    GetStockOrgRetInfo(ctx, ownerOrgTable, nOwnerCount, ret, "FOWNERORGID", strTransactionId);

                    CheckStartDateForOwnersStockOrg(ctx, ownerOrgTable, ret);
                    // 检查库存业务单据
                    CheckBillForInvAcctClose(ctx, ownerOrgTable, endDate, useStockFormIds, ret, checkStkBillDraft, true);

                    try
                    {
                        // A validator exception is rethrown as a KDException. Only the original
                        // message is appended after the localized prefix, and the exception is not
                        // attached.
                        CheckInvAccountOffValidator(ctx, ownerOrgTable, nOwnerCount, endDate,
                            owners.Select(p => p.OwnerOrgId).ToList(), ret, checkStkCountBillAudit, true);
                    }
                    catch (Exception ex)
                    {
                        StringBuilder strTxt = new StringBuilder();
                        strTxt.Append(ResManager.LoadKDString("执行关账失败。失败原因：关账校验逻辑执行异常！", "004001030009612", SubSystemType.SCM));
                        strTxt.Append("\r\n");
                        strTxt.Append(ex.Message);
                        throw new KDException("", strTxt.ToString());
                    }

                    // 构建关账中间表
                    BuildInvBalTmpTable(ctx, tempTableName);

                    // 将货主组织相关的库存组织的期初余额数据获取到日结临时表中去
                    FillOwnerPreDataFromInvBal(ctx, tempTableName, endDate, ownerOrgTable);

                    // Limits bill data to rows whose owner type is BD_OwnerOrg and whose stock org
                    // and owner pair appears in the owner table. The SETTING[...] placeholders are
                    // handed to the service as written.
                    StockBillDataService ser = new StockBillDataService(ctx, GetOwnerOrgDateInfo(ctx, endDate, ownerOrgTable));
                    string strBillTmpTable = ser.BuildStockBillData(null, string.Format(@" SETTING[FOWNERTYPEID] = 'BD_OwnerOrg' AND EXISTS(
 SELECT 1 FROM {0} OT WHERE SETTING[FSTOCKORGID] = OT.FSTOCKORGID AND SETTING[FOWNERID] = OT.FOWNERORGID )", ownerOrgTable));

                    // 关账之前检查单据体物料是否存在的
                    CheckBillMaterial(ctx, ret, strBillTmpTable);

                    FillBillAppData(ctx, tempTableName, strBillTmpTable, true, ownerOrgTable);

                    // End quantities are computed only after both the opening balances and the
                    // bill quantities are present.
                    CalTmpDataEndQty(ctx, tempTableName);

                    // 负库存校验
                    CheckMinusInv(ctx, ret, tempTableName, checkMinus, strTransactionId, true);
                   
                    // The bill temp table is dropped inside the transaction. The owner table is
                    // dropped after it but still inside the session scope.
                    CommonService.DropTmpTable(ctx, strBillTmpTable);
                    scope.Complete();
                }

                // 清除货主组织相关的临时表
                DBUtils.DropSessionTemplateTable(ctx, ownerOrgTable);
            }

            // Returns per-org results with failures marked. This method writes nothing to
            // T_STK_INVBAL.
            return ret;
        }
        #endregion

        #region 单据物料检查
        /// <summary>
        /// 单据物料检查
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="tempTableName"></param>
        private void CheckBillMaterial(Context ctx, List<StockOrgOperateResult> ret, string tempTableName)
        {
            // 获取单据物料的基础资料策略类型
            string strSql = @"SELECT FSTRATEGYTYPE FROM T_META_BASEDATATYPE WHERE FBASEDATATYPEID = 'BD_MATERIAL' ";
            // Strategy type 1 skips the check entirely, since any org the material is assigned to
            // is accepted.
            int nStartegyType = DBUtils.ExecuteScalar<int>(ctx, strSql, 0);
            //负责项目策略
            if (nStartegyType == 1)
            {
                // 达到负责项目的任意组织均可
                return;
            }

            // The template takes six values in order: bill name, bill number, material number,
            // material name, org number and org name.
            string strMsg = ResManager.LoadKDString("【{0}】【{1}】中【{2}】【{3}】的物料内码与使用组织【{4}】【{5}】下的内码不一致。", "004001030028306", SubSystemType.SCM);

            // Reports bill rows whose material's use org differs from the bill's stock org. Forms
            // without a name row in the user's locale are dropped by the INNER JOIN, while missing
            // material or org names come back as NULL.
            strSql = string.Format(@"SELECT T1L.FNAME AS FBILLNAME,T2.FBILLNO,T3.FNUMBER AS FMATNUMBER,T3L.FNAME AS FMATNAME,
T4.FNUMBER AS FORGNUMBER,T4L.FNAME AS FORGNAME,T2.FSTOCKORGID FROM {0} T2 
INNER JOIN T_META_OBJECTTYPE_L T1L ON T1L.FID = T2.FFORMID AND T1L.FLOCALEID = @LocaleId
INNER JOIN T_BD_MATERIAL T3 ON T2.FMATERIALID = T3.FMATERIALID AND T2.FSTOCKORGID <> T3.FUSEORGID
LEFT JOIN T_BD_MATERIAL_L T3L ON T3.FMATERIALID = T3L.FMATERIALID AND T3L.FLOCALEID = @LocaleId
INNER JOIN T_ORG_ORGANIZATIONS T4 ON T2.FSTOCKORGID = T4.FORGID
LEFT JOIN T_ORG_ORGANIZATIONS_L T4L ON T4.FORGID = T4L.FORGID AND T4L.FLOCALEID = @LocaleId", tempTableName);
            // All localized names are read in the current user's locale.
            SqlParam sqlParam = new SqlParam("@LocaleId", KDDbType.Int32, ctx.UserLocale.LCID);

            using (IDataReader dr = DBUtils.ExecuteReader(ctx, strSql, sqlParam))
            {
                while (dr.Read())
                {
                    // Each mismatch fails the matching stock org and adds one error of type 5.
                    // Several mismatches add several errors to the same org, and rows for orgs not
                    // in ret are ignored.
                    StockOrgOperateResult result = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(dr["FSTOCKORGID"]));
                    if (result != null)
                    {
                        result.OperateSuccess = false;
                        result.ErrInfo.Add(new OperateErrorInfo()
                        {
                            ErrType = 5,
                            ErrObjType = "",
                            ErrObjKeyField = "",
                            ErrObjKeyID = "",
                            ErrMsg = string.Format(strMsg, dr["FBILLNAME"] is DBNull ? "" : dr["FBILLNAME"],
                            dr["FBILLNO"] is DBNull ? "" : dr["FBILLNO"],
                            dr["FMATNUMBER"] is DBNull ? "" : dr["FMATNUMBER"],
                            dr["FMATNAME"] is DBNull ? "" : dr["FMATNAME"],
                            dr["FORGNUMBER"] is DBNull ? "" : dr["FORGNUMBER"],
                            dr["FORGNAME"] is DBNull ? "" : dr["FORGNAME"])
                        });
                    }
                }
            }

        }

        #endregion
    }
}
