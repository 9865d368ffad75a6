/*
 * Works out, for every credit-archive entry listed in args.dimensionTmpTable, how many days its
 * oldest unpaid receivable is past due. It empties the working table args.creditARTmpTable and
 * builds shared filter fragments from CRESysParam. It then runs a chain of INSERT ... SELECT
 * statements, one receivable and one other-receivable insert per control object, first for unsplit
 * entries and then for entries split by department, salesperson or sales group, each gated by
 * flags on CRESysParam and args. Every insert writes the same nine columns and finds its entry
 * through alias T3 with the same FCTRLSCOPE test. After that the days are stamped on each row,
 * rows of excluded customers are removed, and a MERGE carries each entry's maximum into
 * args.creditArcheiveTmpTable, which must already hold the entry rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Common.BusinessEntity.Credit;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;
using IxbeNo.Core.SCM;
using System;
using System.Data;
using System.Linq;
using System.Text;


namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService : ICreditService
    {
        /// <summary>
        /// Fills the working table with one row for each overdue receivable plan line or
        /// other-receivable bill, for each matching credit-archive entry. It then writes the
        /// largest overdue days of each entry into FOCCUPYOVERDAYS of args.creditArcheiveTmpTable.
        /// Every step either deletes from or inserts into the working table, so the order of the
        /// sections matters only for the three final statements.
        /// </summary>
        public void UpdateCreditOverDays(Context ctx, UpdateCreditArgs args)
        {
            //当维度临时表为空时，不计算账期
            long rowCount = GetTableCount(ctx, args.dimensionTmpTable);
            // With no dimension rows, no insert below could join to T3. Returning here leaves both
            // the working table and the archive table exactly as they were, because this check
            // runs before the delete.
            if (rowCount == 0)
            {
                return;
            }
            // The business system time is taken only to bound the query dates through @curdate.
            // The days themselves are computed later with the database clock.
            ITimeService service = ServiceHelper.GetService<ITimeService>();
            // The time is read once, so every insert below uses the same cutoff even if the run
            // crosses midnight. Only its Date part is passed on to the SQL.
            DateTime systemTime = service.GetSystemDateTime(ctx);

            // Despite the name, this is args.creditARTmpTable, the working table of per-bill rows.
            // The table that receives the result is args.creditArcheiveTmpTable, which only the
            // final MERGE touches. Swapping the two would make the delete below wipe the archive
            // rows.
            string tableNameArcheive = args.creditARTmpTable; 

            #region 重置临时表
            // Every block below only inserts, and the final MAX reads the whole table. Rows left
            // over from an earlier run would therefore raise the overdue days of the current run,
            // so the table must be emptied before the first insert.
            string sql = string.Format(@"DELETE {0}", tableNameArcheive);
            // The statement has no WHERE clause, so every row goes, whatever entry it belonged to.
            // It takes no parameters.
            DBUtils.Execute(ctx, sql);
            #endregion

            // The control-object flags on this object decide which insert blocks run. A flag that
            // is false skips both the receivable and the other-receivable insert of its block.
            CreditSystemParam creSysParam = args.CRESysParam;
            // Only the exact value "B" switches the settlement-type exclusion. Any other value,
            // null included, keeps the default that drops type '2'.
            string sourceType = creSysParam.OverSource;
            //采购订金的单据不计算逾期天数与未发货未收款
            string sourceAP = "AND T1.FSETACCOUNTTYPE <> '2'";
            // The == comparison on strings is ordinal and case-sensitive, so a lower-case "b"
            // leaves the default filter in place.
            if (sourceType == "B")
            {
                //销售订金的单据不计算逾期天数与未发货未收款
                sourceAP = "AND T1.FSETACCOUNTTYPE <> '3'";
            }
            //信用管理参数的信用计算起始日期
            DateTime creStartDateTime = GetCreditStartDate(creSysParam);

            // 计算分销客户
            int distributorPoolControl_BdCustomer = GetBaseDataStrategyType(ctx, "BD_Customer");
            // When the customer strategy type is 2, only the customer row that belongs to the
            // bill's sale organisation can join. Otherwise the text is empty and any customer row
            // with the same master id can join. The text is placed inside the TCM join through
            // {3}, so it has to start with AND.
            string sqlFilterCustomerDistributionControl = distributorPoolControl_BdCustomer == 2 ? "AND TCM.FUSEORGID = T1.FSALEORGID" : "";

            //动态的应收单文档状态界面参数可用于过滤
            string arBilltypeFilter = GetARBillTypeFilter(ctx);
            // When the option is on, submitted bills ('B') count as well as audited ones ('C').
            // When it is off, only audited bills count.
            bool isOpenOnlyDocumentSatttusIs_Select_C = IsSubmitDcArForUpdateOverDayAndAmount(ctx, args, "AR_receivable");
            // Both fragments start with a space and AND because they are pasted straight after the
            // last WHERE condition of each receivable query.
            string documentStatusSqlFilter = isOpenOnlyDocumentSatttusIs_Select_C ? @" AND t1.FDOCUMENTSTATUS IN ('B','C')" : " AND t1.FDOCUMENTSTATUS='C' ";
            // When ArWithoutNeg is set, bills with a negative total are dropped. The receivable
            // filter tests FALLAMOUNTFOR and the other-receivable filter tests FAMOUNTFOR, because
            // the two headers keep their totals in different columns.
            string creWithoutNegFilter = creSysParam.ArWithoutNeg ? @" AND T1.FALLAMOUNTFOR>=0 " : " ";
            //没有现销的应收单
            string arCommonFilter = string.Format(@" AND t1.FCASHSALE = '0' {0} {1} {2} {3}"
                                                    , arBilltypeFilter
                                                    , documentStatusSqlFilter
                                                    , creWithoutNegFilter
                                                    , sourceAP);
            // This filter and the status and sign filters are appended after each other-receivable
            // query in the same way. They carry no cash-sale or settlement-type test.
            string otherARBilltypeFilter = GetOtherARBillTypeFilter(ctx);
            // The same option is read a second time for AR_OtherRecAble, so the two bill kinds can
            // differ. For example, submitted receivables may count while only audited other
            // receivables do.
            bool isOpenOnlyDocumentSatttusIs_Select_C2 = IsSubmitDcArForUpdateOverDayAndAmount(ctx, args, "AR_OtherRecAble");
            string otherARBilltypeDocmentStatusSqlFilter = isOpenOnlyDocumentSatttusIs_Select_C2 ? @" AND t1.FDOCUMENTSTATUS IN ('B','C')" : " AND t1.FDOCUMENTSTATUS='C' ";
            // Here the sign test reads the header's FAMOUNTFOR. An other-receivable bill of -500
            // is dropped when ArWithoutNeg is set and kept when it is not.
            string otherCreWithoutNegFilter = creSysParam.ArWithoutNeg ? @" AND T1.FAMOUNTFOR>=0 " : " ";
            // The three parts are joined in the order status, sign, bill type, separated by
            // spaces. Each part must be blank or start with AND, because the result follows a
            // WHERE condition directly.
            string noherOtherARBillWhere = String.Format(@"{0} {1} {2}"
                                                         , otherARBilltypeDocmentStatusSqlFilter
                                                         , otherCreWithoutNegFilter
                                                         , otherARBilltypeFilter);

            StringBuilder sbSql = new StringBuilder();

            // args.ListCreditSetting must contain an AR_receivable entry. If it does not,
            // FirstOrDefault returns null and the next line throws before anything is inserted.
            var customerSettig = args.ListCreditSetting.Where(p => p.BillFormId.EqualsIgnoreCase("AR_receivable"))
                .FirstOrDefault();
            // A blank CustIdFieldKey falls back to CustItemIdFieldKey. The chosen key must exist
            // on args.ARBillInfo, or GetField has no field to return.
            string arCustKey = customerSettig.CustIdFieldKey.IsNullOrEmptyOrWhiteSpace() ? customerSettig.CustItemIdFieldKey : customerSettig.CustIdFieldKey;
            // FieldName is the column of the chosen field on the receivable header. It is written
            // into the SELECT text as it stands, not passed as a parameter.
            string arBillCustIdFieldName = args.ARBillInfo.GetField(arCustKey).FieldName;
            // Every receivable query names the bill header T1, so the column needs this prefix to
            // resolve. The value is stored as FBILLCUSTID, which the exclusion delete joins to
            // T_BD_CUSTOMER.FCUSTID.
            string arBillCustIdFieldNameFullName = "T1." + arBillCustIdFieldName;


            // The same rule applies to AR_OtherRecAble: a setting must exist, and its key must
            // exist on args.AROtherBillInfo.
            var otherarcustomerSettig = args.ListCreditSetting.Where(p => p.BillFormId.EqualsIgnoreCase("AR_OtherRecAble"))
                .FirstOrDefault();
            // The two settings are looked up independently, so receivables and other receivables
            // may take their bill customer from different fields.
            string otherarCustKey = otherarcustomerSettig.CustIdFieldKey.IsNullOrEmptyOrWhiteSpace() ? otherarcustomerSettig.CustItemIdFieldKey : otherarcustomerSettig.CustIdFieldKey;
            // The key is resolved against args.AROtherBillInfo, not args.ARBillInfo, so the column
            // name belongs to the other-receivable header.
            string otherarBillCustIdFieldName = args.AROtherBillInfo.GetField(otherarCustKey).FieldName;
            // This name fills FBILLCUSTID in every other-receivable insert, while the receivable
            // inserts use arBillCustIdFieldNameFullName. Mixing the two up would look for a column
            // on the wrong header table.
            string otherarBillCustIdFieldNameFullName = "T1." + otherarBillCustIdFieldName;

            // Both dates are cut to midnight. FENDDATE<@curdate therefore makes a plan due today
            // not yet overdue, while one due yesterday is overdue. For example, with a system time
            // of 10 March 15:00, a plan due on 9 March qualifies and one due on 10 March does not.
            SqlParam[] sqlParam = {
                                      new SqlParam("@curdate", KDDbType.DateTime, systemTime.Date),
                                      new SqlParam("@crestartdate", KDDbType.DateTime, creStartDateTime.Date)
                                  };

            #region  按业务类型顺序计算应收单汇总信息

            #region 按客户计算
            // Each block starts from a fresh StringBuilder, so no text from an earlier statement
            // carries into the next one.
            sbSql = new StringBuilder();
            // The column list is the same in every insert below. The SELECT that follows must
            // return its nine values in exactly this order, from NEWID() for FID to the bill
            // customer for FBILLCUSTID. NEWID() gives each row its own FID, which the exclusion
            // delete at the end uses to pick rows.
            sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
            // The cardinality hint gives the row count of the dimension table to the optimizer.
            // Receivable rows take their due date from the plan line TP, so a bill with three
            // overdue plan lines adds three rows. Only lines that are not fully written off ('A',
            // 'B' or blank), have a non-zero amount and are due before today are used.
            sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       JOIN T_BD_CUSTOMER T2 ON T1.FCUSTOMERID=T2.FCUSTID  
       JOIN T_BD_CUSTOMER tcm ON t2.FMASTERID = tcm.FMASTERID  {3} AND tcm.FISCREDITCHECK = '1'
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer'  AND  T3.FOBJECTID = T2.FMASTERID  AND T3.FDEPTID = 0  AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FDATE>=@crestartdate 
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, arBillCustIdFieldNameFullName));
            // In the SELECT, T2 is the bill's own customer and TCM is any customer row with the
            // same master id that has credit check on. When the strategy text is empty and two
            // such rows exist, each overdue plan line is inserted twice. That changes only the row
            // count, because the final step takes a maximum.
            sbSql.Append(arCommonFilter);
            // FCTRLSCOPE decides how the entry's organisation must relate to the bill. '1' accepts
            // any sale organisation, '2' needs the entry's FORGID to be the parent of the sale
            // organisation, and '3' needs it to equal the sale organisation. For example, a bill
            // of sale organisation 101 whose parent is 100 matches a scope '2' entry of
            // organisation 100, but not a scope '3' entry of 100.
            DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

            // 客户控制模式 计算其他应收单
            if (creSysParam.CtrlObjectCustomer && args.HaveObjectCustomerData)
            {
                // This runs only when customer control is on and the dimension table holds
                // customer entries. Otherwise other receivables add nothing to customer entries in
                // this section.
                sbSql = new StringBuilder();
                sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                // Other receivables have no plan lines, so the header FENDDATE gives one row per
                // bill, and the written-off status is read from the header. Only contact units of
                // type BD_Customer can join the customer tables.
                sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNIT=T2.FCUSTID AND T1.FCONTACTUNITTYPE='BD_Customer'    
JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3} AND TCM.FISCREDITCHECK = '1'
JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer' AND T3.FOBJECTID = T2.FMASTERID AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, otherarBillCustIdFieldNameFullName));
                // In this query args.defaultAccountSystemId is compared with itself, so the
                // condition holds for every bill. Other receivables are therefore not limited by
                // accounting system, while receivables must have FACCOUNTSYSTEM 0 or the default.
                sbSql.Append(noherOtherARBillWhere);
                // Only the insert statements take sqlParam, because only they refer to @curdate
                // and @crestartdate. The delete, update and MERGE statements run without
                // parameters.
                DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
            }

            // 客户集控模式 计算应收单
            if (creSysParam.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
            {
                // Group-customer entries are reached through the customer's group. TC is the
                // bill's customer, TCM its credit-checked rows with the same master id, and TCG
                // the customer named by TCM.FGROUPCUSTID. A customer whose FGROUPCUSTID matches no
                // customer row drops out of these inserts.
                sbSql = new StringBuilder();
                // The entry's FOBJECTID holds the group customer's master id, not the bill
                // customer's, so one entry collects the bills of every member customer.
                sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));

                // FBILLCUSTID still holds the bill's own customer, not the group. This lets the
                // exclusion delete remove a single member customer's rows from a group entry.
                sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
        INNER JOIN T_BD_CUSTOMER TC ON T1.FCUSTOMERID = TC.FCUSTID  
        INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID 
        INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_GroupCustomer'  AND  T3.FOBJECTID = TCG.FMASTERID  AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FDATE>=@crestartdate 
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, arBillCustIdFieldNameFullName));
                // The same cash-sale, status, sign, bill-type and settlement filters apply here as
                // in the customer receivable insert.
                sbSql.Append(arCommonFilter);
                // If any insert throws, the method stops there and the MERGE never runs, so the
                // archive table keeps its earlier FOCCUPYOVERDAYS while the working table is left
                // half filled.
                DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

                sbSql = new StringBuilder();
                sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                // Other receivables reach the group in the same way, through the contact unit,
                // which must be of type BD_Customer. A bill whose contact unit has another type
                // never reaches a group entry.
                sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
        INNER JOIN T_BD_CUSTOMER TC ON T1.FCONTACTUNIT = TC.FCUSTID  AND T1.FCONTACTUNITTYPE='BD_Customer'  
        INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID {3} AND TCM.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID 
       JOIN {1} T3 ON T3.FOBJECTTYPE='BD_GroupCustomer'  AND  T3.FOBJECTID = TCG.FMASTERID AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       AND T1.FENDDATE<@curdate
       AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
       AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
       AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, otherarBillCustIdFieldNameFullName));
                sbSql.Append(noherOtherARBillWhere);
                // With both customer and group control on, one bill can produce a row for its
                // customer's entry and another for its group's entry. The maximum is taken per
                // entry, so each entry counts the bill once in its own result.
                DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
            }

            // 销售部门控制模式 计算应收单
            if (creSysParam.CtrlObjectSaleDept && args.HaveObjectDeptData)
            {
                // Department entries are not tied to a customer, so these inserts join no customer
                // table. No FISCREDITCHECK test applies, and the customer strategy text is not
                // used.
                sbSql = new StringBuilder();
                sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));

                // Here the plan-line conditions sit in the department join instead of the plan
                // join. With inner joins this keeps the same rows as in the other blocks.
                // FOBJECTID is matched to the department's master id, reached from the bill's
                // FSALEDEPTID.
                sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(), T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
        JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID
        JOIN T_BD_DEPARTMENT T2 ON T1.FSALEDEPTID=T2.FDEPTID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
        jOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
        JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Department'  AND T3.FOBJECTID = T2.FMASTERID  AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FDATE>=@crestartdate 
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, arBillCustIdFieldNameFullName));
                // The receivable filter is the same as elsewhere, so cash-sale bills and the
                // excluded settlement type stay out of department entries too.
                sbSql.Append(arCommonFilter);
                DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

                sbSql = new StringBuilder();
                sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                // For other receivables the sale department is read from T2O, the
                // T_AR_OTHERRECABLE_O row with the same FID, not from the header. A bill without
                // such a row is left out.
                sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(), T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN T_BD_DEPARTMENT TD ON T2O.FSALEDEPTID = TD.FDEPTID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Department' AND T3.FOBJECTID = TD.FMASTERID AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND ( {2}={2} ) 
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, otherarBillCustIdFieldNameFullName));
                sbSql.Append(noherOtherARBillWhere);
                // Department entries matched in this section must have FDEPTID = 0. Entries whose
                // department column is set are filled in the department-split section below.
                DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
            }

            // 销售组织控制模式 计算应收单
            if (creSysParam.CtrlObjectSaleOrg && args.HaveObjectOrgData)
            {
                // Organisation entries take the bill's sale organisation id directly as FOBJECTID,
                // with no master-id mapping.
                sbSql = new StringBuilder();
                sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));

                // For a scope '3' entry, both FOBJECTID and FORGID must equal the bill's sale
                // organisation. For a scope '1' entry only FOBJECTID has to match.
                sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
        JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
        JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
        JOIN {1} T3 ON T3.FOBJECTTYPE='ORG_Organizations'  AND T3.FOBJECTID = T1.FSALEORGID  AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FDATE>=@crestartdate 
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, arBillCustIdFieldNameFullName));
                sbSql.Append(arCommonFilter);
                DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

                sbSql = new StringBuilder();
                sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                // The join to T2O is inner, so an other-receivable bill counts for its
                // organisation only if it has a row in T_AR_OTHERRECABLE_O.
                sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='ORG_Organizations' AND T3.FOBJECTID = T1.FSALEORGID AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, otherarBillCustIdFieldNameFullName));
                sbSql.Append(noherOtherARBillWhere);
                DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
            }

            //销售员控制模式 计算应收单
            if (creSysParam.CtrlObjectSaler && args.HaveObjectSalerData)
            {
                // Salesperson entries are matched by person, not by staff or operator entry.
                // FSALEERID leads to an operator entry, then to a staff row, and TSTAFF.FPERSONID
                // must equal the entry's FOBJECTID.
                sbSql = new StringBuilder();
                sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                // A bill with no salesperson, or whose operator entry or staff row is missing,
                // finds no match through these inner joins and adds no row.
                sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */NEWID(), T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
        JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
        JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
        JOIN T_BD_OPERATORENTRY TXSY ON T1.FSALEERID = TXSY.FENTRYID
        JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID
        JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Saler' AND T3.FOBJECTID = TSTAFF.FPERSONID AND T3.FDEPTID = 0   AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FDATE>=@crestartdate 
    AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
    AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, arBillCustIdFieldNameFullName));
                sbSql.Append(arCommonFilter);
                DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

                sbSql = new StringBuilder();
                sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                // Other receivables keep their salesperson on T2O.FSALEERID, so the chain starts
                // there instead of at the header.
                sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN T_BD_OPERATORENTRY TXSY ON T2O.FSALEERID = TXSY.FENTRYID
    INNER JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Saler' AND T3.FOBJECTID = TSTAFF.FPERSONID AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, otherarBillCustIdFieldNameFullName));
                sbSql.Append(noherOtherARBillWhere);
                // Two staff rows that point to the same person both match the same entry, so a
                // salesperson entry sees the bills of every staff record of that person.
                DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
            }

            //销售组控制模式 计算应收单
            if (creSysParam.CtrlObjectSaleGroup)
            {
                // Unlike the other blocks, this one checks only CtrlObjectSaleGroup and no flag on
                // args. Both inserts run whenever the option is on, and they insert nothing when
                // the dimension table has no sales-group entries.
                sbSql = new StringBuilder();
                sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                // FOBJECTID is compared with T1.FSALEGROUPID directly, with no master-id mapping,
                // so a bill with sales group 0 can only match an entry whose FOBJECTID is 0.
                sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN {1} T3 ON T3.FOBJECTTYPE='BD_SaleGroup'  AND  T3.FOBJECTID = T1.FSALEGROUPID AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FDATE>=@crestartdate 
    AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
    AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, arBillCustIdFieldNameFullName));
                sbSql.Append(arCommonFilter);
                DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

                sbSql = new StringBuilder();
                sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                // For other receivables the sales group comes from T2O.FSALEGROUPID rather than
                // the header.
                sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_SaleGroup' AND T3.FOBJECTID = T2O.FSALEGROUPID AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')    
