/*
 * Recomputes the outstanding receivable amount held against each credit record, by filling a
 * temporary AR table and then folding its totals back into the credit archive table. The method
 * reads the credit records in args.dimensionTmpTable and empties args.creditARTmpTable. It then
 * runs up to four INSERT ... SELECT statements, each a UNION ALL of receivable and
 * other-receivable branches chosen by the credit system parameters and the Have... flags on args.
 * TransferCurrencyAmount then works on the same temp table, and a final MERGE sums FDESTAMOUNTFOR
 * per FARCHIVEENTRYID into FARAMOUNT. The steps share only these tables and the start date, and
 * run in the order clear, insert, convert, merge.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.SCM;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.SCM.Core.CRE;



namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService : ICreditService
    {
        /// <summary>
        /// The result is written to the database, not returned. After a normal run, FARAMOUNT in
        /// args.creditArcheiveTmpTable is updated, and the AR temp table still holds this run's
        /// rows, because nothing clears it at the end. Every statement goes through the same ctx.
        /// For rows to join, the dimension table must store the ids each branch compares against:
        /// master ids for customers, customer groups and departments, plain ids for sales orgs and
        /// sales groups, and person ids for salespeople.
        /// </summary>
        public void UpdateCreditTotalArAmount(Context ctx, UpdateCreditArgs args)
        {
            // When the dimension table is empty the method returns before clearing the AR temp
            // table or touching the credit records, so every FARAMOUNT keeps its previous value.
            // The count is also placed in each cardinality hint below, which gives the optimizer
            // this row estimate for t3.
            long count = GetTableCount(ctx, args.dimensionTmpTable);
            // Zero is the only count that stops the run; any other count goes on to the full
            // rebuild. For example, a count of 250 makes every hint read cardinality(t3 250).
            if (count == 0)
            {
                // Returning here also skips the currency conversion and the MERGE, so the archive
                // table is left exactly as the caller passed it.
                return;
            }
            // The parameter switches decide which object types get other-receivable rows. The
            // Have... flags skip blocks that have no matching credit records.
            CreditSystemParam param = args.CRESysParam;
            // The start date is read once and reused by every statement below, so all passes count
            // bills from the same day onward.
            DateTime startDate = GetCreditStartDate(param);
           
            // The temp table has to be emptied first, because every block below only appends to
            // it. Rows left over from an earlier run would be summed into FARAMOUNT a second time.
            DBUtils.Execute(ctx, string.Format("DELETE {0}", args.creditARTmpTable));

            // This filter is appended only to the receivable (t_AR_receivable) branches. It drops
            // cash sales, bills not in status 'C', and settle type '2'. The other-receivable
            // branches check FDOCUMENTSTATUS themselves, and only in some branches.
            string strSqlFilter = " AND t1.FCASHSALE = '0' AND t1.FDOCUMENTSTATUS='C' AND t1.FSetAccountType <> '2'";
            // Starts empty, so with ArWithoutNeg off, appending it to the other-receivable
            // branches adds nothing to the SQL text.
            string strOAFilter = "";

            // 去掉负的
            if (param.ArWithoutNeg)
            {
                // For receivables the sign test uses the whole bill amount FALLAMOUNTFOR, not the
                // plan line. A non-negative bill whose plan lines are partly negative still
                // passes. Other receivables are tested on their own FAMOUNTFOR.
                strSqlFilter += " AND t1.FALLAMOUNTFOR>=0 ";
                // Both filters are extended together, so the sign rule applies alike to
                // receivables and other receivables in every pass. With the switch on, an other
                // receivable with FAMOUNTFOR -200 is dropped even if part of it is written off.
                strOAFilter += " AND t1.FAMOUNTFOR>=0 ";
            }

            StringBuilder builder = new StringBuilder();
            // strSql holds each statement's text in turn and is overwritten before every Execute,
            // so no text carries from one statement into the next.
            string strSql = "";


            #region -------- % 1、客户. 
           
            // This replaces the builder created above, so the buffer starts empty.
            builder = new StringBuilder();
            // The INSERT maps by position: the ninth column of the outer SELECT,
            // FNOTWRITTENOFFAMOUNTFOR, lands in FAMOUNTFOR. Every branch also selects FSaleOrgId
            // and FParentId, which are not inserted and serve only the scope filter at the end.
            // This customer receivable branch is added with no parameter check, so the statement
            // always has a first SELECT for the later UNION ALL branches to follow.
            builder.Append(string.Format("INSERT INTO {0}(FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FDESTCURRENCYID,FAMOUNTFOR)	", args.creditARTmpTable));
            // Receivables are counted per payment plan line, so one bill can add several rows. For
            // example, a plan line with FPAYAMOUNTFOR 1000 and FWRITTENOFFAMOUNTFOR 300 adds 700.
            // Plan lines with zero due, and lines whose status is not A, B or blank, add nothing.
            builder.AppendLine(string.Format(
@"SELECT FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FDESTCURRENCYID,FNOTWRITTENOFFAMOUNTFOR
FROM (
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,
tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
       join t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0
       join T_BD_CUSTOMER t2 on t1.FCustomerId=t2.FCustID  AND T2.FISCREDITCHECK = '1'
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join {1} t3 on t3.FObjectType='BD_Customer' and t3.FObjectID = t2.FMASTERID and t3.FDeptId = 0  AND t3.FCustomerId = 0  AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0        
WHERE  t1.fdate>=@crestartdate AND ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
            // The receivable filters attach to the WHERE of the branch just built. Each must be
            // appended before the next UNION ALL starts.
            builder.Append(strSqlFilter);

            // Both the parameter switch and the Have... flag must be true. When either is false,
            // other receivables are not counted for customer records in this pass, while the
            // customer receivable branch above still is.
            if (param.CtrlObjectCustomer && args.HaveObjectCustomerData)
            {
                // The condition ( {2}={2} ) is true for any value, so other receivables are not
                // limited by account system the way receivables are by FACCOUNTSYSTEM.
                builder.AppendLine(string.Format(
@"
UNION ALL 
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId, t1.FCurrencyid,
t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
join T_BD_CUSTOMER t2 on t1.FCONTACTUNIT=t2.FCustID  AND T2.FISCREDITCHECK = '1'
join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
join {1} t3 on t3.FObjectType='BD_Customer' and t3.FObjectID = t2.FMASTERID and t3.FDeptId = 0  AND t3.FCustomerId = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0     
WHERE  t1.fdate>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
and t1.FDOCUMENTSTATUS='C'
and t1.FCONTACTUNITTYPE='BD_Customer'
and ( {2}={2} ) ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                // The negative filter for other receivables is empty unless ArWithoutNeg is set.
                // Appending it is then a no-op.
                builder.Append(strOAFilter);
            }
            #endregion

            #region -------- % 2、客户分组. 
            // The credit check flag is tested on the member customer tc, not on the group record
            // tcg, so a group's total includes only members with FISCREDITCHECK '1'. The
            // receivable and the other-receivable branch for groups are added together under this
            // one condition.
            if (param.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
            {
                // Group-customer credit is matched through the customer's FGROUPCUSTID. Bills of
                // customers with no group fail the inner join to tcg and are left out of this
                // dimension.
                builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,TORG.FParentId,t1.FCurrencyid,
tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
       join t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0
       INNER JOIN T_BD_CUSTOMER tc ON t1.FCustomerId = tc.FCUSTID  AND tc.FISCREDITCHECK = '1'
       INNER JOIN T_BD_CUSTOMER tcg ON tc.FGROUPCUSTID = tcg.FCUSTID 
       INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
       join {1} t3 on t3.FObjectType='BD_GroupCustomer' and t3.FObjectID = tcg.FMASTERID and t3.FDeptId = 0   AND t3.FCustomerId = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.fdate>=@crestartdate AND ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                // strSqlFilter refers to t1 and begins with AND, so the branch it follows must
                // alias t_AR_receivable as t1 and must end in an open WHERE clause.
                builder.Append(strSqlFilter);

                // Unlike the customer branch above, this branch has no FDOCUMENTSTATUS filter. It
                // instead excludes one fixed bill type, and every following other-receivable
                // branch does the same.
                builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId, t1.FCurrencyid,
t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_BD_CUSTOMER tc ON t1.FCONTACTUNIT = tc.FCUSTID  AND tc.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER tcg ON tc.FGROUPCUSTID = tcg.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN {1} t3 on t3.FObjectType='BD_GroupCustomer' and t3.FObjectID = tcg.FMASTERID and t3.FDeptId = 0  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268' 
        and t1.FCONTACTUNITTYPE='BD_Customer'
        and ( {2}={2} ) and t1.fdate>=@crestartdate ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                // strOAFilter names t1.FAMOUNTFOR, so it must follow a branch where t1 is
                // T_AR_OTHERRECABLE. A receivable branch has no such column on its head and uses
                // FALLAMOUNTFOR instead.
                builder.Append(strOAFilter);
            }


            #endregion

            #region -------- % 3、客户部门. 
            // Both branches below fill the same BD_Department records, one through the receivable
            // head and one through the other-receivable extension row, so a department's total
            // adds up both kinds of bill.
            if (param.CtrlObjectSaleDept && args.HaveObjectDeptData)
            {
                             // Department credit uses the sales department on the receivable head.
                             // For other receivables the department comes from
                             // T_AR_OTHERRECABLE_O, so a bill with no row there is not counted.
                             builder.AppendLine(string.Format(
@"
UNION ALL     
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,
tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
       join t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0
       join T_BD_DEPARTMENT t2 on t1.FSALEDEPTID=t2.FDEPTID
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join {1} t3 on t3.FObjectType='BD_Department' and t3.FObjectID = t2.FMASTERID and t3.FDeptId = 0  AND t3.FCustomerId = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0     
WHERE  t1.fdate>=@crestartdate AND ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                // No customer table is joined in the department receivable branch, so
                // FISCREDITCHECK does not apply. Receivables of customers outside credit checking
                // still count toward department totals.
                builder.Append(strSqlFilter);

                // Unlike the customer branches, this one has no FCONTACTUNITTYPE test, so other
                // receivables of any contact unit type with a matching sales department are
                // counted.
                builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId, t1.FCurrencyid,
t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN T_BD_DEPARTMENT TD ON T2O.FSALEDEPTID = TD.FDEPTID
        INNER JOIN {1} t3 on t3.FObjectType='BD_Department' and t3.FObjectID = td.FMASTERID and t3.FDeptId = 0  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268' 
        and ( {2}={2} ) and t1.fdate>=@crestartdate ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                // Appended last, so its condition joins the WHERE of the department
                // other-receivable branch after the date test.
                builder.Append(strOAFilter);
            }
            #endregion

            #region -------- % 4、销售组织. 
            // For example, a record with FObjectType 'ORG_Organizations' and FObjectID 100
            // collects every receivable plan line whose bill has FSALEORGID 100, for any customer,
            // because no customer table is joined here.
            if (param.CtrlObjectSaleOrg && args.HaveObjectOrgData)
            {
                // Sales-org credit matches t3.FObjectID directly to the bill's FSALEORGID, with no
                // master-id lookup, unlike customers and departments.
                builder.AppendLine(string.Format(
@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,
tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
       join t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join {1} t3 on t3.FObjectType='ORG_Organizations' and t3.FObjectID = t1.FSALEORGID and t3.FDeptId = 0  AND t3.FCustomerId = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0     
WHERE  t1.fdate>=@crestartdate AND ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                // Besides the date and account system, strSqlFilter is what keeps cash sales and
                // unapproved bills out of sales-org totals.
                builder.Append(strSqlFilter);

                // The org other-receivable branch needs no T_AR_OTHERRECABLE_O join, because the
                // sales org is read from the bill head t1.
                builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId, t1.FCurrencyid,
t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN {1} t3 on t3.FObjectType='ORG_Organizations' and t3.FObjectID = t1.FSALEORGID and t3.FDeptId = 0  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268' 
        and ( {2}={2} ) and t1.fdate>=@crestartdate ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                // Each section keeps the same layout: receivable branch, strSqlFilter,
                // other-receivable branch, strOAFilter. Keeping this order keeps each filter on a
                // branch whose t1 has the columns it names.
                builder.Append(strOAFilter);
            }
            #endregion

            #region -------- % 5、业务员. 
            // A salesperson record is matched by person id, so different operator entries or staff
            // rows that resolve to the same FPersonId all feed one record. The record must have
            // FSALEPERSONID 0. Records that name a salesperson under a customer object are filled
            // by the salesperson pass further down.
            if (param.CtrlObjectSaler && args.HaveObjectSalerData)
            {
                // The salesperson is resolved from the operator entry to the staff record and then
                // to FPersonId. A bill whose FSALEERID has no operator entry or staff row drops
                // out of this dimension.
                builder.AppendLine(string.Format(
@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,
tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
       join t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join T_BD_OPERATORENTRY txsy on t1.FSALEERID = txsy.FEntryId
       join T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
       join {1} t3 on t3.FObjectType='BD_Saler' and t3.FObjectID = tstaff.FPersonId and t3.FDeptId=0 AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  t1.fdate>=@crestartdate AND ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                // Like the department branch, the salesperson receivable branch joins no customer
                // table, so FISCREDITCHECK does not limit a salesperson's total.
                builder.Append(strSqlFilter);


                // Here the salesperson comes from T2O.FSALEERID on the other-receivable extension
                // rather than from the bill head, through the same operator-entry and staff
                // lookup.
                builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId, t1.FCurrencyid,
t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN T_BD_OPERATORENTRY txsy on T2O.FSALEERID = txsy.FEntryId
        INNER JOIN T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
        INNER JOIN {1} t3 on t3.FObjectType='BD_Saler' and t3.FObjectID = tstaff.FPersonId and t3.FDeptId = 0  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268' 
        and ( {2}={2} ) and t1.fdate>=@crestartdate ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                // Closes the salesperson section. If the sales group section is enabled, it opens
                // with its own UNION ALL, so no separator is needed here.
                builder.Append(strOAFilter);
            }
            #endregion

            #region -------- % 6、销售组. 
            // Matching is on the group id itself, so t3.FObjectID must hold the same value as the
            // bill's FSALEGROUPID. A receivable with FSALEGROUPID 0 matches only a BD_SaleGroup
            // record whose FObjectID is 0.
            if (param.CtrlObjectSaleGroup && args.HaveObjectSaleGroupData)
            {
            // Sales-group credit matches the bill's FSALEGROUPID directly. For other receivables
            // the group comes from T_AR_OTHERRECABLE_O.
            builder.AppendLine(string.Format(
@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,
tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
       join t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join {1} t3 on t3.FObjectType='BD_SaleGroup' and  t3.FObjectID = t1.FSALEGROUPID  and t3.FDeptId = 0  AND t3.FCustomerId = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0     
WHERE  t1.fdate>=@crestartdate AND ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                // One plan line can appear several times in this statement, once for each matching
                // record, for example under a customer record and under its sales group record.
                // Each copy goes to a different FARCHIVEENTRYID, so the totals do not mix.
                builder.Append(strSqlFilter);

                // T2O.FSALEGROUPID is compared with FObjectID as stored, with no master-id lookup,
                // the same as the receivable branch does with the head's FSALEGROUPID.
                builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId, t1.FCurrencyid,
t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN {1} t3 on t3.FObjectType='BD_SaleGroup' and t3.FObjectID = T2O.FSALEGROUPID and t3.FDeptId = 0  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
    and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268' 
    and ( {2}={2} ) and t1.fdate>=@crestartdate ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                // The builder now holds every enabled branch. The closing parenthesis and the
                // scope filter below finish the derived table T.
                builder.Append(strOAFilter);
            }
            #endregion
		
            // The scope filter is applied after the UNION ALL, which is why every branch also
            // selects FSaleOrgId and FParentId. Scope '1' counts bills from any sales org. Scope
            // '2' counts only bills whose sales org has the credit org as its parent. Scope '3'
            // counts only bills raised by the credit org itself.
            builder.AppendLine(@"
) T
WHERE (FCTRLSCOPE='1' OR (FCTRLSCOPE='2' AND FORGID=FPARENTID) OR (FCTRLSCOPE='3' AND FORGID=FSALEORGID)) ");
            // The finished text holds one INSERT, one derived table T and between one and twelve
            // SELECT branches, depending on the switches and flags.
            strSql = builder.ToString();

            // The start date is passed with its time part removed, so bills dated on the start day
            // itself are counted. The same parameter name is shared by every UNION ALL branch in
            // the statement.
            SqlParam[] param6 = new SqlParam[]{
                    new SqlParam("@crestartdate", KDDbType.DateTime, startDate.Date),
                };
            // This first INSERT fills records whose department, customer, salesperson and sales
            // group fields are all 0. For example, with only the customer switches on, take a
            // customer with one approved receivable plan line of 1000 less 300 written off and one
            // approved other receivable of 500 with nothing written off. That customer's record
            // gets two rows, 700 and 500.
            DBUtils.Execute(ctx, strSql, param6);

            // APP-157923 【4-ERP-质量经理】维护客户信用，导致MSSQL数据库tempdb越来越大
            // 原因：MSSQL处理sqlUnionAll之后会把合并的临时表删除，然后重新合并，那么union all域中的所有字段都变成了可以为空的状态，索引GroupBy会运用到临时表，那么会导致索引失效
            // 解决：先使用一条sqlUnionAll合并表，并算出主维度的数据插入到信用额度表中，然后使用新的一条sqlUnionAll合并表，算出部门、业务员、销售组的数据插入到信用额度表中,就不会产生索引失效的问题



            #region  =====================  主维度信用额度  ===============================
            if (args.HaveMainDeptData)
            {
                // A new builder is needed, since the earlier one still holds the first statement.
                builder = new StringBuilder();
                // Uses the same column list as the first pass, so its rows land in the same temp
                // table and are summed with them by FARCHIVEENTRYID in the final MERGE. The
                // customer receivable branch below is again unconditional and opens the derived
                // table.
                builder.Append(string.Format("INSERT INTO {0}(FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjectType,FObjectId,FCurrencyId,FDestCurrencyId,FAmountFor) ", args.creditARTmpTable));
                // This pass fills credit records kept per department, where t3.FDeptId equals the
                // master id of the bill's sales department. Because the join requires a
                // department, bills without one never reach these records.
                builder.AppendLine(string.Format(
@"SELECT FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjecttype,FObjectId,FCurrencyId,FDestCurrencyId,FNOTWRITTENOFFAMOUNTFOR
FROM (
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,
tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
       join t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0
       join T_BD_CUSTOMER t2 on t1.FCustomerId=t2.FCustID  AND T2.FISCREDITCHECK = '1'
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join t_bd_department td on t1.FSaleDeptId = td.FDeptId
       join {1} t3 on t3.FObjectType='BD_Customer' and t3.FObjectID = t2.FMASTERID and  t3.FDeptId = td.FMasterId AND t3.FCustomerId = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0       
WHERE  t1.fdate>=@crestartdate AND ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                // This branch joins the customer, so the credit check still applies through
                // T2.FISCREDITCHECK. The department narrows the match further; it does not replace
                // the customer test.
                builder.Append(strSqlFilter);

                // In this pass the customer other-receivable branch tests the excluded bill type
                // instead of FDOCUMENTSTATUS. It also needs T_AR_OTHERRECABLE_O to find the bill's
                // sales department.
                if (param.CtrlObjectCustomer && args.HaveObjectCustomerData)
                {
                    builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId, t1.FCurrencyid,
t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_BD_CUSTOMER tc ON t1.FCONTACTUNIT = tc.FCUSTID  AND tc.FISCREDITCHECK = '1'
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN t_bd_department td on T2O.FSALEDEPTID = td.FDeptId
        INNER JOIN {1} t3 on t3.FObjectType='BD_Customer' and t3.FObjectID = tc.FMASTERID and t3.FDeptId = td.FMasterId  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268' 
        and t1.FCONTACTUNITTYPE='BD_Customer'
        and ( {2}={2} ) and t1.fdate>=@crestartdate ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    // With ArWithoutNeg on, this keeps negative other receivables off
                    // department-level customer records, the same as in the first pass.
                    builder.Append(strOAFilter);
                }

                // Department-level group-customer records need the member's group and the bill's
                // sales department to match the same t3 row: FObjectID to tcg.FMASTERID and
                // FDeptId to td.FMasterId.
                if (param.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
                {
                    builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,TORG.FParentId,t1.FCurrencyid,
tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
        join t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0
        INNER JOIN T_BD_CUSTOMER tc ON t1.FCustomerId = tc.FCUSTID   AND tc.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER tcg ON tc.FGROUPCUSTID = tcg.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        join t_bd_department td on t1.FSaleDeptId = td.FDeptId
        join {1} t3 on t3.FObjectType='BD_GroupCustomer' and t3.FObjectID = tcg.FMASTERID and t3.FDeptId = td.FMasterId  AND t3.FCustomerId = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0        
WHERE  t1.fdate>=@crestartdate AND ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    // The department join is an inner join. A group member's receivable without a
                    // sales department adds nothing to department-level group records, though it
                    // still counts in the first pass.
                    builder.Append(strSqlFilter);

                    // For other receivables the department comes from T2O.FSALEDEPTID. A bill
                    // whose extension names a department not found in t_bd_department is dropped
                    // from this branch.
                    builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId, t1.FCurrencyid,
t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_BD_CUSTOMER tc ON t1.FCONTACTUNIT = tc.FCUSTID  AND tc.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER tcg ON tc.FGROUPCUSTID = tcg.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN t_bd_department td on T2O.FSALEDEPTID = td.FDeptId
        INNER JOIN {1} t3 on t3.FObjectType='BD_GroupCustomer' and t3.FObjectID = tcg.FMASTERID and t3.FDeptId = td.FMasterId  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268' 
        and t1.FCONTACTUNITTYPE='BD_Customer'
        and ( {2}={2} ) and t1.fdate>=@crestartdate ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    builder.Append(strOAFilter);
                }

                // Both the department switch and the department object flag must hold, on top of
                // HaveMainDeptData, before the two branches below are added.
                if (param.CtrlObjectSaleDept && args.HaveObjectDeptData)
                {
                    // For the department object the record's department and its object are the
                    // same master id. Such a row matches only when FDeptId was stored equal to
                    // FObjectID.
                    builder.AppendLine(string.Format(
@"
UNION ALL     
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,
tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
       join t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0
       join T_BD_DEPARTMENT t2 on t1.FSALEDEPTID=t2.FDEPTID
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join {1} t3 on t3.FObjectType='BD_Department' and t3.FObjectID = t2.FMASTERID and t3.FDeptId = t2.FMasterId AND t3.FCustomerId = 0  AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  t1.fdate>=@crestartdate AND ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    // For example, a record with FObjectType 'BD_Department', FObjectID 40 and
                    // FDeptId 40 receives plan lines of bills whose sales department has master id
                    // 40. A record with FObjectID 40 and FDeptId 0 was filled by the first pass
                    // instead.
                    builder.Append(strSqlFilter);

                    // The other-receivable branch uses the same pairing, comparing both FObjectID
                    // and FDeptId with td.FMasterId of the extension's department.
                    builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId, t1.FCurrencyid,
t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN t_bd_department td on T2O.FSALEDEPTID = td.FDeptId
        INNER JOIN {1} t3 on t3.FObjectType='BD_Department' and t3.FObjectID = td.FMASTERID and t3.FDeptId = td.FMasterId  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268' 
        and ( {2}={2} ) and t1.fdate>=@crestartdate ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    builder.Append(strOAFilter);
                }

                // Department-level sales-org records pair the bill's FSALEORGID with the master id
                // of its sales department. For example, FObjectID 100 with FDeptId 40 sums the
                // bills raised by org 100 in department 40.
                if (param.CtrlObjectSaleOrg && args.HaveObjectOrgData)
                {
                    builder.AppendLine(string.Format(
@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,
tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
       join t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join t_bd_department td on t1.FSaleDeptId = td.FDeptId
       join {1} t3 on t3.FObjectType='ORG_Organizations' and t3.FObjectID = t1.FSALEORGID and t3.FDeptId = td.FMasterId  AND t3.FCustomerId = 0  AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0     
WHERE  t1.fdate>=@crestartdate AND ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    builder.Append(strSqlFilter);

                    // The org comes from the bill head and the department from the extension row.
                    // A bill reaches a record with FDeptId set only when both values match that
                    // record.
                    builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId, t1.FCurrencyid,
t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN T_BD_DEPARTMENT TD ON T2O.FSALEDEPTID = TD.FDEPTID
        INNER JOIN {1} t3 on t3.FObjectType='ORG_Organizations' and t3.FObjectID = t1.FSALEORGID and t3.FDeptId = td.FMasterId  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268' 
        and ( {2}={2} ) and t1.fdate>=@crestartdate ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    builder.Append(strOAFilter);
                }

                // A department-level salesperson record needs three matches at once: the person id
                // from the staff lookup, the department master id, and FSALEPERSONID 0 on the
                // record. The salesperson is carried in the object id here, not in FSALEPERSONID.
                if (param.CtrlObjectSaler && args.HaveObjectSalerData)
                {
                    builder.AppendLine(string.Format(
@"
UNION ALL      
SELECT  /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,
tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
       join t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join t_bd_department td on t1.FSaleDeptId = td.FDeptId
       join T_BD_OPERATORENTRY txsy on t1.FSALEERID = txsy.FEntryId
       join T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
       join {1} t3 on t3.FObjectType='BD_Saler' and t3.FObjectID = tstaff.FPersonId and t3.FDeptId = td.FMasterId AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  t1.fdate>=@crestartdate AND ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    builder.Append(strSqlFilter);

                    // Both the department and the salesperson are read from the same T2O row, so
                    // they describe the same other-receivable bill.
                    builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId, t1.FCurrencyid,
t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN T_BD_DEPARTMENT TD ON T2O.FSALEDEPTID = TD.FDEPTID
        INNER JOIN T_BD_OPERATORENTRY txsy on T2O.FSALEERID = txsy.FEntryId
        INNER JOIN T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
        INNER JOIN {1} t3 on t3.FObjectType='BD_Saler' and t3.FObjectID = tstaff.FPersonId and t3.FDeptId = td.FMasterId  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268' 
        and ( {2}={2} ) and t1.fdate>=@crestartdate ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    builder.Append(strOAFilter);
                }

                // At department level a sales group record uses FObjectID for the group and
                // FDeptId for the department, while its own FSALEGROUPID stays 0.
                if (param.CtrlObjectSaleGroup && args.HaveObjectSaleGroupData)
                {
                    builder.AppendLine(string.Format(
@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,
tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
       join t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join t_bd_department td on t1.FSaleDeptId = td.FDeptId
       join {1} t3 on t3.FObjectType='BD_SaleGroup' and  t3.FObjectID = t1.FSALEGROUPID  and td.FMasterId=t3.FDeptId  AND t3.FCustomerId = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0     
WHERE  t1.fdate>=@crestartdate AND ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    builder.Append(strSqlFilter);

                    builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId, t1.FCurrencyid,
t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,
t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN T_BD_DEPARTMENT TD ON T2O.FSALEDEPTID = TD.FDEPTID
        INNER JOIN {1} t3 on t3.FObjectType='BD_SaleGroup' and t3.FObjectID = T2O.FSALEGROUPID and t3.FDeptId = td.FMasterId  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268' 
        and ( {2}={2} ) and t1.fdate>=@crestartdate ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    // Last branch of the department pass; the builder is closed into derived table
                    // T next.
                    builder.Append(strOAFilter);
                }

                // This closes the subquery and applies the same control-scope rule as the first
                // pass. Without it, a department-level record would also count bills from sales
                // orgs outside its scope.
                builder.Append(@"
) T
WHERE (FCTRLSCOPE='1' OR (FCTRLSCOPE='2' AND FORGID=FPARENTID) OR (FCTRLSCOPE='3' AND FORGID=FSALEORGID)) ");
                // This replaces the first statement's text, which has already been executed.
                strSql = builder.ToString();

                // This is a separate statement from the first INSERT, so it needs its own
                // parameter array holding the same date.
                SqlParam[] param11 = new SqlParam[]{
                    new SqlParam("@crestartdate", KDDbType.DateTime, startDate.Date),
                };
                // Runs before the salesperson and sales group passes. All passes only append rows,
                // and the MERGE adds them up per FARCHIVEENTRYID, so the order of these inserts
                // does not change the totals.
                DBUtils.Execute(ctx, strSql, param11);
            }
            #endregion


            #region =====================  销售员信用额度  ===============================
            // This pass serves records that name a salesperson in FSALEPERSONID under a customer
            // or customer-group object. The BD_Saler object records of the earlier passes are a
            // different case.
            if (args.HaveMainSalerData)
            {
                // A fresh builder keeps the department-level branches out of this statement.
                builder = new StringBuilder();
                builder.Append(string.Format("INSERT INTO {0}(FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjectType,FObjectId,FCurrencyId,FDestCurrencyId,FAmountFor)	", args.creditARTmpTable));
                // This pass fills credit records kept per salesperson. FSALEPERSONID > 0 keeps the
                // object-only records (value 0) out, so no bill is counted twice for the same
                // record. Only customer and customer-group objects are joined here.
                builder.AppendLine(string.Format(
@"SELECT FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjecttype,FObjectId,FCurrencyId,FDestCurrencyId,FNOTWRITTENOFFAMOUNTFOR
FROM (
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID, t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,
    tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
       INNER JOIN t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0  
       INNER JOIN T_BD_CUSTOMER t2 on t1.FCustomerId=t2.FCustID  AND T2.FISCREDITCHECK = '1'
       INNER JOIN T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       INNER JOIN T_BD_OPERATORENTRY txsy on t1.FSALEERID = txsy.FEntryId
       INNER JOIN T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
       INNER JOIN {1} t3 on t3.FObjectType='BD_Customer'  and  t3.FObjectID = t2.FMASTERID  AND T3.FDEPTID=0 AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = tstaff.FPersonId AND T3.FSALEGROUPID = 0  AND T3.FSALEPERSONID > 0        
WHERE  t1.fdate>=@crestartdate and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} )   ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                // For example, a record with customer master id 7 and FSALEPERSONID 55 receives
                // the plan lines of that customer's receivables whose FSALEERID resolves to person
                // 55. The same bills also reach the customer's record with FSALEPERSONID 0 through
                // the first pass.
                builder.Append(strSqlFilter);

                // The customer switch gates only the other-receivable branch here. The receivable
                // branch above is always part of this pass.
                if (param.CtrlObjectCustomer && args.HaveObjectCustomerData)
                {
                    builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,TORG.FParentId,t1.FCurrencyid,
    t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
    INNER JOIN T_BD_CUSTOMER t2 on t1.FCONTACTUNIT=t2.FCustID  AND T2.FISCREDITCHECK = '1'
    INNER JOIN T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN T_BD_OPERATORENTRY txsy on t2O.FSALEERID = txsy.FEntryId
    INNER JOIN T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
    INNER JOIN {1} t3 on t3.FObjectType='BD_Customer' and t3.FObjectID = t2.FMASTERID AND T3.FDEPTID=0 AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = tstaff.FPersonId AND T3.FSALEGROUPID = 0 AND T3.FSALEPERSONID > 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ')  
and t1.FCONTACTUNITTYPE='BD_Customer'
and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268'
and ( {2}={2} ) and t1.fdate>=@crestartdate ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    builder.Append(strOAFilter);
                }

                // Group-customer salesperson records follow the same pattern. The object is
                // resolved through the member customer's FGROUPCUSTID, and the person through the
                // operator entry and staff record.
                if (param.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
                {
                    builder.AppendLine(string.Format(
@"
UNION ALL
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID, t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,
    tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
       INNER JOIN t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0 
       INNER JOIN T_BD_CUSTOMER tc ON t1.FCustomerId = tc.FCUSTID  AND tc.FISCREDITCHECK = '1'
       INNER JOIN T_BD_CUSTOMER tcg ON tc.FGROUPCUSTID = tcg.FCUSTID 
       INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
       INNER JOIN T_BD_OPERATORENTRY txsy on t1.FSALEERID = txsy.FEntryId
       INNER JOIN T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
       INNER JOIN  {1} t3 on t3.FObjectType='BD_GroupCustomer'  and  t3.FObjectID = tcg.FMASTERID  AND T3.FDEPTID=0 AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = tstaff.FPersonId AND T3.FSALEGROUPID = 0  AND T3.FSALEPERSONID > 0         
WHERE  t1.fdate>=@crestartdate and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} )   ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    // T3.FSALEPERSONID > 0 is in every branch of this pass, so a person id of 0
                    // from the staff lookup cannot reach a record filled by the first pass.
                    builder.Append(strSqlFilter);

                    // In this branch the member customer is aliased t2 rather than tc. It plays
                    // the same role before tcg is looked up through its FGROUPCUSTID.
                    builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,TORG.FParentId,t1.FCurrencyid,
    t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
    INNER JOIN T_BD_CUSTOMER t2 on t1.FCONTACTUNIT=t2.FCustID  AND T2.FISCREDITCHECK = '1'
    INNER JOIN T_BD_CUSTOMER tcg ON t2.FGROUPCUSTID = tcg.FCUSTID 
    INNER JOIN T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN T_BD_OPERATORENTRY txsy on t2O.FSALEERID = txsy.FEntryId
    INNER JOIN T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
    INNER JOIN {1} t3 on t3.FObjectType='BD_GroupCustomer' and t3.FObjectID = tcg.FMASTERID AND T3.FDEPTID=0 AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = tstaff.FPersonId AND T3.FSALEGROUPID = 0  AND T3.FSALEPERSONID > 0        
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ')  
and t1.FCONTACTUNITTYPE='BD_Customer'
and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268'
and ( {2}={2} ) and t1.fdate>=@crestartdate ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    builder.Append(strOAFilter);
                }
                // This closes the subquery and applies the same control-scope rule as the first
                // pass.
                builder.Append(@") T 
WHERE (FCTRLSCOPE='1' OR (FCTRLSCOPE='2' AND FORGID=FPARENTID) OR (FCTRLSCOPE='3' AND FORGID=FSALEORGID)) ");
                // The salesperson pass replaces the earlier text, so each Execute gets exactly one
                // statement.
                strSql = builder.ToString();

                // This statement is separate from the ones above and carries its own copy of the
                // start-date parameter.
                SqlParam[] param12 = new SqlParam[]{
                    new SqlParam("@crestartdate", KDDbType.DateTime, startDate.Date),
                };
                // Runs whether or not the department pass ran, because the two are gated by
                // separate flags on args.
                DBUtils.Execute(ctx, strSql, param12);
            }

            #endregion

            #region =====================  销售组信用额度  ===============================
            // This pass serves records with a sales group under a customer or customer-group
            // object. FDEPTID=0 and FSALEPERSONID=0 keep department-level and salesperson records
            // out of it.
            if (args.HaveMainSaleGroupData)
            {
                builder = new StringBuilder();
                builder.Append(string.Format("INSERT INTO {0}(FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjectType,FObjectId,FCurrencyId,FDestCurrencyId,FAmountFor)	", args.creditARTmpTable));
                // This pass fills credit records kept per sales group, with FSALEGROUPID > 0 and
                // the salesperson and department fixed at 0. As with the salesperson pass, only
                // customer and customer-group objects are covered.
                builder.AppendLine(string.Format(
@"SELECT FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjecttype,FObjectId,FCurrencyId,FDestCurrencyId,FNOTWRITTENOFFAMOUNTFOR
FROM (
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID, t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,
    tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
       INNER JOIN t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0  
       INNER JOIN T_BD_CUSTOMER t2 on t1.FCustomerId=t2.FCustID  AND T2.FISCREDITCHECK = '1'
       INNER JOIN T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       INNER JOIN {1} t3 on t3.FObjectType='BD_Customer'  and  t3.FObjectID = t2.FMASTERID  AND T3.FDEPTID=0 AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = t1.FSALEGROUPID AND T3.FSALEGROUPID > 0    
WHERE  t1.fdate>=@crestartdate and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} )   ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                // For example, a record with customer master id 7 and FSALEGROUPID 3 receives the
                // plan lines of that customer's receivables whose bill has FSALEGROUPID 3. No
                // department or salesperson lookup is joined in this pass.
                builder.Append(strSqlFilter);

                // Other receivables take their group from T2O.FSALEGROUPID, so they count at sales
                // group level only when the extension row exists.
                if (param.CtrlObjectCustomer && args.HaveObjectCustomerData)
                {
                    builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,TORG.FParentId,t1.FCurrencyid,
     t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
    INNER JOIN T_BD_CUSTOMER t2 on t1.FCONTACTUNIT=t2.FCustID  AND T2.FISCREDITCHECK = '1'
    INNER JOIN T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN {1} t3 on t3.FObjectType='BD_Customer' and t3.FObjectID = t2.FMASTERID AND T3.FDEPTID=0 AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = T2O.FSALEGROUPID AND T3.FSALEGROUPID > 0         
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ')  
and t1.FCONTACTUNITTYPE='BD_Customer'
and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268'
and ( {2}={2} ) and t1.fdate>=@crestartdate ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    builder.Append(strOAFilter);
                }

                // The group-customer branches match tcg.FMASTERID as the object and the bill's
                // sales group as FSALEGROUPID. The > 0 test keeps them off records filled by the
                // first pass.
                if (param.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
                {
                    builder.AppendLine(string.Format(
@"
UNION ALL
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID, t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,
    tp.FPAYAMOUNTFOR-tp.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM t_AR_receivable t1
       INNER JOIN t_AR_receivablePlan tp on t1.FID=tp.FID AND tp.FWRITTENOFFSTATUS IN ('A','B',' ')  and tp.FPAYAMOUNTFOR <> 0  
       INNER JOIN T_BD_CUSTOMER tc ON t1.FCustomerId = tc.FCUSTID  AND tc.FISCREDITCHECK = '1' 
       INNER JOIN T_BD_CUSTOMER tcg ON tc.FGROUPCUSTID = tcg.FCUSTID 
       INNER JOIN T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       INNER JOIN  {1} t3 on t3.FObjectType='BD_GroupCustomer'  and  t3.FObjectID = tcg.FMASTERID  AND T3.FDEPTID=0 AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = t1.FSALEGROUPID AND T3.FSALEGROUPID > 0          
WHERE  t1.fdate>=@crestartdate and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} )   ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    builder.Append(strSqlFilter);

                    builder.AppendLine(string.Format(
@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,TORG.FParentId,t1.FCurrencyid,
      t1.FAMOUNTFOR-t1.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_OTHERRECABLE t1
    INNER JOIN T_BD_CUSTOMER t2 on t1.FCONTACTUNIT=t2.FCustID  AND T2.FISCREDITCHECK = '1'
    INNER JOIN T_BD_CUSTOMER tcg ON t2.FGROUPCUSTID = tcg.FCUSTID 
    INNER JOIN T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN {1} t3 on t3.FObjectType='BD_GroupCustomer' and t3.FObjectID = tcg.FMASTERID AND T3.FDEPTID=0 AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = T2O.FSALEGROUPID  AND T3.FSALEGROUPID > 0        
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ')  
and t1.FCONTACTUNITTYPE='BD_Customer'
and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268'
and ( {2}={2} ) and t1.fdate>=@crestartdate ", count, args.dimensionTmpTable, args.defaultAccountSystemId));
                    builder.Append(strOAFilter);
                }
                // This closes the subquery and applies the same control-scope rule as the first
                // pass.
                builder.Append(@") T 
WHERE (FCTRLSCOPE='1' OR (FCTRLSCOPE='2' AND FORGID=FPARENTID) OR (FCTRLSCOPE='3' AND FORGID=FSALEORGID)) ");
                // Last INSERT text of the method; once it runs, every pass has appended its rows.
                strSql = builder.ToString();

                // This statement is separate from the ones above and carries its own copy of the
                // start-date parameter.
                SqlParam[] param13 = new SqlParam[]{
                    new SqlParam("@crestartdate", KDDbType.DateTime, startDate.Date),
                };
                // After this runs, the temp table can hold several rows per FARCHIVEENTRYID, one
                // per matching plan line or other receivable, possibly in different bill
                // currencies.
                DBUtils.Execute(ctx, strSql, param13);
            }
            #endregion

			#region  ===================币种信用额度=====================

            // This must run after all the INSERTs and before the MERGE, because the MERGE sums
            // FDESTAMOUNTFOR rather than FAMOUNTFOR. Each row carries its own bill currency
            // (FCURRENCYID) and the credit record's currency (FDESTCURRENCYID), so amounts in
            // different currencies are never added before conversion.
            TransferCurrencyAmount(ctx, args.creditARTmpTable);
            #endregion

            #region ================应收及约束方案处理==================

            // Only credit records that got at least one AR row are updated. A record whose
            // receivables have all been written off gets no row in the temp table, so the MERGE
            // leaves its FARAMOUNT at the old value.
            strSql = string.Format(@"MERGE INTO {0} LT USING (SELECT FARCHIVEENTRYID,SUM(FDESTAMOUNTFOR) AS FDESTAMOUNTFOR
        FROM {1} 
		GROUP BY FARCHIVEENTRYID) TT ON (LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FARAMOUNT = TT.FDESTAMOUNTFOR",
                args.creditArcheiveTmpTable, args.creditARTmpTable);
            // Only FARAMOUNT changes, and each record is updated once with its full sum. For
            // example, rows for FARCHIVEENTRYID 9 with FDESTAMOUNTFOR 700 and 500 set its
            // FARAMOUNT to 1200. Temp rows whose FARCHIVEENTRYID has no match in the archive table
            // are passed over, because the MERGE has only a WHEN MATCHED clause.
            DBUtils.Execute(ctx, strSql);
            #endregion
		}
	}
}
