/*
 * Computes, for each credit archive entry listed in a dimension work table, the open (total minus
 * written off) amount of receipt bills and of refund bills, and writes them to FRBAMOUNT and
 * FRFAMOUNT of the archive work table. The one method runs in a fixed order: clear the AR work
 * table, fill it from up to three receipt passes, convert currencies, merge the sums per archive
 * entry, clear the table, then do the same for refunds. Each pass is an INSERT ... SELECT built as
 * text, and its UNION ALL branches are switched on by the credit system parameters and by
 * UpdateCreditArgs flags saying which object kinds the dimension table holds. All passes bind the
 * same truncated credit start date and use the same bill filters on status, document status and
 * account system.
 */
using System;
using System.Linq;
using System.Text;
using System.Transactions;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;

using Kingdee.BOS.Core.List;

using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.CRE;


using IxbeNo.SCM.Contracts;

using IxbeNo.SCM.Core.CRE;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 信用服务实现
    /// </summary>
    public partial class CreditService : ICreditService
    {


        /// <summary>
        /// 更新信用退款单和信用收款单的核销金额
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        public void UpdateCreditRefundAndReceiveBillAmount(Context ctx, UpdateCreditArgs args)
        {
            //如果临时表中没有数据，那么不用分析
            long tableCount =  GetTableCount(ctx, args.dimensionTmpTable);
            // The dimension table holds the archive entries to be analysed; with no rows nothing
            // can match, so the method returns before clearing the work table and leaves the
            // archive totals as they were.
            if (tableCount == 0)
            {
                // The row count is kept after this check because every query below writes it into
                // its cardinality hint for the dimension table t3. Optimizers that read the hint
                // then take it as t3's expected row count.
                return;
            }

            //分析出信用账套授信开始时间
            DBUtils.Execute(ctx, string.Format("DELETE {0}", args.creditARTmpTable));
            
            // The credit start date bounds every query below; bills dated before it are never
            // counted.
            var creditSysParam = args.CRESysParam;
            // The start date is read once from the credit system parameters carried in args. The
            // same value is then bound as @crestartdate in every statement of both the receipt and
            // the refund sections.
            DateTime creditStartDate = GetCreditStartDate(creditSysParam);
            // sb and strSql are shared by every pass. Each pass assigns a new builder before
            // appending, so text from an earlier statement can never carry over into the next.
            var sb = new StringBuilder();
            // strSql always holds the statement about to run, whether an INSERT pass or one of the
            // two MERGE statements.
            var strSql=string.Empty;

            #region 主客户匹配
            // The main-object receipt statement is always built, whatever the control switches
            // are. Only the UNION ALL branches below depend on them, so with every switch off this
            // pass still collects main customer rows.
            sb = new StringBuilder();
            //主客户控制
            sb.Append(string.Format("INSERT INTO {0}(FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjectType,FObjectId,FCurrencyId,FDestCurrencyId,FAmountFor)\t", args.creditARTmpTable));
            // Main customer pass. The open amount is taken per receipt entry as total minus
            // written off; for example, 1000 received with 300 written off adds 700. TCM keeps
            // only bills whose customer, in the bill's own sales organization, has credit checking
            // switched on. The zero checks on department, customer, salesperson and sales group
            // restrict this pass to archive rows that are keyed by the object alone.
            sb.AppendLine(string.Format(@"SELECT FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjecttype,FObjectId,FCurrencyId,FDestCurrencyId,SUM(FNOTWRITTENOFFAMOUNTFOR) as FAmountFor
FROM (
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,TR.FRECTOTALAMOUNTFOR - TR.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,T3.FCURRENCYID AS FDESTCURRENCYID
FROM T_AR_RECEIVEBILL T1
       JOIN T_AR_RECEIVEBILLENTRY TR ON T1.FID=TR.FID 
       JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNITTYPE='BD_Customer' AND T1.FCONTACTUNIT=T2.FCUSTID
       JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID AND TCM.FUSEORGID = T1.FSALEORGID  AND TCM.FISCREDITCHECK = '1'
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer' and t3.FObjectID= t2.FMASTERID and t3.FDeptId = 0  AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
            //集团客户控制
            if (creditSysParam.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
            {
                // Group customer rows are reached through the credit-checked customer's
                // FGROUPCUSTID and matched on the group's master id. They are added only when
                // group customer control is on and the dimension table carries such objects.
                sb.AppendLine(string.Format(@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,TR.FRECTOTALAMOUNTFOR - TR.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,T3.FCURRENCYID AS FDESTCURRENCYID
FROM T_AR_RECEIVEBILL T1
       JOIN T_AR_RECEIVEBILLENTRY TR ON T1.FID=TR.FID 
        INNER JOIN T_BD_CUSTOMER TC ON T1.FCONTACTUNITTYPE='BD_Customer' AND T1.FCONTACTUNIT=TC.FCUSTID
        INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID AND TCM.FUSEORGID = T1.FSALEORGID  AND TCM.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER tcg ON TCM.FGROUPCUSTID = tcg.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID  
       join {1} t3 on t3.FObjectType='BD_GroupCustomer' and t3.FObjectID= tcg.FMASTERID and t3.FDeptId = 0  AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
            }

            //销售部控制
            if (creditSysParam.CtrlObjectSaleDept && args.HaveObjectDeptData)
            {
                // Department objects are matched on the department master id, so any
                // organization's copy of the same department counts.
                sb.AppendLine(string.Format(@"
UNION ALL     
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FRECTOTALAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_RECEIVEBILL t1
       join T_AR_RECEIVEBILLENTRY tr on t1.FID=tr.FID 
       join T_BD_DEPARTMENT t2 on t1.FSALEDEPTID=t2.FDEPTID
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join {1} t3 on t3.FObjectType='BD_Department' and t3.FObjectID = t2.FMASTERID  and t3.FDeptId = 0   AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
            }
            //销售组织控制
            if (creditSysParam.CtrlObjectSaleOrg && args.HaveObjectOrgData)
            {
                // Sales organization objects match the bill's FSALEORGID directly, with no
                // master-id lookup. An archive row keyed by one organization therefore collects
                // only that organization's bills, and the scope filter is still applied afterwards
                // to the union.
                sb.AppendLine(string.Format(@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FRECTOTALAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_RECEIVEBILL t1
       join T_AR_RECEIVEBILLENTRY tr on t1.FID=tr.FID 
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join {1} t3 on t3.FObjectType='ORG_Organizations' and t3.FObjectID=t1.FSALEORGID and t3.FDeptId = 0  AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
            }
            //销售员控制
            if (creditSysParam.CtrlObjectSaler && args.HaveObjectSalerData)
            {
                // Salesperson objects are resolved from the bill's operator entry to staff and
                // then to person id. Like the other branches, this join requires
                // FSALEPERSONID and FSALEGROUPID to be 0.
                sb.AppendLine(string.Format(@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FRECTOTALAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_RECEIVEBILL t1
       join T_AR_RECEIVEBILLENTRY tr on t1.FID=tr.FID 
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join T_BD_OPERATORENTRY txsy on t1.FSALEERID = txsy.FEntryId
       join T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
       join {1} t3 on t3.FObjectType='BD_Saler' and t3.FObjectID = tstaff.FPersonId and t3.FDeptId = 0  AND t3.FCustomerId = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
            }
            //销售业务组控制
            if (creditSysParam.CtrlObjectSaleGroup && args.HaveObjectSaleGroupData)
            {
                // The sales group object is compared with the bill's FSALEGROUPID as stored, with
                // no master-id step. As in the other branches, the archive row's own FSALEGROUPID
                // column must be 0, so this branch collects only rows keyed by the group as the
                // object.
                sb.AppendLine(string.Format(@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FRECTOTALAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_RECEIVEBILL t1
       join T_AR_RECEIVEBILLENTRY tr on t1.FID=tr.FID 
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join {1} t3 on t3.FObjectType='BD_SaleGroup' and t3.FObjectID = t1.FSALEGROUPID and t3.FDeptId = 0  AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
            }

            // Every branch above yields one row per matching bill entry and archive entry, and the
            // scope filter is applied once to the whole union. Scope '1' takes bills from any
            // sales organization, '2' only when the archive's organization is the parent of the
            // bill's sales organization, and '3' only when it is the bill's own sales
            // organization. For example, an archive with FOrgId 100 and scope '2' counts a bill
            // from sales org 105 whose parent is 100, but not a bill from org 100 itself.
            sb.Append(@"
) t
WHERE (FCtrlScope='1' OR (FCtrlScope='2' AND FOrgId=FParentId) OR (FCtrlScope='3' AND FOrgId=FSaleOrgId))
GROUP BY FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjectType,FObjectId,FCurrencyId,FDestCurrencyId ");
            // Grouping by the full archive key plus the bill currency gives one work-table row per
            // archive entry per bill currency. For example, an entry matched by 700 in one
            // currency and 200 in another gets two rows, which are later converted separately.
            strSql = sb.ToString();
            // The date is truncated to midnight, so every bill on the start day is included
            // whatever its time part.
            var paras = new[] { 
                new SqlParam("@crestartdate", KDDbType.DateTime,creditStartDate.Date)};
            // The result goes straight into the AR work table and nothing comes back to C#. When
            // no branch matches, zero rows are inserted, and the later MERGE then leaves that
            // archive entry's FRBAMOUNT as it was.
            DBUtils.Execute(ctx, strSql, paras); 
            #endregion

            #region 主客户+主部门匹配
            // Main customer plus main department pass. It runs only when archive rows carry a
            // department. The bill's sales department master id must equal the archive FDeptId, so
            // bills without a sales department are left out.
            if (args.HaveMainDeptData)
            {
                // A new builder starts the second receipt statement, whose rows are appended to
                // those of the main-object pass. The first pass took only archive rows with
                // FDeptId 0, while this one takes rows whose FDeptId equals a department master
                // id, so the two passes fill different archive entries.
                sb = new StringBuilder();
                //主客户+主部门控制
                sb.Append(string.Format("INSERT INTO {0}(FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FDESTCURRENCYID,FAMOUNTFOR)\t", args.creditARTmpTable));
                // The customer is matched as in the main pass, but the department is an inner join
                // tied to the archive FDeptId. For example, a bill whose sales department has
                // master id 55 counts toward an archive row with FDeptId 55, and not toward one
                // with FDeptId 0.
                sb.AppendLine(string.Format(@"SELECT FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FDESTCURRENCYID,SUM(FNOTWRITTENOFFAMOUNTFOR) AS FAMOUNTFOR
FROM (
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,TR.FRECTOTALAMOUNTFOR - TR.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,T3.FCURRENCYID AS FDESTCURRENCYID
FROM T_AR_RECEIVEBILL T1
       JOIN T_AR_RECEIVEBILLENTRY TR ON T1.FID=TR.FID 
       JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNITTYPE='BD_Customer' AND T1.FCONTACTUNIT=T2.FCUSTID
       JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID AND TCM.FUSEORGID = T1.FSALEORGID  AND TCM.FISCREDITCHECK = '1'
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join t_bd_department td on t1.FSaleDeptId = td.FDeptId    
       join {1} t3 on t3.FObjectType='BD_Customer' and t3.FObjectID= t2.FMASTERID and t3.FDeptId=td.FMasterId   AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));

                //集团客户+主部门控制
                if (creditSysParam.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
                {
                    // Group customer branch for department-keyed rows: the customer is resolved
                    // through its credit-checked copy to the group master id, and the bill's sales
                    // department master id must equal the archive FDeptId as well.
                    sb.AppendLine(string.Format(@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,TR.FRECTOTALAMOUNTFOR - TR.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,T3.FCURRENCYID AS FDESTCURRENCYID
FROM T_AR_RECEIVEBILL T1
       JOIN T_AR_RECEIVEBILLENTRY TR ON T1.FID=TR.FID 
        INNER JOIN T_BD_CUSTOMER TC ON T1.FCONTACTUNITTYPE='BD_Customer' AND T1.FCONTACTUNIT=TC.FCUSTID
        INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID AND TCM.FUSEORGID = T1.FSALEORGID  AND TCM.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER tcg ON TCM.FGROUPCUSTID = tcg.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID  
       join t_bd_department td on t1.FSaleDeptId = td.FDeptId    
       join {1} t3 on t3.FObjectType='BD_GroupCustomer' and t3.FObjectID= tcg.FMASTERID and t3.FDeptId=td.FMasterId  AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
                }

                //销售部控制
                if (creditSysParam.CtrlObjectSaleDept && args.HaveObjectDeptData)
                {
                    // The same department master id must match both FObjectID and FDeptId here. So
                    // only archive rows whose object and department are the same department are
                    // collected, and each such bill entry counts once per matching row.
                    sb.AppendLine(string.Format(@"
UNION ALL     
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FRECTOTALAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_RECEIVEBILL t1
       join T_AR_RECEIVEBILLENTRY tr on t1.FID=tr.FID 
       join T_BD_DEPARTMENT t2 on t1.FSALEDEPTID=t2.FDEPTID
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join {1} t3 on t3.FObjectType='BD_Department' and t3.FObjectID = t2.FMASTERID  and  t3.FDeptId=t2.FMasterId   AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
                }
                //销售组织控制
                if (creditSysParam.CtrlObjectSaleOrg && args.HaveObjectOrgData)
                {
                    // Organization object keyed also by department: the bill's sales organization
                    // must equal FObjectID, and its sales department master id must equal FDeptId.
                    // Bills with no sales department drop out through the inner join.
                    sb.AppendLine(string.Format(@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FRECTOTALAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_RECEIVEBILL t1
       join T_AR_RECEIVEBILLENTRY tr on t1.FID=tr.FID 
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join t_bd_department td on t1.FSaleDeptId = td.FDeptId
       join {1} t3 on t3.FObjectType='ORG_Organizations' and t3.FObjectID=t1.FSALEORGID and t3.FDeptId=td.FMasterId   AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
                }
                //销售员控制
                if (creditSysParam.CtrlObjectSaler && args.HaveObjectSalerData)
                {
                    // The salesperson is resolved through the operator entry and staff to a person
                    // id, and the department through the sales department master id. Both must
                    // match the archive row, and a bill missing either of them is dropped by the
                    // inner joins.
                    sb.AppendLine(string.Format(@"
UNION ALL      
SELECT  /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FRECTOTALAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_RECEIVEBILL t1
       join T_AR_RECEIVEBILLENTRY tr on t1.FID=tr.FID 
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join t_bd_department td on t1.FSaleDeptId = td.FDeptId
       join T_BD_OPERATORENTRY txsy on t1.FSALEERID = txsy.FEntryId
       join T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
       join {1} t3 on t3.FObjectType='BD_Saler' and t3.FObjectID = tstaff.FPersonId and t3.FDeptId=td.FMasterId  AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
                }
                //销售业务组控制
                if (creditSysParam.CtrlObjectSaleGroup && args.HaveObjectSaleGroupData)
                {
                    // Sales group object keyed also by department: the bill's sales group must
                    // equal FObjectID, and its sales department master id must equal FDeptId,
                    // while the archive FSALEGROUPID column stays 0.
                    sb.AppendLine(string.Format(@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FRECTOTALAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_RECEIVEBILL t1
       join T_AR_RECEIVEBILLENTRY tr on t1.FID=tr.FID 
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join t_bd_department td on t1.FSaleDeptId = td.FDeptId
       join {1} t3 on t3.FObjectType='BD_SaleGroup' and t3.FObjectID = t1.FSALEGROUPID and t3.FDeptId=td.FMasterId AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
                }

                // Closes the derived table with the same scope filter and grouping key as the
                // main-object pass. Rows from both passes therefore have the same shape in the
                // work table and are treated alike by the currency conversion and the MERGE.
                sb.Append(@"
) t
WHERE (FCtrlScope='1' OR (FCtrlScope='2' AND FOrgId=FParentId) OR (FCtrlScope='3' AND FOrgId=FSaleOrgId))
GROUP BY FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjectType,FObjectId,FCurrencyId,FDestCurrencyId ");

                // The finished text holds as many UNION ALL branches as there were switches on,
                // plus the always-present main customer branch.
                strSql = sb.ToString();
                // The parameter array is rebuilt with the same truncated date. Only the statement
                // text differs from the first pass, not the binding.
                paras = new[] { 
                new SqlParam("@crestartdate", KDDbType.DateTime,creditStartDate.Date)};
                // Runs only when archive rows carry a department. Otherwise the work table holds
                // only the main-object rows at this point.
                DBUtils.Execute(ctx, strSql, paras); 
            }
            #endregion

            //主销售员
            #region 主销售员匹配
            if (args.HaveMainSalerData)
            {
                // Main salesperson pass. It matches archive rows whose FSALEPERSONID is the bill's
                // salesperson person id. The condition > 0 keeps out rows that carry no
                // salesperson.
                sb = new StringBuilder();
                //主销售员
                sb.Append(string.Format("INSERT INTO {0}(FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjectType,FObjectId,FCurrencyId,FDestCurrencyId,FAmountFor)\t", args.creditARTmpTable));
                // The customer is matched as in the main pass, and the bill's salesperson person
                // id must equal the archive FSALEPERSONID. For example, an archive row with
                // FSALEPERSONID 12 collects only bills whose operator entry leads to person 12,
                // and FDeptId must be 0.
                sb.AppendLine(string.Format(@"SELECT FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjecttype,FObjectId,FCurrencyId,FDestCurrencyId,SUM(FNOTWRITTENOFFAMOUNTFOR) as FAmountFor
FROM (
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FRECTOTALAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_RECEIVEBILL t1
       join T_AR_RECEIVEBILLENTRY tr on t1.FID=tr.FID 
       join T_BD_CUSTOMER t2 on t1.FCONTACTUNITTYPE='BD_Customer' and t1.FCONTACTUNIT=t2.FCustID
       JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID AND TCM.FUSEORGID = T1.FSALEORGID  AND TCM.FISCREDITCHECK = '1'
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join T_BD_OPERATORENTRY txsy on t1.FSALEERID = txsy.FEntryId
       join T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID  
       join {1} t3 on t3.FObjectType='BD_Customer' and t3.FObjectID= t2.FMASTERID and t3.FDeptId=0   AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID =tstaff.FPersonId AND T3.FSALEGROUPID = 0  AND T3.FSALEPERSONID > 0     
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
                //集团客户主销售员
                if (creditSysParam.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
                {
                    // Group customer branch for salesperson-keyed rows: the group master id must
                    // equal FObjectID, and the bill's salesperson person id must equal a positive
                    // FSALEPERSONID.
                    sb.AppendLine(string.Format(@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */ t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,TORG.FParentId,t1.FCurrencyid,tr.FRECTOTALAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR as FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_RECEIVEBILL t1
       join T_AR_RECEIVEBILLENTRY tr on t1.FID=tr.FID 
        INNER JOIN T_BD_CUSTOMER tc ON t1.FCONTACTUNITTYPE='BD_Customer' and t1.FCONTACTUNIT=tc.FCustID
        INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID AND TCM.FUSEORGID = T1.FSALEORGID  AND TCM.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER tcg ON TCM.FGROUPCUSTID = tcg.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID  
       join T_BD_OPERATORENTRY txsy on t1.FSALEERID = txsy.FEntryId
       join T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID 
       join {1} t3 on t3.FObjectType='BD_GroupCustomer' and t3.FObjectID= tcg.FMASTERID and t3.FDeptId=0  AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = tstaff.FPersonId AND T3.FSALEGROUPID = 0   AND T3.FSALEPERSONID > 0      
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
                }

                // Same scope filter and grouping as the earlier passes, so salesperson-keyed rows
                // are summed per archive entry and bill currency.
                sb.Append(@"
) t
WHERE (FCtrlScope='1' OR (FCtrlScope='2' AND FOrgId=FParentId) OR (FCtrlScope='3' AND FOrgId=FSaleOrgId))
GROUP BY FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjectType,FObjectId,FCurrencyId,FDestCurrencyId ");
                // The statement holds the customer branch and, when group customer control and
                // data are both present, the group customer branch.
                strSql = sb.ToString();
                // A new array binding the same truncated start date as the earlier passes.
                paras = new[] { 
                new SqlParam("@crestartdate", KDDbType.DateTime,creditStartDate.Date)};
                // Appends to the work table alongside the earlier receipt passes. Because the
                // earlier passes required FSALEPERSONID 0 and this one requires a positive value,
                // no archive entry gets rows from both.
                DBUtils.Execute(ctx, strSql, paras);
            }
            #endregion

            #region 主销售业务组
            // Main sales group pass. The archive FSALEGROUPID must equal the bill's sales group
            // and be greater than 0.
            if (args.HaveMainSaleGroupData)
            {
                // A fresh builder for the main sales group statement. Its rows go into the same AR
                // work table as the earlier receipt passes.
                sb = new StringBuilder();
                //主客户控制
                sb.Append(string.Format("INSERT INTO {0}(FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FDESTCURRENCYID,FAMOUNTFOR)\t", args.creditARTmpTable));
                // For example, an archive row with FSALEGROUPID 8 collects bills whose
                // FSALEGROUPID is 8. A bill and an archive row that both have group 0 satisfy the
                // equality, but the > 0 test still keeps them out.
                sb.AppendLine(string.Format(@"SELECT FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FDESTCURRENCYID,SUM(FNOTWRITTENOFFAMOUNTFOR) AS FAMOUNTFOR
FROM (
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,TR.FRECTOTALAMOUNTFOR - TR.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,T3.FCURRENCYID AS FDESTCURRENCYID
FROM T_AR_RECEIVEBILL T1
       JOIN T_AR_RECEIVEBILLENTRY TR ON T1.FID=TR.FID 
       JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNITTYPE='BD_Customer' AND T1.FCONTACTUNIT=T2.FCUSTID
       JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID AND TCM.FUSEORGID = T1.FSALEORGID  AND TCM.FISCREDITCHECK = '1'
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer' AND T3.FOBJECTID= T2.FMASTERID AND T3.FDEPTID=0   AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = T1.FSALEGROUPID   AND T3.FSALEGROUPID > 0   
WHERE  T1.FDATE>=@crestartdate AND T1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       AND T1.FDOCUMENTSTATUS='C'
       AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
                //集团客户控制
                if (creditSysParam.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
                {
                    // Group customer branch for sales-group-keyed rows: the group master id must
                    // equal FObjectID, and the bill's sales group must equal a positive archive
                    // FSALEGROUPID.
                    sb.AppendLine(string.Format(@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,TR.FRECTOTALAMOUNTFOR - TR.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,T3.FCURRENCYID AS FDESTCURRENCYID
FROM T_AR_RECEIVEBILL T1
       JOIN T_AR_RECEIVEBILLENTRY TR ON T1.FID=TR.FID 
        INNER JOIN T_BD_CUSTOMER TC ON T1.FCONTACTUNITTYPE='BD_Customer' AND T1.FCONTACTUNIT=TC.FCUSTID
        INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID AND TCM.FUSEORGID = T1.FSALEORGID  AND TCM.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID  
        INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_GroupCustomer' AND T3.FOBJECTID= TCG.FMASTERID AND T3.FDEPTID=0  AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = T1.FSALEGROUPID  AND T3.FSALEGROUPID > 0     
WHERE  T1.FDATE>=@crestartdate AND T1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       AND T1.FDOCUMENTSTATUS='C'
       AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
                }

                // Same scope filter and grouping key, so these rows join the work table in the
                // same shape as every other receipt pass.
                sb.Append(@"
) t
WHERE (FCtrlScope='1' OR (FCtrlScope='2' AND FOrgId=FParentId) OR (FCtrlScope='3' AND FOrgId=FSaleOrgId))
GROUP BY FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjectType,FObjectId,FCurrencyId,FDestCurrencyId ");
                // The text holds the customer branch and, when switched on, the group customer
                // branch.
                strSql = sb.ToString();
                // The same truncated start date is bound once more.
                paras = new[] { 
                new SqlParam("@crestartdate", KDDbType.DateTime,creditStartDate.Date)};
                // Last receipt insert. After it, the work table holds every matched receipt row,
                // still in bill currency.
                DBUtils.Execute(ctx, strSql, paras);
            }
            #endregion

            // Converts each row's FAmountFor from the bill currency to the archive currency
            // (FDestCurrencyId) into FDESTAMOUNTFOR. It must run before the MERGE, because bills
            // in different currencies can only be summed after conversion.
            TransferCurrencyAmount(ctx,args.creditARTmpTable);
            //统计匹配成功的信用账户存档明细中收款单的未核销金额
            strSql = string.Format(@"MERGE INTO {0} LT USING (SELECT FARCHIVEENTRYID,SUM(FDESTAMOUNTFOR) AS FDESTAMOUNTFOR
        FROM {1} 
		GROUP BY FARCHIVEENTRYID) TT ON (LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FRBAMOUNT = TT.FDESTAMOUNTFOR",args.creditArcheiveTmpTable, args.creditARTmpTable);
            // After this MERGE, FRBAMOUNT holds, for each matched archive entry, the sum of
            // converted open receipt amounts over all passes and currencies. For example,
            // converted rows of 700 and 180 give 880. Entries without work-table rows are not
            // touched by WHEN MATCHED.
            DBUtils.Execute(ctx, strSql);

            // The work table must be emptied between the receipt and refund passes; otherwise
            // receipt rows would be converted and summed again into the refund total.
            DBUtils.Execute(ctx, string.Format("DELETE {0}", args.creditARTmpTable));
            #region 退款单
            #region 主客户匹配
            //主客户控制
            sb = new StringBuilder();
            // Refund pass, with the same structure as the receipts but using the refund amount
            // minus written off. It uses a LEFT JOIN on department plus the test "FDeptId = 0 OR
            // master id matches", so in one pass it covers both plain archive rows and rows keyed
            // by department. A refund with no sales department gives a NULL master id, so it can
            // only match rows where FDeptId = 0.
            sb.Append(string.Format("INSERT INTO {0}(FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjectType,FObjectId,FCurrencyId,FDestCurrencyId,FAmountFor)", args.creditARTmpTable));
            // The open amount per refund entry is the refund amount minus the written-off amount.
            // For example, a 500 refund with 200 written off adds 300. The customer must still
            // have credit checking switched on in the refund's own sales organization.
            sb.AppendLine(string.Format(@"SELECT FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjecttype,FObjectId,FCurrencyId,FDestCurrencyId,SUM(FNOTWRITTENOFFAMOUNTFOR) as FAmountFor
FROM (
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FREFUNDAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_REFUNDBILL t1
       join T_AR_REFUNDBILLENTRY tr on t1.FID=tr.FID
       join T_BD_CUSTOMER t2 on t1.FCONTACTUNITTYPE='BD_Customer' and t1.FCONTACTUNIT=t2.FCustID
       JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID AND TCM.FUSEORGID = T1.FSALEORGID  AND TCM.FISCREDITCHECK = '1'
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       left join t_bd_department td on t1.FSaleDeptId = td.FDeptId
       join {1} t3 on t3.FObjectType='BD_Customer' and t3.FObjectID = t2.FMASTERID and  (t3.FDeptId = 0 OR td.FMasterId=t3.FDeptId)   AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
            //集团客户控制
            if (creditSysParam.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
            {
                // Group customer refund branch: the customer is resolved to its group's master id,
                // and through the left-joined department it covers both plain rows and rows keyed
                // by department.
                sb.AppendLine(string.Format(@"
UNION ALL   
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,TORG.FParentId,t1.FCurrencyid,tr.FREFUNDAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_REFUNDBILL t1
       join T_AR_REFUNDBILLENTRY tr on t1.FID=tr.FID
        INNER JOIN T_BD_CUSTOMER tc ON t1.FCONTACTUNITTYPE='BD_Customer' and t1.FCONTACTUNIT=tc.FCustID
        INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID AND TCM.FUSEORGID = T1.FSALEORGID  AND TCM.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER tcg ON TCM.FGROUPCUSTID = tcg.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID  
       left join t_bd_department td on t1.FSaleDeptId = td.FDeptId
       join {1} t3 on t3.FObjectType='BD_GroupCustomer' and t3.FObjectID = tcg.FMASTERID and  (t3.FDeptId = 0 OR td.FMasterId=t3.FDeptId)   AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
            }
            //销售部控制
            if (creditSysParam.CtrlObjectSaleDept && args.HaveObjectDeptData)
            {
                // The department is an inner join here, so a refund needs a sales department to
                // match at all. FObjectID and the OR test both use the same master id, so an
                // archive row matches when FDeptId is 0 or equals the object department.
                sb.AppendLine(string.Format(@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FREFUNDAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_REFUNDBILL t1
       join T_AR_REFUNDBILLENTRY tr on t1.FID=tr.FID
       join T_BD_DEPARTMENT t2 on t1.FSALEDEPTID=t2.FDEPTID
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join {1} t3 on t3.FObjectType='BD_Department' and t3.FObjectID = t2.FMASTERID  and (t3.FDeptId = 0 OR t2.FMasterId=t3.FDeptId)  AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
            }
            //销售组织控制
            if (creditSysParam.CtrlObjectSaleOrg && args.HaveObjectOrgData)
            {
                // Sales organization refund branch: the refund's FSALEORGID must equal FObjectID.
                // With the left-joined department, a refund with no sales department still matches
                // archive rows whose FDeptId is 0.
                sb.AppendLine(string.Format(@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FREFUNDAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_REFUNDBILL t1
       join T_AR_REFUNDBILLENTRY tr on t1.FID=tr.FID
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       left join t_bd_department td on t1.FSaleDeptId = td.FDeptId
       join {1} t3 on t3.FObjectType='ORG_Organizations' and t3.FObjectID = t1.FSALEORGID and (t3.FDeptId = 0 OR td.FMasterId=t3.FDeptId)   AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
            }
            //销售人员控制
            if (creditSysParam.CtrlObjectSaler && args.HaveObjectSalerData)
            {
                // The department is left-joined, but the operator entry and staff are inner joins.
                // A refund without a salesperson never reaches this branch, whatever the archive
                // FDeptId is.
                sb.AppendLine(string.Format(@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FREFUNDAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_REFUNDBILL t1
       join T_AR_REFUNDBILLENTRY tr on t1.FID=tr.FID
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       left join t_bd_department td on t1.FSaleDeptId = td.FDeptId
       join T_BD_OPERATORENTRY txsy on t1.FSALEERID = txsy.FEntryId
       join T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
       join {1} t3 on t3.FObjectType='BD_Saler' and t3.FObjectID = tstaff.FPersonId and (t3.FDeptId = 0 OR td.FMasterId=t3.FDeptId)  AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
            }
            //销售业务组控制
            if (creditSysParam.CtrlObjectSaleGroup && args.HaveObjectSaleGroupData)
            {
                // Sales group refund branch: the refund's FSALEGROUPID must equal FObjectID, and
                // the archive FSALEGROUPID column must be 0, with the same department OR test.
                sb.AppendLine(string.Format(@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FREFUNDAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_REFUNDBILL t1
       join T_AR_REFUNDBILLENTRY tr on t1.FID=tr.FID
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       left join t_bd_department td on t1.FSaleDeptId = td.FDeptId
       join {1} t3 on t3.FObjectType='BD_SaleGroup' and t3.FObjectID = t1.FSALEGROUPID  and (t3.FDeptId = 0 OR td.FMasterId=t3.FDeptId)   AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
            }
            // Same scope filter and grouping key as every receipt pass, so refund rows are summed
            // per archive entry and refund currency.
            sb.Append(@"
) t
WHERE (FCtrlScope='1' OR (FCtrlScope='2' AND FOrgId=FParentId) OR (FCtrlScope='3' AND FOrgId=FSaleOrgId))
GROUP BY FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjectType,FObjectId,FCurrencyId,FDestCurrencyId  ");
            // There is no separate refund pass guarded by HaveMainDeptData. Archive rows keyed by
            // department are reached through the OR test inside this one statement.
            strSql = sb.ToString();
            // Reuses the parameter array last built in the receipt section; every such array binds
            // the same truncated start date.
            DBUtils.Execute(ctx, strSql, paras);
            #endregion

            #region 主销售员
            // Runs only when archive rows carry a main salesperson.
            if (args.HaveMainSalerData)
            {
                //主销售员
                sb = new StringBuilder();
                // Main salesperson refund pass. Here the archive FSALEPERSONID is compared for
                // equality alone, with no extra > 0 condition.
                sb.Append(string.Format("INSERT INTO {0}(FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjectType,FObjectId,FCurrencyId,FDestCurrencyId,FAmountFor)", args.creditARTmpTable));
                // The department is not joined here, so the archive FDeptId must be 0. A row keyed
                // by both salesperson and department is therefore never collected for refunds, and
                // the refund's salesperson person id must equal FSALEPERSONID.
                sb.AppendLine(string.Format(@"SELECT FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjecttype,FObjectId,FCurrencyId,FDestCurrencyId,SUM(FNOTWRITTENOFFAMOUNTFOR) as FAmountFor
FROM (
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FREFUNDAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_REFUNDBILL t1
       join T_AR_REFUNDBILLENTRY tr on t1.FID=tr.FID
       join T_BD_CUSTOMER t2 on t1.FCONTACTUNITTYPE='BD_Customer' and t1.FCONTACTUNIT=t2.FCustID
       JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID AND TCM.FUSEORGID = T1.FSALEORGID  AND TCM.FISCREDITCHECK = '1'
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join T_BD_OPERATORENTRY txsy on t1.FSALEERID = txsy.FEntryId
       join T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
       join {1} t3 on t3.FObjectType='BD_Customer' and t3.FObjectID = t2.FMASTERID and  t3.FDeptId = 0  AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = tstaff.FPersonId AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
                //集团客户主销售员
                if (creditSysParam.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
                {
                    // Group customer refund branch for salesperson-keyed rows: the group master id
                    // and the refund's salesperson person id must both match, and FDeptId must be
                    // 0.
                    sb.AppendLine(string.Format(@"
UNION ALL   
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,TORG.FParentId,t1.FCurrencyid,tr.FREFUNDAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_REFUNDBILL t1
       join T_AR_REFUNDBILLENTRY tr on t1.FID=tr.FID
        INNER JOIN T_BD_CUSTOMER tc ON t1.FCONTACTUNITTYPE='BD_Customer' and t1.FCONTACTUNIT=tc.FCustID
        INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID AND TCM.FUSEORGID = T1.FSALEORGID  AND TCM.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER tcg ON TCM.FGROUPCUSTID = tcg.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID  
        join T_BD_OPERATORENTRY txsy on t1.FSALEERID = txsy.FEntryId
       join T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
       join {1} t3 on t3.FObjectType='BD_GroupCustomer' and t3.FObjectID = tcg.FMASTERID and  t3.FDeptId = 0    AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = tstaff.FPersonId AND T3.FSALEGROUPID = 0   
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
                }

                // Same scope filter and grouping as the other refund statements.
                sb.Append(@"
) t
WHERE (FCtrlScope='1' OR (FCtrlScope='2' AND FOrgId=FParentId) OR (FCtrlScope='3' AND FOrgId=FSaleOrgId))
GROUP BY FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjectType,FObjectId,FCurrencyId,FDestCurrencyId  ");
                // The text holds the customer branch and, when switched on, the group customer
                // branch.
                strSql = sb.ToString();
                // Rows go into the same work table as the main refund pass, which is not cleared
                // in between, so both sets are summed together by the refund MERGE.
                DBUtils.Execute(ctx, strSql, paras);
            }
            #endregion

            #region 主销售业务组
            // Runs only when archive rows carry a main sales group.
            if (args.HaveMainSaleGroupData)
            {
                // A fresh builder for the sales group refund statement, appended to the same work
                // table.
                sb = new StringBuilder();
                //主销售业务组
                sb.Append(string.Format("INSERT INTO {0}(FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjectType,FObjectId,FCurrencyId,FDestCurrencyId,FAmountFor)", args.creditARTmpTable));
                // Main sales group refund pass. The archive group must equal the bill's sales
                // group and be greater than 0.
                sb.AppendLine(string.Format(@"SELECT FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjecttype,FObjectId,FCurrencyId,FDestCurrencyId,SUM(FNOTWRITTENOFFAMOUNTFOR) as FAmountFor
FROM (
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,torg.FParentId,t1.FCurrencyid,tr.FREFUNDAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_REFUNDBILL t1
       join T_AR_REFUNDBILLENTRY tr on t1.FID=tr.FID
       join T_BD_CUSTOMER t2 on t1.FCONTACTUNITTYPE='BD_Customer' and t1.FCONTACTUNIT=t2.FCustID
       JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID AND TCM.FUSEORGID = T1.FSALEORGID  AND TCM.FISCREDITCHECK = '1'
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join {1} t3 on t3.FObjectType='BD_Customer' and t3.FObjectID = t2.FMASTERID and  t3.FDeptId = 0    AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = t1.FSALEGROUPID   AND T3.FSALEGROUPID > 0    
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
                //集团客户主销售业务组
                if (creditSysParam.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
                {
                    // Group customer refund branch for sales-group-keyed rows: the group master id
                    // must equal FObjectID, and the refund's sales group must equal a positive
                    // archive FSALEGROUPID.
                    sb.AppendLine(string.Format(@"
UNION ALL   
SELECT /*+ cardinality(t3 {0}) */t3.FARCHIVEENTRYID,t3.FCtrlScope,t3.FOrgId,t3.FDeptId as FDeptId,t3.FObjectType,t3.FObjectID,t1.FSaleOrgId,TORG.FParentId,t1.FCurrencyid,tr.FREFUNDAMOUNTFOR - tr.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,t3.FCurrencyId as FDestCurrencyId
FROM T_AR_REFUNDBILL t1
       join T_AR_REFUNDBILLENTRY tr on t1.FID=tr.FID
        INNER JOIN T_BD_CUSTOMER tc ON t1.FCONTACTUNITTYPE='BD_Customer' and t1.FCONTACTUNIT=tc.FCustID
        INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID AND TCM.FUSEORGID = T1.FSALEORGID  AND TCM.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER tcg ON TCM.FGROUPCUSTID = tcg.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID  
       join {1} t3 on t3.FObjectType='BD_GroupCustomer' and t3.FObjectID = tcg.FMASTERID and  t3.FDeptId = 0   AND t3.FCUSTOMERID = 0 AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = t1.FSALEGROUPID   AND T3.FSALEGROUPID > 0    
WHERE  t1.FDATE>=@crestartdate AND t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.FDOCUMENTSTATUS='C'
       and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", tableCount, args.dimensionTmpTable, args.defaultAccountSystemId));
                }

                // Same scope filter and grouping key as every other refund pass.
                sb.Append(@"
) t
WHERE (FCtrlScope='1' OR (FCtrlScope='2' AND FOrgId=FParentId) OR (FCtrlScope='3' AND FOrgId=FSaleOrgId))
GROUP BY FARCHIVEENTRYID,FCtrlScope,FOrgId,FDeptId,FObjectType,FObjectId,FCurrencyId,FDestCurrencyId  ");
                // The text holds the customer branch and, when switched on, the group customer
                // branch.
                strSql = sb.ToString();
                // Last refund insert. The work table now holds every matched refund row, still in
                // refund currency.
                DBUtils.Execute(ctx, strSql, paras);
            }
            #endregion

            // Converts the refund rows into the archive currency before they are summed, as is
            // done for receipts.
            TransferCurrencyAmount(ctx, args.creditARTmpTable);
            //统计匹配成功的信用账户存档明细中退款单的未核销金额
            strSql = string.Format(@"/*dialect*/ 
MERGE INTO {0} LT USING (SELECT FARCHIVEENTRYID,SUM(FDESTAMOUNTFOR) AS FDESTAMOUNTFOR
        FROM {1} 
		GROUP BY FARCHIVEENTRYID) TT ON (LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FRFAMOUNT = TT.FDESTAMOUNTFOR", args.creditArcheiveTmpTable, args.creditARTmpTable);
            // After this MERGE, FRFAMOUNT holds the converted open refund sum for each matched
            // archive entry, and FRBAMOUNT set earlier is left unchanged. The work table still
            // holds refund rows when the method returns; the next call clears it before its
            // receipt passes.
            DBUtils.Execute(ctx, strSql);
            #endregion
        }
    }

}