AND T1.FENDDATE<@curdate
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, otherarBillCustIdFieldNameFullName));
                sbSql.Append(noherOtherARBillWhere);
                DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
            }
            #endregion

            #region 按主维度计算
            // This section fills archive entries that are split by department. There, FDEPTID must
            // equal the master id of the bill's sale department instead of 0.
            if (args.HaveMainDeptData)
            {
                #region 计算应收单
                // This receivable insert depends only on HaveMainDeptData, not on
                // CtrlObjectCustomer, and matches only BD_Customer entries. The blocks after it
                // add the other object types under their own flags.
                sbSql = new StringBuilder();
                sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                // FDEPTID of the copied row is the entry's department, which here equals
                // TD.FMASTERID of the bill's sale department. A bill with no sale department fails
                // the TD join and adds nothing.
                sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       JOIN T_BD_CUSTOMER T2 ON T1.FCUSTOMERID=T2.FCUSTID    
       JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3} AND TCM.FISCREDITCHECK = '1'
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN T_BD_DEPARTMENT TD ON T1.FSALEDEPTID = TD.FDEPTID
       JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer'  AND  T3.FOBJECTID = T2.FMASTERID  AND T3.FDEPTID = TD.FMASTERID AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FDATE>=@crestartdate 
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, arBillCustIdFieldNameFullName));
                sbSql.Append(arCommonFilter);
                DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

                //客户控制模式 计算其他应收单
                if (creSysParam.CtrlObjectCustomer && args.HaveObjectCustomerData)
                {
                    // Other receivables in this section take their sale department from T2O, as in
                    // the department block of the unsplit section.
                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNIT=T2.FCUSTID AND T1.FCONTACTUNITTYPE='BD_Customer'  
    JOIN T_BD_CUSTOMER tcm ON T2.FMASTERID = tcm.FMASTERID {3} AND tcm.FISCREDITCHECK = '1'
    JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    JOIN T_BD_DEPARTMENT TD ON T2O.FSALEDEPTID = TD.FDEPTID
    JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer' AND T3.FOBJECTID = T2.FMASTERID AND T3.FDEPTID = TD.FMASTERID AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, otherarBillCustIdFieldNameFullName));
                    sbSql.Append(noherOtherARBillWhere);
                    // Customer-strategy filtering through TCM applies here as in the unsplit
                    // customer insert, so the same duplicate rows can occur and only the maximum
                    // is kept.
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
                }

                //客户集控模式计算部门应收单汇总数据
                if (creSysParam.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
                {
                    // Group-customer entries split by department need both matches at once: the
                    // group of the bill's customer as FOBJECTID and the bill's department master
                    // id as FDEPTID.
                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));

                    // Here the department condition is written TD.FMASTERID=T3.FDEPTID. The order
                    // of the two sides makes no difference to the match.
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
        INNER JOIN T_BD_CUSTOMER TC ON T1.FCUSTOMERID = TC.FCUSTID    
        INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID {3} AND TCM.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID 
       JOIN T_BD_DEPARTMENT TD ON T1.FSALEDEPTID = TD.FDEPTID
       JOIN {1} T3 ON T3.FOBJECTTYPE='BD_GroupCustomer'  AND  T3.FOBJECTID = TCG.FMASTERID  AND TD.FMASTERID=T3.FDEPTID AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0     
