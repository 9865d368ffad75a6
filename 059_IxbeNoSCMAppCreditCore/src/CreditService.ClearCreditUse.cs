/*
 * Recalculates how much customer credit is in use by rebuilding the credit tables from business
 * documents, and adds up per-customer open receivable balances. ClearCreditAmountUseTb is the
 * entry point: BeforeClearCreditUsePrepare fills a CreditReCalArgs whose ComplexParam dictionary
 * carries the filter, settings, system parameter and recalc id. ExecClearSql then reads those
 * entries, runs each document plug-in's SQL against scratch tables, and either returns a preview
 * or moves the results into the live tables in one transaction. ExecInnerReCalSql runs a similar
 * pipeline for plug-ins the caller supplies. getCurrenceArReceive is a separate query that reads
 * only the receivable, receipt and refund tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.Business;
using Kingdee.BOS.Core.DynamicForm.Business.Args;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.CRE;
using IxbeNo.SCM.Common.BusinessEntity.Credit;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;

namespace IxbeNo.SCM.App.Credit.Core
{

    public partial class CreditService : ICreditService
    {

        /// <summary>
        /// Returns one dictionary per customer master id, with key "CUSRID" holding the id and
        /// "SUM" holding receivable minus receipts plus refunds, counting only audited documents
        /// dated on or before periodEndDate in the given sales org. The list is empty when the
        /// credit bill setting has none of the three AR forms.
        /// </summary>
        public List<Dictionary<string, object>> getCurrenceArReceive(int year, int month, List<long> custIDS, Context txt, long orgId, DateTime periodBeginDate, DateTime periodEndDate)
        {

            // Duplicate ids are dropped before they are joined into the SQL IN list.
            List<long> custs = custIDS.Distinct().ToList();

            List<Dictionary<string, object>> reloutList = new List<Dictionary<string, object>>();

            IMetaDataService metadataService = ServiceHelper.GetService<IMetaDataService>();

            // The CASE takes FCUSTITEMID whenever FCUSTID is null or blank, so each setting row
            // yields the customer column that the later joins use.
            string sqlBillsetFormTop3 = @"SELECT  T.FBILLFORMID,T.FBILLNO,CASE WHEN ISNULL(T.FCUSTID,' ')=' ' THEN T.FCUSTITEMID ELSE T.FCUSTID END AS FCUSTID,T.FORGID,T.FDATE,T.FAMOUNT,FENTRYKEY,T.FCURRENCYID
                              FROM T_CRE_CREDITBILLSET T WHERE T.FBILLFORMID IN ('AR_RECEIVEBILL','AR_REFUNDBILL','AR_receivable') ";
            DynamicObjectCollection billsetFormTop3 = DBUtils.ExecuteDynamicObject(txt, sqlBillsetFormTop3);
            string custlist = string.Join(",", custs);
            string sql = "";
            // Each of the three forms builds its SQL only if it has a row in the setting; a form
            // without a row adds nothing to the totals.
            DynamicObject receivableRow = billsetFormTop3.Where(p => Convert.ToString(p["FBILLFORMID"]).EqualsIgnoreCase("AR_receivable")).FirstOrDefault();
            string custfield;
            if (!receivableRow.IsNullOrEmpty())
            {
                custfield = Convert.ToString(receivableRow["FCUSTID"]);
                if (custfield.IsNullOrEmptyOrWhiteSpace())
                {
                    // When the setting names no column, the receivable joins to the customer
                    // through FCUSTOMERID.
                    custfield = "FCUSTOMERID";
                }
                // Sums the unwritten-off part of each payment plan line (pay amount minus
                // written-off amount) for audited, non-cash-sale receivables that are not written
                // off or only partly written off. It groups by customer master, so receivables
                // from different customer records under one master add together.
                sql = string.Format(@"SELECT TC.FMASTERID AS FCUSTMASTERID,T1.FCURRENCYID,SUM(TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR) AS CURRENCEARRECEIVEFROM,0 AS FRECEIVEAMOUNTFOR,0 AS FREFUNDTOTALAMOUNTFOR
FROM T_AR_RECEIVABLE T1
JOIN T_BD_CUSTOMER TC ON T1.{0} = TC.FCUSTID
JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0 
WHERE T1.FSALEORGID={1} AND TC.FMASTERID in ({2})  and T1.FDOCUMENTSTATUS='C' and  T1.FSETACCOUNTTYPE<>'2' 
    AND T1.FCASHSALE = '0' AND T1.FDATE<={3}
GROUP BY TC.FMASTERID,T1.FCURRENCYID", custfield, orgId, custlist, periodEndDate.ToKSQlFormat());
            }
            DynamicObject reciveRow = billsetFormTop3.Where(p => Convert.ToString(p["FBILLFORMID"]).EqualsIgnoreCase("AR_RECEIVEBILL")).FirstOrDefault();
            string receivebill;
            string sql2;
            if (!reciveRow.IsNullOrEmpty())
            {
                receivebill = Convert.ToString(reciveRow["FCUSTID"]);
                if (receivebill.IsNullOrEmptyOrWhiteSpace())
                {
                    // Receipts and refunds fall back to the FCONTACTUNIT column when the setting
                    // names no customer column.
                    receivebill = "FCONTACTUNIT";
                }
                // Each branch puts its amount in its own column and zero in the other two, so all
                // branches share one row shape and can be joined with UNION ALL.
                sql2 = string.Format(@"SELECT TC.FMASTERID AS FCUSTMASTERID,T1.FSETTLECUR AS FCURRENCYID,0 AS CURRENCEARRECEIVEFROM,SUM(TR.FRECTOTALAMOUNTFOR - TR.FWRITTENOFFAMOUNTFOR) AS FRECEIVEAMOUNTFOR,0 AS FREFUNDTOTALAMOUNTFOR 
FROM T_AR_RECEIVEBILL T1 
JOIN T_AR_RECEIVEBILLENTRY TR ON T1.FID=TR.FID 
JOIN T_BD_CUSTOMER TC ON T1.{0} = TC.FCUSTID 
WHERE T1.FSALEORGID={1} AND TC.FMASTERID in ({2})  and T1.FDOCUMENTSTATUS='C'  
    AND T1.FWRITTENOFFSTATUS IN ('A','B',' ') AND T1.FCASHSALE = '0' AND T1.FDATE<={3}
GROUP BY TC.FMASTERID,T1.FSETTLECUR", receivebill, orgId, custlist, periodEndDate.ToKSQlFormat());
                // The first branch present becomes the base query, and each later branch is added
                // with UNION ALL.
                if (sql.IsNullOrEmptyOrWhiteSpace())
                {
                    sql = sql2;
                }
                else
                {
                    sql = string.Format(@"{0} 
UNION ALL
{1}", sql, sql2);
                }
            }
            DynamicObject refundbillRow = billsetFormTop3.Where(p => Convert.ToString(p["FBILLFORMID"]).EqualsIgnoreCase("AR_REFUNDBILL")).FirstOrDefault();
            string refund;
            string sql3;
            if (!refundbillRow.IsNullOrEmpty())
            {
                refund = Convert.ToString(refundbillRow["FCUSTID"]);
                if (refund.IsNullOrEmptyOrWhiteSpace())
                {
                    refund = "FCONTACTUNIT";
                }
                sql3 = string.Format(@"SELECT TC.FMASTERID  AS FCUSTMASTERID,T1.FSETTLECUR AS FCURRENCYID,0 AS CURRENCEARRECEIVEFROM,0 AS FRECEIVEAMOUNTFOR,SUM(TR.FREFUNDAMOUNTFOR - TR.FWRITTENOFFAMOUNTFOR) AS FREFUNDTOTALAMOUNTFOR 
FROM T_AR_REFUNDBILL T1 
JOIN T_AR_REFUNDBILLENTRY TR ON T1.FID=TR.FID
JOIN T_BD_CUSTOMER TC ON T1.{0} = TC.FCUSTID 
WHERE T1.FSALEORGID={1} AND TC.FMASTERID in ({2})  and T1.FDOCUMENTSTATUS='C'  
    AND T1.FWRITTENOFFSTATUS IN ('A','B',' ') AND T1.FCASHSALE = '0' AND T1.FDATE<={3}
GROUP BY TC.FMASTERID,T1.FSETTLECUR", refund, orgId, custlist, periodEndDate.ToKSQlFormat());
                if (sql.IsNullOrEmptyOrWhiteSpace())
                {
                    sql = sql3;
                }
                else
                {
                    sql = string.Format(@"{0} 
UNION ALL
{1}", sql, sql3);
                }
            }
            // No setting row for any of the three forms leaves sql empty, and the empty list is
            // returned without running a query.
            if (sql.IsNullOrEmptyOrWhiteSpace())
            {
                return reloutList;
            }
            // The outer query groups only by customer master, so the per-currency rows from the
            // inner branches merge into one row per customer.
            string sql4 = string.Format(@"SELECT FCUSTMASTERID,SUM(CURRENCEARRECEIVEFROM) AS CURRENCEARRECEIVEFROM,SUM(FRECEIVEAMOUNTFOR) AS FRECEIVEAMOUNTFOR,SUM(FREFUNDTOTALAMOUNTFOR)  AS FREFUNDTOTALAMOUNTFOR
FROM ( {0} ) T GROUP BY FCUSTMASTERID", sql);
            DynamicObjectCollection lastobjects = DBUtils.ExecuteDynamicObject(txt, sql4);

            if (!lastobjects.IsNullOrEmpty() && lastobjects.Count > 0)
            {
                foreach (DynamicObject obj in lastobjects)
                {
                    long custid = Convert.ToInt64(obj["FCUSTMASTERID"]);
                    decimal amount1 = Convert.ToDecimal(obj["CURRENCEARRECEIVEFROM"]);
                    decimal amount2 = Convert.ToDecimal(obj["FRECEIVEAMOUNTFOR"]);
                    decimal amount3 = Convert.ToDecimal(obj["FREFUNDTOTALAMOUNTFOR"]);
                    // Receipts reduce the amount owed and refunds add back to it. For example, a
                    // receivable of 1000, receipts of 300 and a refund of 50 give 1000 - 300 + 50
                    // = 750.
                    decimal sumAmount = amount1 - amount2 + amount3;

                    var item = new Dictionary<string, object>();
                    item.Add("CUSRID", custid);
                    item.Add("SUM", sumAmount);
                    reloutList.Add(item);
                }
            }

            return reloutList;
        }



        /// <summary>
        /// 重算指定单据信用占用
        /// </summary>
        public CreditUseCleanMidResult ClearCreditAmountUseTb(Context ctx, ReCalParam recalparam)
        {
            CreditUseCleanMidResult result = null;

            try
            {
                // Throws before any table is touched if the credit system parameter is missing or
                // credit control is off.
                CreditReCalArgs args = this.BeforeClearCreditUsePrepare(ctx, recalparam);
                string trackTableName = "";
                // Forcing IsRefreshTrack on means the track table is always rebuilt on this path.
                recalparam.IsRefreshTrack = true;

                //获取当前最新的信用设置
                DynamicObjectCollection creditSettingCollection = this.GetCreditSetting(ctx);
                trackTableName = this.GetRebuildTrackTempTableName(ctx, creditSettingCollection);
                ((Dictionary<string, object>)args.ComplexParam).Add("RECALTRACKTABLE", trackTableName);

                // The scratch tables are created, used and dropped inside one session scope, in
                // that order.
                using (new SessionScope())
                {
                    CreateReCalTempTable(ctx, args);
                    result = ExecClearSql(args);
                    DeleteReCalTempTable(ctx, args);
                }
                // The rebuilt track temp table is removed only after ExecClearSql has copied its
                // rows.
                DeleteTrackTempTableName(ctx, trackTableName, false);
                return result;
            }
            catch (Exception ex)
            {
                // The error is logged under the CRE category and rethrown unchanged.
                Logger.Error("CRE", "ClearCredit:" + ex.Source, ex);
                throw;
            }
            finally
            {
                // The recalc archive lock is released whether the run succeeds or throws.
                DeleteCreditReCalArchiveLock(ctx, "");
            }
        }

        /// <summary>
        /// Returns a result holding the scratch rows when the filter asks for a preview. Otherwise
        /// it writes to the live tables and returns null. It also returns null when ComplexParam is
        /// null or its ReCalFilter entry is not a ReCalParam.
        /// </summary>
        private CreditUseCleanMidResult ExecClearSql(CreditReCalArgs args)
        {
            List<string> lstSql = new List<string>();
            string sql = "";
            if (args.ComplexParam == null)
            {
                return null;
            }
            ReCalParam reCalFilter = ((Dictionary<string, object>)args.ComplexParam)["ReCalFilter"] as ReCalParam;
            if (reCalFilter == null)
            {
                return null;
            }
            string recalid = Convert.ToString(((Dictionary<string, object>)args.ComplexParam)["RECALID"]);
            string orgIdList = reCalFilter.StrMulOrgIds;
            string objType = reCalFilter.ObjectType;

            // Progress is reported against the recalc id at 5% here and at 75% after the clear SQL
            // has run.
            SetProcessData(args.Context, recalid, 5, ResManager.LoadKDString("正在初始化信用单据。", "004114030007402", SubSystemType.SCM, new object[0]));
            List<ReCalClass> recalBillItems = RegisterCreditReCalBill(args);
            ReCalClass[] reCalArray = recalBillItems.ToArray();

            // The two scratch tables are emptied before any plug-in writes to them, so rows from
            // an earlier run cannot mix into this one.
            lstSql.Add("TRUNCATE TABLE T_CRE_CLEANMIDBILLCREDETAIL");
            lstSql.Add("TRUNCATE TABLE T_CRE_CLEANMIDCREUSEBILLINFO");
            ExecuteSqlArray(args.Context, ref lstSql);

            DeleteOldRecalTableData(args);

            args.isClearCreditUse = "1";
            foreach (ReCalClass recalBillItem in recalBillItems)
            {
                // Dictionary.Add throws on a duplicate key, so the earlier plug-in's Filter is
                // removed first. Each plug-in therefore sees only its own filter while Initial
                // runs.
                if (((Dictionary<string, object>)args.ComplexParam).ContainsKey("Filter"))
                {
                    ((Dictionary<string, object>)args.ComplexParam).Remove("Filter");
                }
                ((Dictionary<string, object>)args.ComplexParam).Add("Filter", recalBillItem.FFilter);
                recalBillItem.ReCalClassObj.Initial(recalBillItem.FormId, args);
            }

            // Fills the write-off summary table before the plug-ins' clear SQL is built.
            GetClearWriteTableInfo(args.Context, args);

            int Count = reCalArray.Count();

            for (int i = 0; i < Count; i++)
            {
                ICreditRecalServicePlugIn item = reCalArray[i].ReCalClassObj;
                // Each plug-in appends its statements to the shared list, and the whole batch runs
                // in one ExecuteSqlArray call.
                item.GetClearSql(ref lstSql);
            }
            ExecuteSqlArray(args.Context, ref lstSql);
            SetProcessData(args.Context, recalid, 75, ResManager.LoadKDString("正在重算关闭状态单据的信用数据。", "004114030007403", SubSystemType.SCM, new object[0]));

            for (int i = 0; i < Count; i++)
            {
                ICreditRecalServicePlugIn item = reCalArray[i].ReCalClassObj;
                // Only plug-ins that report close support add SQL for closed documents.
                if (item.IsSupportClose())
                {
                    item.GetReCalCloseSql(ref lstSql);
                }
            }
            ExecuteSqlArray(args.Context, ref lstSql);
            #region 获取重算数据

            GetReCalWriteSql(args, ref lstSql);

            CreditSystemParam creditSysParam = ((Dictionary<string, object>)args.ComplexParam)["CreditSysParam"] as CreditSystemParam;
            // The material-level write SQL is added only when credit is controlled by customer
            // plus material or by customer plus material group.
            if (creditSysParam.CtrlObjectCustMaterial || creditSysParam.CtrlObjectCustMaterialGroup)
            {
                GetReCalWriteMaterialSql(args, ref lstSql);
            }

            ExecuteSqlArray(args.Context, ref lstSql);
            UpdateTempCreditRelationData(args);

            // The preview path reads the scratch results and deletes this run's data without
            // writing to any live table.
            if (reCalFilter.IsShowMidClearData)
            {

                DynamicObjectCollection results = this.GetClearMidResult(args.Context, args);

                CreditUseCleanMidResult objresult = new CreditUseCleanMidResult();
                objresult.clearMidresults = results;
                objresult.ctx = args.Context;

                DeleteThisRecalTableData(args);
                return objresult;
            }
            else
            {
                // All live-table changes below happen in one required transaction. If Complete is
                // not reached, none of them are committed.
                using (KDTransactionScope trans = new KDTransactionScope(TransactionScopeOption.Required))
                {
                    // Each cleaned document entry is recorded once, keyed by form id and entry id,
                    // and stamped with the filter's CleanDate. Entries already recorded by an
                    // earlier clean are skipped.
                    sql = string.Format("INSERT INTO T_CRE_CLEANCREUSEBILLINFO(FID,FBILLFORMID,FENTRYID,FBILLID,FCLEANDATE,FARCHIVEENTRYID,FBILLCREDITAMOUNT,FEXECCREDITAMOUNT,FCLOSECREDITAMOUNT,FORIENT,FBASEUNITQTY,FSETTLECREDITAMOUNT)" +
                        @"
SELECT NEWID(),T.FBILLFORMID,T.FENTRYID,T.FBILLID,{0},FARCHIVEENTRYID,FBILLCREDITAMOUNT,FEXECCREDITAMOUNT,FCLOSECREDITAMOUNT,FORIENT,FBASEUNITQTY,FSETTLECREDITAMOUNT
FROM T_CRE_CLEANMIDCREUSEBILLINFO T  
" +
"WHERE  NOT EXISTS (SELECT 1 FROM T_CRE_CLEANCREUSEBILLINFO WHERE FBILLFORMID = T.FBILLFORMID AND FENTRYID = T.FENTRYID)", reCalFilter.CleanDate.ToKSQlFormat());
                    DBUtils.Execute(args.Context, sql);
                    for (int i = 0; i < Count; i++)
                    {
                        ReCalClass item = reCalArray[i];
                        ClearAndInsertCreTable(args.Context, item.FormId, args);
                    }
                    // SQL Server empties the track table with TRUNCATE, and other databases use
                    // DELETE.
                    if (args.Context.DatabaseType == DatabaseType.MS_SQL_Server)
                    {
                        sql = "TRUNCATE TABLE T_CRE_TRACK";
                    }
                    else
                    {
                        sql = "DELETE T_CRE_TRACK";
                    }
                    DBUtils.Execute(args.Context, sql);
                    string creTrackTableName = Convert.ToString(((Dictionary<string, object>)args.ComplexParam)["RECALTRACKTABLE"]);
                    List<CreditSetting> creditSettings = ((Dictionary<string, object>)args.ComplexParam)["CreditSettings"] as List<CreditSetting>;
                    string fieldList = GetCreTrackField(creditSettings, "");
                    // Rebuilds T_CRE_TRACK from the temp track table, copying only the columns
                    // that the current credit settings track.
                    sql = string.Format("INSERT INTO T_CRE_TRACK ({0}) SELECT {0} FROM {1} ", fieldList, creTrackTableName);
                    DBUtils.Execute(args.Context, sql);

                    // The credit detail is deleted before it is inserted again, so the detail rows
                    // match the recalculated data.
                    DeleteCreditDetail(args);

                    InsertCreditDetail(args.Context, args);
                    trans.Complete();
                }

                // Runs after the transaction has been committed.
                DeleteThisRecalTableData(args);
                return null;
            }

            #endregion

        }

        /// <summary>
        /// 执行内部重算
        /// </summary>
        public void ExecInnerReCalSql(CreditReCalArgs args, ReCalClass[] recalbillitems)
        {
            // Follows the same recalc pipeline as ExecClearSql but uses each plug-in's GetReCalSql
            // instead of GetClearSql. It does not register plug-ins, call Initial or check for a
            // null ComplexParam, and it writes nothing to the live tables.
            List<string> lstSql = new List<string>();
            string sql = "";
            ReCalParam reCalFilter = ((Dictionary<string, object>)args.ComplexParam)["ReCalFilter"] as ReCalParam;
            if (reCalFilter == null)
            {
                return;
            }
            string recalid = Convert.ToString(((Dictionary<string, object>)args.ComplexParam)["RECALID"]);
            string orgIdList = reCalFilter.StrMulOrgIds;
            string objType = reCalFilter.ObjectType;
            bool IsRefreshTrack = reCalFilter.IsRefreshTrack;

            DeleteOldRecalTableData(args);


            int Count = recalbillitems.Count();

            for (int i = 0; i < Count; i++)
            {
                ICreditRecalServicePlugIn item = recalbillitems[i].ReCalClassObj;
                item.GetReCalSql(ref lstSql);
            }
            ExecuteSqlArray(args.Context, ref lstSql);
            SetProcessData(args.Context, recalid, 75, ResManager.LoadKDString("正在重算关闭状态单据的信用数据。", "004114030007403", SubSystemType.SCM, new object[0]));

            for (int i = 0; i < Count; i++)
            {
                ICreditRecalServicePlugIn item = recalbillitems[i].ReCalClassObj;
                if (item.IsSupportClose())
                {
                    item.GetReCalCloseSql(ref lstSql);
                }
            }
            ExecuteSqlArray(args.Context, ref lstSql);

            // T_CRE_TMPENTRY_CRE is emptied before the write SQL is built, so its rows come only
            // from this recalc.
            sql = "TRUNCATE TABLE T_CRE_TMPENTRY_CRE";
            DBUtils.Execute(args.Context, sql);
            GetReCalWriteSql(args, ref lstSql);
            CreditSystemParam creditSysParam = ((Dictionary<string, object>)args.ComplexParam)["CreditSysParam"] as CreditSystemParam;
            if (creditSysParam.CtrlObjectCustMaterial || creditSysParam.CtrlObjectCustMaterialGroup)
            {
                GetReCalWriteMaterialSql(args, ref lstSql);
            }

            ExecuteSqlArray(args.Context, ref lstSql);
            UpdateTempCreditRelationData(args);

        }



        /// <summary>
        /// Rebuilds the write-off summary table named by args.TempWriteInfo. It totals current
        /// written-off amounts per source form and source bill from both the receivable and payable
        /// match logs.
        /// </summary>
        public void GetClearWriteTableInfo(Context ctx, CreditReCalArgs args)
        {
            ReCalParam reCalFilter = ((Dictionary<string, object>)args.ComplexParam)["ReCalFilter"] as ReCalParam;
            string tempWriteInfo = args.TempWriteInfo;
            string sql = string.Format("TRUNCATE TABLE {0}", tempWriteInfo);
            DBUtils.Execute(ctx, sql);

            // Row-level detail is summed away: a bill with two matched rows of 100 and -30 yields
            // one row of 70. Non-zero rows that net to zero still give a row, because only
            // zero-amount rows are filtered before grouping.
            sql = string.Format(@"
INSERT INTO {0}(FSOURCEFROMID,FSRCBILLID,FCURWRITTENOFFAMOUNTFOR)
SELECT FSOURCEFROMID,FSRCBILLID,sum(FCURWRITTENOFFAMOUNTFOR) AS FCURWRITTENOFFAMOUNTFOR
FROM (
    SELECT T1.FSOURCEFROMID,T1.FSRCBILLID,T1.FSRCROWID,T1.FCURWRITTENOFFAMOUNTFOR 
    FROM T_AR_RECMACTHLOGENTRY T1
        JOIN T_AR_RECMACTHLOG T2 ON T1.FID = T2.FID 
    WHERE T1.FSOURCEFROMID in ('AR_OtherRecAble','AR_receivable', 'AR_RECEIVEBILL', 'AR_REFUNDBILL')   
    UNION ALL 
    SELECT T1.FSOURCEFROMID,T1.FSRCBILLID,T1.FSRCROWID,T1.FCURWRITTENOFFAMOUNTFOR 
    FROM T_AP_PAYMATCHLOGENTRY T1
        JOIN T_AP_PAYMATCHLOG T2 ON T1.FID = T2.FID 
    WHERE T1.FSOURCEFROMID in ('AR_OtherRecAble','AR_receivable', 'AR_RECEIVEBILL', 'AR_REFUNDBILL')
) t 
WHERE t.FCURWRITTENOFFAMOUNTFOR <> 0
GROUP BY FSOURCEFROMID,FSRCBILLID", tempWriteInfo);

            DBUtils.Execute(ctx, sql);
        }


        /// <summary>
        /// 占用额度重算预处理
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="recalparam"></param>
        /// <returns></returns>
        private CreditReCalArgs BeforeClearCreditUsePrepare(Context ctx, ReCalParam recalparam)
        {
            // A missing parameter raises errcre05051, and credit control being off raises
            // errcre05052.
            CreditSystemParam creditSysParam = CreditUtils.LoadCreditSystemParamData(ctx);
            if (creditSysParam.IsNullOrEmpty())
            {
                string message = "Get Credit System Parameter Error!";
                throw new KDBusinessException("errcre05051", message);
            }
            if (!creditSysParam.StartCreditCtrl)
            {
                string message = "Not Start Credit System Parameter!";
                throw new KDBusinessException("errcre05052", message);
            }
            DateTime resetDate = recalparam.ReCalDate;
            List<CreditSetting> creditSettings = this.ReadCreditSetting(ctx);
            ValidateBillCreditSet(creditSettings);
            // BatchDealRelationCount overrides the filter's value only when the profile holds a
            // non-blank integer. Otherwise the existing value is kept.
            string batchRelationCount = this.GetCreBasSysProfile(ctx, "BatchDealRelationCount");
            if (!batchRelationCount.IsNullOrEmptyOrWhiteSpace() && batchRelationCount.IsInt())
            {
                recalparam.BatchDealRelationCount = Convert.ToInt32(batchRelationCount);
            }
            CreditReCalArgs args = new CreditReCalArgs();
            args.ResetDate = resetDate;
            args.TrackFieldNames = GetAllTrackFieldName(creditSettings);
            args.CreditBillFormIds = GetAllCreditFormIds(creditSettings);
            args.CreTrackObjectType = this.PrepareCreTrackType(creditSettings);
            args.Context = ctx;
            // ComplexParam is the shared state that ExecClearSql, ExecInnerReCalSql and
            // GetClearWriteTableInfo read by key: ReCalFilter, CreditSettings, CreditSysParam,
            // RECALID and CUSTBASEDATATYPE.
            args.ComplexParam = new Dictionary<string, object>();
            ((Dictionary<string, object>)args.ComplexParam).Add("ReCalFilter", recalparam);
            ((Dictionary<string, object>)args.ComplexParam).Add("CreditSettings", creditSettings);
            ((Dictionary<string, object>)args.ComplexParam).Add("CreditSysParam", creditSysParam);
            // A new id tags this run. It is used for progress updates and to tell this run's
            // scratch data apart.
            string recalId = CreditUtils.GetNextGID(ctx);
            ((Dictionary<string, object>)args.ComplexParam).Add("RECALID", recalId);
            // Reads the default accounting system. The call is given 0 as its default value.
            long defAcctSystemId = DBUtils.ExecuteScalar<long>(ctx, @"SELECT FACCTSYSTEMID FROM T_ORG_ACCOUNTSYSTEM WHERE FISDEFAULT = '1'", 0L, (SqlParam[])null);
            args.DefAcctSystemId = defAcctSystemId;

            int custBaseDataType = GetBaseDataStrategyType(ctx, "BD_Customer");
            ((Dictionary<string, object>)args.ComplexParam).Add("CUSTBASEDATATYPE", custBaseDataType);
            return args;
        }

    }


}