WHERE  T1.FDATE>=@crestartdate 
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, arBillCustIdFieldNameFullName));
                    sbSql.Append(arCommonFilter);
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                    // The contact unit must be a BD_Customer that belongs to a group, and the bill
                    // must have a T2O row with a sale department. A bill that lacks any of these
                    // cannot reach such an entry.
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNIT=T2.FCUSTID AND T1.FCONTACTUNITTYPE='BD_Customer'   
    INNER JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
    INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN T_BD_DEPARTMENT TD ON T2O.FSALEDEPTID = TD.FDEPTID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_GroupCustomer' AND T3.FOBJECTID = TCG.FMASTERID AND T3.FDEPTID = TD.FMASTERID AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, otherarBillCustIdFieldNameFullName));
                    sbSql.Append(noherOtherARBillWhere);
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
                }

                // 销售部门控制模式 计算应收单
                if (creSysParam.CtrlObjectSaleDept && args.HaveObjectDeptData)
                {
                    // For a department entry split by department, the same department master id
                    // must appear as both FOBJECTID and FDEPTID. Only entries whose department
                    // dimension equals their object can match.
                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));

                    // The plan-line conditions are back in the plan join here. Inner-join
                    // semantics give the same rows either way.
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       JOIN T_BD_DEPARTMENT T2 ON T1.FSALEDEPTID=T2.FDEPTID
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Department'  AND T3.FOBJECTID = T2.FMASTERID  AND T2.FMASTERID=T3.FDEPTID  AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FDATE>=@crestartdate 
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, arBillCustIdFieldNameFullName));
                    sbSql.Append(arCommonFilter);
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                    // T_BD_DEPARTMENT is joined once as TD, and its master id feeds both sides of
                    // the match.
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN T_BD_DEPARTMENT TD ON T2O.FSALEDEPTID = TD.FDEPTID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Department' AND T3.FOBJECTID = TD.FMASTERID AND T3.FDEPTID = TD.FMASTERID AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, otherarBillCustIdFieldNameFullName));
                    sbSql.Append(noherOtherARBillWhere);
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
                }

                // 销售组织控制模式 计算应收单
                if (creSysParam.CtrlObjectSaleOrg && args.HaveObjectOrgData)
                {
                    // Organisation entries split by department require the sale organisation as
                    // FOBJECTID and the sale department's master id as FDEPTID.
                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));

                    // A receivable whose sale department is empty or unknown fails the TD join, so
                    // it cannot reach a department-split organisation entry even when its
                    // organisation matches.
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
        JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
        JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
        JOIN T_BD_DEPARTMENT TD ON T1.FSALEDEPTID = TD.FDEPTID
        JOIN {1} T3 ON T3.FOBJECTTYPE='ORG_Organizations'  AND T3.FOBJECTID = T1.FSALEORGID  AND TD.FMASTERID=T3.FDEPTID   AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FDATE>=@crestartdate 
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, arBillCustIdFieldNameFullName));
                    sbSql.Append(arCommonFilter);
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                    // Both the organisation and the department come from the other-receivable
                    // bill: the organisation from the header, the department from T2O.
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN T_BD_DEPARTMENT TD ON T2O.FSALEDEPTID = TD.FDEPTID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='ORG_Organizations' AND T3.FOBJECTID = T1.FSALEORGID AND T3.FDEPTID = TD.FMASTERID AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, otherarBillCustIdFieldNameFullName));
                    sbSql.Append(noherOtherARBillWhere);
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
                }

                //销售员控制模式 计算应收单
                if (creSysParam.CtrlObjectSaler && args.HaveObjectSalerData)
                {
                    // Salesperson entries split by department require the person behind FSALEERID
                    // as FOBJECTID and the bill's department master id as FDEPTID.
                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                    // Both lookups are inner joins, so the bill needs a sale department and a
                    // salesperson with a staff row to qualify.
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN T_BD_DEPARTMENT TD ON T1.FSALEDEPTID = TD.FDEPTID
       JOIN T_BD_OPERATORENTRY TXSY ON T1.FSALEERID = TXSY.FENTRYID
       JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID
       JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Saler' AND T3.FOBJECTID = TSTAFF.FPERSONID AND TD.FMASTERID=T3.FDEPTID AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FDATE>=@crestartdate 
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, arBillCustIdFieldNameFullName));
                    sbSql.Append(arCommonFilter);
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                    // For other receivables, both the department and the salesperson are read from
                    // T2O.
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN T_BD_DEPARTMENT TD ON T2O.FSALEDEPTID = TD.FDEPTID
    INNER JOIN T_BD_OPERATORENTRY TXSY ON T2O.FSALEERID = TXSY.FENTRYID
    INNER JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Saler' AND T3.FOBJECTID = TSTAFF.FPERSONID  AND T3.FDEPTID = TD.FMASTERID AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, otherarBillCustIdFieldNameFullName));
                    sbSql.Append(noherOtherARBillWhere);
                    // A bill whose department and salesperson both match gets one row per matching
                    // entry, so the same bill can feed a salesperson entry here and an unsplit
                    // salesperson entry above.
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
                }

                //销售组控制模式 计算应收单
                if (creSysParam.CtrlObjectSaleGroup)
                {
                    // Like its unsplit counterpart, this block runs on CtrlObjectSaleGroup alone,
                    // with no data flag on args.
                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                    // FOBJECTID is the header's sales group and FDEPTID the sale department's
                    // master id. A bill with a sales group but no sale department adds no row
                    // here.
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN T_BD_DEPARTMENT TD ON T1.FSALEDEPTID = TD.FDEPTID
       JOIN {1} T3 ON T3.FOBJECTTYPE='BD_SaleGroup'  AND  T3.FOBJECTID = T1.FSALEGROUPID  AND T3.FDEPTID = TD.FMASTERID  AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FDATE>=@crestartdate 
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, arBillCustIdFieldNameFullName));
                    sbSql.Append(arCommonFilter);
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                    // The sales group and the sale department both come from T2O for other
                    // receivables.
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(t3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN T_BD_DEPARTMENT TD ON T2O.FSALEDEPTID = TD.FDEPTID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_SaleGroup' AND T3.FOBJECTID = T2O.FSALEGROUPID  AND T3.FDEPTID = TD.FMASTERID AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, otherarBillCustIdFieldNameFullName));
                    sbSql.Append(noherOtherARBillWhere);
                    // This closes the department-split section. Every entry matched here has
                    // FCUSTOMERID, FSALEPERSONID and FSALEGROUPID equal to 0, as in all other
                    // sections.
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
                }
                #endregion
            }
            #endregion
            #region 按主业务员计算
            // This section fills entries split by salesperson. FSALEPERSONID must equal the person
            // behind the bill's salesperson, and the added check FSALEPERSONID > 0 keeps out the
            // unsplit rows that hold 0.
            if (args.HaveMainSalerData)
            {
                // FOBJECTTYPE is fixed to BD_Customer here. Group-customer entries split by
                // salesperson are filled by the nested block, and no other object type is filled
                // in this section. FDEPTID must stay 0, so an entry split by both department and
                // salesperson matches no insert in this method.
                sbSql = new StringBuilder();
                sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                // The person matched is TSTAFF.FPERSONID, reached from T1.FSALEERID through the
                // operator entry and the staff row, as in the unsplit salesperson block.
                sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       INNER JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       INNER JOIN T_BD_CUSTOMER T2 ON T1.FCUSTOMERID=T2.FCUSTID   
       INNER JOIN T_BD_CUSTOMER tcm ON T2.FMASTERID = tcm.FMASTERID {3} AND tcm.FISCREDITCHECK = '1'
       INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       INNER JOIN T_BD_OPERATORENTRY TXSY ON T1.FSALEERID = TXSY.FENTRYID
       INNER JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID
       INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer'  AND  T3.FOBJECTID = T2.FMASTERID  AND T3.FDEPTID=0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = TSTAFF.FPERSONID AND T3.FSALEGROUPID = 0  AND T3.FSALEPERSONID > 0    
WHERE  T1.FDATE>=@crestartdate 
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, arBillCustIdFieldNameFullName));
                sbSql.Append(arCommonFilter);
                DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

                //客户控制模式 计算其他应收单
                if (creSysParam.CtrlObjectCustomer && args.HaveObjectCustomerData)
                {
                    // Runs only with customer control on. The other-receivable salesperson comes
                    // from T2O.FSALEERID.
                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNIT=T2.FCUSTID AND T1.FCONTACTUNITTYPE='BD_Customer'   
    INNER JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN T_BD_OPERATORENTRY TXSY ON T2O.FSALEERID = TXSY.FENTRYID
    INNER JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer' AND T3.FOBJECTID = T2.FMASTERID AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = TSTAFF.FPERSONID AND T3.FSALEGROUPID = 0  AND T3.FSALEPERSONID > 0    
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, otherarBillCustIdFieldNameFullName));
                    sbSql.Append(noherOtherARBillWhere);
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
                }

                //客户集控模式计算销售员应收单汇总数据
                if (creSysParam.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
                {
                    // Group-customer entries split by salesperson require the bill's customer to
                    // belong to the group in FOBJECTID and its salesperson's person to be
                    // FSALEPERSONID.
                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));

                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(), T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       INNER JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       INNER JOIN T_BD_CUSTOMER TC ON T1.FCUSTOMERID = TC.FCUSTID   
       INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID {3} AND TCM.FISCREDITCHECK = '1'
       INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
       INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID 
       INNER JOIN T_BD_OPERATORENTRY TXSY ON T1.FSALEERID = TXSY.FENTRYID
       INNER JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID
       INNER JOIN  {1} T3 ON T3.FOBJECTTYPE='BD_GroupCustomer'  AND  T3.FOBJECTID = TCG.FMASTERID  AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = TSTAFF.FPERSONID AND T3.FSALEGROUPID = 0  AND T3.FSALEPERSONID > 0     
WHERE  T1.FDATE>=@crestartdate 
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, arBillCustIdFieldNameFullName));
                    sbSql.Append(arCommonFilter);
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                    // The same chain is used for other receivables, starting from the contact unit
                    // for the group and from T2O.FSALEERID for the person.
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(), T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNIT=T2.FCUSTID AND T1.FCONTACTUNITTYPE='BD_Customer'   
    INNER JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
    INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN T_BD_OPERATORENTRY TXSY ON T2O.FSALEERID = TXSY.FENTRYID
    INNER JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_GroupCustomer' AND T3.FOBJECTID = TCG.FMASTERID AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = TSTAFF.FPERSONID AND T3.FSALEGROUPID = 0   AND T3.FSALEPERSONID > 0   
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, otherarBillCustIdFieldNameFullName));
                    sbSql.Append(noherOtherARBillWhere);
                    // A bill with salesperson person 0 can never match here, because the entry
                    // must have FSALEPERSONID > 0.
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
                }
            }
            #endregion
            #region 按主销售组计算
            // This section fills entries split by sales group. FSALEGROUPID must equal the bill's
            // sales group and be greater than 0, so the unsplit rows that hold 0 never match here.
            if (args.HaveMainSaleGroupData)
            {
                // Only customer and group-customer entries are filled for sales-group splits.
                // FDEPTID and FSALEPERSONID must stay 0, so an entry split by sales group together
                // with another dimension matches no insert in this method.
                sbSql = new StringBuilder();
                sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                // The receivable's sales group is read from the header, T1.FSALEGROUPID.
                sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(t3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       INNER JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       INNER JOIN T_BD_CUSTOMER T2 ON T1.FCUSTOMERID=T2.FCUSTID   
       INNER JOIN T_BD_CUSTOMER tcm ON T2.FMASTERID = tcm.FMASTERID {3}  AND tcm.FISCREDITCHECK = '1'
       INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer'  AND  T3.FOBJECTID = T2.FMASTERID  AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = T1.FSALEGROUPID  AND T3.FSALEGROUPID > 0   
WHERE  T1.FDATE>=@crestartdate 
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, arBillCustIdFieldNameFullName));
                sbSql.Append(arCommonFilter);
                DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

                //客户控制模式 计算其他应收单
                if (creSysParam.CtrlObjectCustomer && args.HaveObjectCustomerData)
                {
                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                    // For other receivables the sales group is read from T2O.FSALEGROUPID.
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(t3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNIT=T2.FCUSTID AND T1.FCONTACTUNITTYPE='BD_Customer'  
    INNER JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer' AND T3.FOBJECTID = T2.FMASTERID AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = T2O.FSALEGROUPID AND T3.FSALEGROUPID > 0   
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, otherarBillCustIdFieldNameFullName));
                    sbSql.Append(noherOtherARBillWhere);
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
                }

                //客户集控模式计算销售组应收单汇总数据
                if (creSysParam.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
                {
                    // Group-customer entries split by sales group require the bill customer's
                    // group as FOBJECTID and the bill's sales group as FSALEGROUPID.
                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,TP.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       INNER JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID 
       INNER JOIN T_BD_CUSTOMER TC ON T1.FCUSTOMERID = TC.FCUSTID    
       INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
       INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
       INNER JOIN  {1} T3 ON T3.FOBJECTTYPE='BD_GroupCustomer'  AND  T3.FOBJECTID = TCG.FMASTERID  AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = T1.FSALEGROUPID AND T3.FSALEGROUPID > 0        
WHERE  T1.FDATE>=@crestartdate 
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, arBillCustIdFieldNameFullName));
                    sbSql.Append(arCommonFilter);
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);

                    sbSql = new StringBuilder();
                    sbSql.Append(string.Format(@"INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FENDDATE,FBILLCUSTID)	", tableNameArcheive));
                    // Other receivables need a BD_Customer contact unit with a group and a T2O row
                    // whose sales group is set.
                    sbSql.AppendLine(string.Format(@"SELECT /*+ cardinality(T3 {0}) */ NEWID(),T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FENDDATE,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNIT=T2.FCUSTID AND T1.FCONTACTUNITTYPE='BD_Customer'  
    INNER JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
    INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_GroupCustomer' AND T3.FOBJECTID = TCG.FMASTERID AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = T2O.FSALEGROUPID AND T3.FSALEGROUPID > 0        
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND (T3.FCTRLSCOPE='1' OR (T3.FCTRLSCOPE='2' AND T3.FORGID=TORG.FPARENTID) OR (T3.FCTRLSCOPE='3' AND T3.FORGID=T1.FSALEORGID))
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", rowCount, args.dimensionTmpTable, args.defaultAccountSystemId, sqlFilterCustomerDistributionControl, otherarBillCustIdFieldNameFullName));
                    sbSql.Append(noherOtherARBillWhere);
                    // After this point no more rows are added. The update that follows stamps
                    // FMAXOVERDAYS on every row in the table, so rows from all sections are
                    // measured the same way.
                    DBUtils.Execute(ctx, sbSql.ToString(), sqlParam);
                }
            }
            #endregion

            #endregion

            #region 更新最大逾期天数
            //计算临时表中各行的逾期天数
            sql = string.Format(@"UPDATE {0} SET FMAXOVERDAYS = DATEDIFF(D, FENDDATE, GETDATE())", tableNameArcheive);
            // The days are counted from the due date to the database server's current date, not
            // from systemTime. For example, FENDDATE of 3 March with a server date of 10 March
            // gives 7. Every row has a due date before @curdate, so the value is normally
            // positive.
            DBUtils.Execute(ctx, sql);

            // This removes rows whose bill customer shares its master id with the excluded
            // customer set on that archive entry. FEXPCUSTMASTERID > 0 limits the removal to
            // entries that name such a customer. It must run before the MERGE, or the excluded
            // customer's bills would still feed the maximum.
            sql = string.Format(@"DELETE {0}  WHERE FID IN (SELECT T1.FID 
            FROM {0} T1
            JOIN T_BD_CUSTOMER TC ON T1.FBILLCUSTID = TC.FCUSTID
            JOIN T_CRE_EXPARCHIVESENTRY TE ON T1.FARCHIVEENTRYID = TE.FENTRYID AND TC.FMASTERID = TE.FEXPCUSTMASTERID
            WHERE TE.FEXPCUSTMASTERID>0
)", tableNameArcheive);
            // Rows whose FBILLCUSTID matches no T_BD_CUSTOMER row stay, and so do rows of entries
            // without an exclusion record. The MAX below uses whatever remains. For example, an
            // entry with rows of 7 and 40 days, where the 40-day row belongs to the excluded
            // customer, ends with 7.
            DBUtils.Execute(ctx, sql);

            //再往本次临时表回写账期（最大逾期天数）
            sql = string.Format(@"MERGE INTO {0} LT USING (SELECT FARCHIVEENTRYID,MAX(FMAXOVERDAYS) AS FMAXOVERDAYS FROM 
{1} GROUP BY FARCHIVEENTRYID) TT ON ( LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID )
WHEN MATCHED THEN UPDATE SET LT.FOCCUPYOVERDAYS = TT.FMAXOVERDAYS "
                                , args.creditArcheiveTmpTable
                                , tableNameArcheive);
            // Archive rows with no overdue row get no match, so the MERGE leaves their
            // FOCCUPYOVERDAYS as it was. This step does not reset that value to zero.
            DBUtils.Execute(ctx, sql);
            #endregion
        }


    }
}
