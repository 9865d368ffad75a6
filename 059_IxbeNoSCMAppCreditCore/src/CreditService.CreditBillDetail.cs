/*
 * Builds, for each bill entry of the current session in the recalculation table, the set of credit
 * archive entries that apply to it. It runs one INSERT ... SELECT per control level into an
 * intermediate detail table, then copies filtered, de-duplicated rows into the final bill credit
 * detail table. Each level joins bill rows (t1) to archive rows (tt) by object type and a
 * different mix of customer, department, salesperson, sales group, organization, material or
 * material group. The four customer levels and the material and material-group levels always run;
 * the group customer, department, sales organization, salesperson and sales group levels run only
 * when their flag on the credit system parameter is set. All statements share the archive row
 * count, the organization filter fragment and the session id, and the intermediate table must be
 * fully written before the final copy reads it.
 */
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;

namespace IxbeNo.SCM.App.Credit.Core {
    /// <summary>
    /// 信用相关服务接口实现类
    /// </summary>
    public partial class CreditService : IxbeNo.SCM.Contracts.ICreditService
    {
        #region 事项信用档案单据明细生成方法
        /// <summary>
        /// 获取单据的当时信用档案
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="cresysparam">信用控制参数</param>
        /// <param name="billCreditDetailTableName">单据明细表临时表名</param>
        /// <param name="midbillCreditDetailTableName">中间单据明细表</param>
        /// <param name="creditArchiveTableName">信用档案临时表名</param>
        /// <param name="formId">信用档案类型标识</param>
        /// <param name="sessionId">SessionId</param>
        /// <param name="temprecalbilldatatable">需要重算的单据内码临时表名</param>
        private void GetCreditBillDetail(Context ctx, CreditSystemParam cresysparam, string billCreditDetailTableName, string midbillCreditDetailTableName, string creditArchiveTableName, string formId,
            string sessionId, string temprecalbilldatatable)
        {
            //信用档案临时表记录数
            string strSql = string.Format("select count(1) from {0}", creditArchiveTableName);
            long cnt = DBUtils.ExecuteScalar<long>(ctx, strSql, 0L, null);

            // The fragment is appended right after the archive join conditions in most statements,
            // and after the WHERE in the second group-customer branch. So it must be empty or a
            // condition that continues an AND chain.
            string orgfilter = GetCreditDetailOrgFilter(cresysparam);//机构过滤条件

            int baseDataStrategyType = GetBaseDataStrategyType(ctx, "BD_Customer");
            // When the customer base-data strategy type is 2, MergeCustIdOfBillData is called on
            // this session's recalculation rows. It runs before any statement below reads
            // t1.FCUSTID.
            if (baseDataStrategyType == 2)
            {
                MergeCustIdOfBillData(ctx, sessionId, temprecalbilldatatable);
            }

            //*控制层次：客户
            strSql =
                @"INSERT INTO {0}(FORGID, FBILLID, FENTRYID, FARCHIVEENTRYID, FCURRENCYID, FBASEUNITQTY, FBILLCREDITAMOUNT, FSRCCREDITAMOUNT, FORIENT, 
FBILLTYPEID,FARCBILLTYPEID,FCHECKPOINT,FDOCUMENTSTATUS,FARCDEPTID,FBILLDEPTID,FBILLORGPARENTID,FBILLORGID)
SELECT /*+ cardinality(tt {5}) */ tt.FORGID, t1.FBILLID, t1.FENTRYID, tt.FARCHIVEENTRYID, t1.FCURRENCYID, t1.FBASEUNITQTY, t1.FBILLCREDITAMOUNT, 0 AS FSRCCREDITAMOUNT, FORIENT,
t1.FBILLTYPEID,tt.FBILLTYPEID AS FARCBILLTYPEID, tt.FCHECKPOINT,t1.FDOCUMENTSTATUS,tt.FDEPTID AS FARCDEPTID,ISNULL(td.FMASTERID,0) AS FBILLDEPTID,torg.FPARENTID AS FBILLORGPARENTID,t1.FORGID AS FBILLORGID
FROM {6} t1 
INNER JOIN T_ORG_ORGANIZATIONS torg ON t1.FORGID = torg.FORGID 
INNER JOIN T_BD_CUSTOMER tc ON t1.FCUSTID = tc.FCUSTID  AND tc.FISCREDITCHECK = '1'
LEFT JOIN T_BD_DEPARTMENT td ON t1.FDEPTID = td.FDEPTID 
INNER JOIN {1} tt ON tt.FOBJECTTYPE = '{2}' AND tt.FOBJECTID = tc.FMASTERID AND tt.FCUSTOMERID = 0 AND tt.FDEPTID = 0 AND tt.FSALEPERSONID = 0 AND tt.FSALEGROUPID = 0 {3}  
WHERE t1.FSESSIONID = '{4}' ";

            // Customer level: the bill's customer must have FISCREDITCHECK = '1', and its master
            // id must equal the archive object id. Customer, department, salesperson and sales
            // group must all be 0 in the archive, so only pure customer archives match. The
            // department is LEFT joined, so a bill without one still matches and gets FBILLDEPTID
            // 0 through ISNULL. Here {5} is the row count and {6} the recalculation table.
            var sql =
                string.Format(strSql, midbillCreditDetailTableName, creditArchiveTableName, "BD_Customer", orgfilter, sessionId, cnt, temprecalbilldatatable);
            DBUtils.Execute(ctx, sql);

            //*控制层次：客户*业务部门
            strSql =
@"
INSERT INTO {0}(FORGID, FBILLID, FENTRYID, FARCHIVEENTRYID, FCURRENCYID, FBASEUNITQTY, FBILLCREDITAMOUNT, FSRCCREDITAMOUNT, FORIENT, 
FBILLTYPEID,FARCBILLTYPEID,FCHECKPOINT,FDOCUMENTSTATUS,FARCDEPTID,FBILLDEPTID,FBILLORGPARENTID,FBILLORGID)
SELECT /*+ cardinality(tt {5}) */tt.FORGID, t1.FBILLID, t1.FENTRYID, tt.FARCHIVEENTRYID, t1.FCURRENCYID, t1.FBASEUNITQTY, t1.FBILLCREDITAMOUNT, 0 AS FSRCCREDITAMOUNT, FORIENT,
t1.FBILLTYPEID,tt.FBILLTYPEID AS FARCBILLTYPEID, tt.FCHECKPOINT,t1.FDOCUMENTSTATUS,tt.FDEPTID AS FARCDEPTID,td.FMASTERID AS FBILLDEPTID,torg.FPARENTID AS FBILLORGPARENTID,t1.FORGID AS FBILLORGID
FROM {6} t1 
INNER JOIN T_ORG_ORGANIZATIONS torg ON t1.FORGID = torg.FORGID 
INNER JOIN T_BD_CUSTOMER tc ON t1.FCUSTID = tc.FCUSTID   AND tc.FISCREDITCHECK = '1'
INNER JOIN T_BD_DEPARTMENT td ON t1.FDEPTID = td.FDEPTID 
INNER JOIN {1} tt ON tt.FOBJECTTYPE = '{2}' AND tt.FOBJECTID = tc.FMASTERID AND tt.FCUSTOMERID = 0 AND tt.FDEPTID=td.FMASTERID AND tt.FSALEPERSONID = 0 AND tt.FSALEGROUPID = 0  {3}  
WHERE t1.FSESSIONID = '{4}' ";

            // Customer-by-department level: the department is INNER joined and the archive FDEPTID
            // must equal its master id, so entries with no department produce no row here, and
            // FBILLDEPTID needs no ISNULL. Example: a bill for customer master 500 in department
            // master 30 matches an archive with object 500 and FDEPTID 30, but not one with
            // FDEPTID 0, which the customer level already took.
            sql =
                string.Format(strSql, midbillCreditDetailTableName, creditArchiveTableName, "BD_Customer", orgfilter, sessionId, cnt, temprecalbilldatatable);
            DBUtils.Execute(ctx, sql);

            //*控制层次：客户*业务员
            strSql =
@"
INSERT INTO {0}(FORGID, FBILLID, FENTRYID, FARCHIVEENTRYID, FCURRENCYID, FBASEUNITQTY, FBILLCREDITAMOUNT, FSRCCREDITAMOUNT, FORIENT, 
FBILLTYPEID,FARCBILLTYPEID,FCHECKPOINT,FDOCUMENTSTATUS,FARCDEPTID,FBILLDEPTID,FBILLORGPARENTID,FBILLORGID)
SELECT /*+ cardinality(tt {5}) */tt.FORGID, t1.FBILLID, t1.FENTRYID, tt.FARCHIVEENTRYID, t1.FCURRENCYID, t1.FBASEUNITQTY, t1.FBILLCREDITAMOUNT, 0 AS FSRCCREDITAMOUNT, FORIENT,
t1.FBILLTYPEID,tt.FBILLTYPEID AS FARCBILLTYPEID, tt.FCHECKPOINT,t1.FDOCUMENTSTATUS,tt.FDEPTID AS FARCDEPTID,ISNULL(td.FMASTERID,0) AS FBILLDEPTID,torg.FPARENTID AS FBILLORGPARENTID,t1.FORGID AS FBILLORGID
FROM {6} t1 
INNER JOIN T_ORG_ORGANIZATIONS torg ON t1.FORGID = torg.FORGID 
INNER JOIN T_BD_CUSTOMER tc ON t1.FCUSTID = tc.FCUSTID   AND tc.FISCREDITCHECK = '1'
LEFT JOIN T_BD_DEPARTMENT td ON t1.FDEPTID = td.FDEPTID 
INNER JOIN {1} tt ON tt.FOBJECTTYPE = '{2}' AND tt.FOBJECTID = tc.FMASTERID AND tt.FCUSTOMERID = 0 AND tt.FDEPTID=0 AND tt.FSALEPERSONID = t1.FSALERID AND tt.FSALEGROUPID = 0 AND tt.FSALEPERSONID > 0 {3}  
WHERE t1.FSESSIONID = '{4}' ";

            // Customer-by-salesperson level: the archive salesperson must equal t1.FSALERID and be
            // greater than 0. A bill with salesperson 0 therefore cannot match an archive whose
            // salesperson is 0 here, which would repeat the pure customer level.
            sql =
                string.Format(strSql, midbillCreditDetailTableName, creditArchiveTableName, "BD_Customer", orgfilter, sessionId, cnt, temprecalbilldatatable);
            DBUtils.Execute(ctx, sql);

            //*控制层次：客户*业务组
            strSql =
@"
INSERT INTO {0}(FORGID, FBILLID, FENTRYID, FARCHIVEENTRYID, FCURRENCYID, FBASEUNITQTY, FBILLCREDITAMOUNT, FSRCCREDITAMOUNT, FORIENT, 
FBILLTYPEID,FARCBILLTYPEID,FCHECKPOINT,FDOCUMENTSTATUS,FARCDEPTID,FBILLDEPTID,FBILLORGPARENTID,FBILLORGID)
SELECT /*+ cardinality(tt {5}) */tt.FORGID, t1.FBILLID, t1.FENTRYID, tt.FARCHIVEENTRYID, t1.FCURRENCYID, t1.FBASEUNITQTY, t1.FBILLCREDITAMOUNT, 0 AS FSRCCREDITAMOUNT, FORIENT,
t1.FBILLTYPEID,tt.FBILLTYPEID AS FARCBILLTYPEID, tt.FCHECKPOINT,t1.FDOCUMENTSTATUS,tt.FDEPTID AS FARCDEPTID,ISNULL(td.FMASTERID,0) AS FBILLDEPTID,torg.FPARENTID AS FBILLORGPARENTID,t1.FORGID AS FBILLORGID
FROM {6} t1 
INNER JOIN T_ORG_ORGANIZATIONS torg ON t1.FORGID = torg.FORGID 
INNER JOIN T_BD_CUSTOMER tc ON t1.FCUSTID = tc.FCUSTID   AND tc.FISCREDITCHECK = '1'
LEFT JOIN T_BD_DEPARTMENT td ON t1.FDEPTID = td.FDEPTID 
INNER JOIN {1} tt ON tt.FOBJECTTYPE = '{2}' AND tt.FOBJECTID = tc.FMASTERID AND tt.FCUSTOMERID = 0 AND tt.FDEPTID=0 AND tt.FSALEPERSONID = 0 AND tt.FSALEGROUPID = t1.FSALEGROUPID AND tt.FSALEGROUPID > 0 {3}  
WHERE t1.FSESSIONID = '{4}' ";

            // Customer-by-sales-group level follows the same pattern with FSALEGROUPID, again
            // requiring a positive id, so rows with no group are left to the pure customer level.
            sql = string.Format(strSql, midbillCreditDetailTableName, creditArchiveTableName, "BD_Customer", orgfilter, sessionId, cnt, temprecalbilldatatable);
            DBUtils.Execute(ctx, sql);

            StringBuilder sb = new StringBuilder();
            // Group customer level, run only when enabled. Both SELECTs are appended to one
            // builder and joined by UNION ALL, so they execute as a single INSERT.
            if (cresysparam.CtrlObjectGroupCustomer)
            {
                //*控制层次：集团客户
                sb = new StringBuilder();
                // First branch: the bill customer's FGROUPCUSTID is joined to that group's own
                // customer row. Its master id must match a BD_GroupCustomer archive whose
                // FBILLFORMID is formId, with the archive department either 0 or the bill's
                // department master. Placeholder order differs here: {6} is the count and {7} the
                // recalculation table.
                sb.AppendFormat(
@"INSERT INTO {0}(FORGID, FBILLID, FENTRYID, FARCHIVEENTRYID, FCURRENCYID, FBASEUNITQTY, FBILLCREDITAMOUNT, FSRCCREDITAMOUNT, FORIENT, 
FBILLTYPEID,FARCBILLTYPEID,FCHECKPOINT,FDOCUMENTSTATUS,FARCDEPTID,FBILLDEPTID,FBILLORGPARENTID,FBILLORGID)
SELECT /*+ cardinality(tt {6}) */tt.FORGID, t1.FBILLID, t1.FENTRYID, tt.FARCHIVEENTRYID, t1.FCURRENCYID, t1.FBASEUNITQTY, t1.FBILLCREDITAMOUNT, 0 AS FSRCCREDITAMOUNT, FORIENT ,
t1.FBILLTYPEID,tt.FBILLTYPEID AS FARCBILLTYPEID, tt.FCHECKPOINT,t1.FDOCUMENTSTATUS,tt.FDEPTID AS FARCDEPTID,ISNULL(td.FMASTERID,0) AS FBILLDEPTID,torg.FPARENTID AS FBILLORGPARENTID,t1.FORGID AS FBILLORGID
FROM {7} t1 
INNER JOIN T_ORG_ORGANIZATIONS torg ON t1.FORGID = torg.FORGID 
INNER JOIN T_BD_CUSTOMER tc ON t1.FCUSTID = tc.FCUSTID AND  tc.FISCREDITCHECK = '1'
INNER JOIN T_BD_CUSTOMER tcg ON tc.FGROUPCUSTID = tcg.FCUSTID 
LEFT JOIN T_BD_DEPARTMENT td ON t1.FDEPTID = td.FDEPTID 
INNER JOIN {1} tt ON  tt.FOBJECTTYPE = '{2}' AND tt.FBILLFORMID = '{3}' 
    AND tt.FOBJECTID = tcg.FMASTERID AND tt.FCUSTOMERID = 0 AND (tt.FDEPTID = 0 OR tt.FDEPTID=td.FMASTERID) AND tt.FSALEPERSONID = 0 AND tt.FSALEGROUPID = 0 {4} 
WHERE t1.FSESSIONID = '{5}' 
",
                    midbillCreditDetailTableName, creditArchiveTableName, "BD_GroupCustomer", formId, orgfilter, sessionId, cnt, temprecalbilldatatable);
                // Second branch: the bill's own customer needs a v_CRE_CreditObjectInfo record for
                // the bill organization and formId with FUPDATECREDITAMOUNT = '1'. The group
                // customer needs a BD_GroupCustomer archive with FBILLFORMID 'GROUPRULE'. The
                // archive entry id and department come from that group archive, but the bill type
                // and check point come from the customer's record, and the final bill type filter
                // tests that type. Its own argument list makes {0} the count and puts the org
                // filter {6} in the WHERE.
                sb.AppendFormat(
@" UNION ALL
SELECT /*+ cardinality(tt {0}) */tt.FORGID, t1.FBILLID, t1.FENTRYID, tt.FARCHIVEENTRYID as FARCHIVEENTRYID, t1.FCURRENCYID, t1.FBASEUNITQTY, t1.FBILLCREDITAMOUNT, 0 AS FSRCCREDITAMOUNT, FORIENT ,
t1.FBILLTYPEID,ttb.FBILLTYPEID AS FARCBILLTYPEID, ttb.FCHECKPOINT,t1.FDOCUMENTSTATUS,tt.FDEPTID AS FARCDEPTID,ISNULL(td.FMASTERID,0) AS FBILLDEPTID,torg.FPARENTID AS FBILLORGPARENTID,t1.FORGID AS FBILLORGID
FROM {7} t1 
INNER JOIN T_ORG_ORGANIZATIONS torg ON t1.FORGID = torg.FORGID 
INNER JOIN T_BD_CUSTOMER tc ON t1.FCUSTID = tc.FCUSTID  AND tc.FISCREDITCHECK = '1' 
INNER JOIN T_BD_CUSTOMER tcg ON tc.FGROUPCUSTID = tcg.FCUSTID
LEFT JOIN T_BD_DEPARTMENT td ON t1.FDEPTID = td.FDEPTID 
INNER JOIN v_CRE_CreditObjectInfo ttb ON t1.FORGID = ttb.FORGID AND ttb.FOBJECTTYPE = '{1}' AND ttb.FOBJECTID = tc.FMASTERID  
    AND ttb.FBILLFORMID = '{2}' AND ttb.FUPDATECREDITAMOUNT = '1'
    AND (ttb.FDEPTID = 0 OR ttb.FDEPTID=td.FMASTERID) AND ttb.FCUSTOMERID = 0 
INNER JOIN {3} tt ON  tt.FOBJECTTYPE = '{4}' AND tt.FBILLFORMID = 'GROUPRULE' 
    AND tt.FOBJECTID = tcg.FMASTERID AND tt.FCUSTOMERID = 0 AND (tt.FDEPTID = 0 OR tt.FDEPTID=td.FMASTERID) AND tt.FSALEPERSONID = 0 AND tt.FSALEGROUPID = 0
WHERE t1.FSESSIONID = '{5}' {6} ",
                    cnt, "BD_Customer", formId, creditArchiveTableName, "BD_GroupCustomer", sessionId, orgfilter, temprecalbilldatatable);
                // Executes the combined INSERT ... SELECT ... UNION ALL as one statement.
                DBUtils.Execute(ctx, sb.ToString());
            }

            // Department level: object type BD_Department is matched on the department master id.
            // The department is INNER joined, so bills without a department are skipped, and with
            // no customer join FISCREDITCHECK is not tested. Format arguments start with the
            // archive table here, so {4} is the intermediate table and {6} the recalculation
            // table.
            if (cresysparam.CtrlObjectSaleDept)
            {
                //*控制层次：业务部门
                sb = new StringBuilder();
                sb.AppendFormat(
@"INSERT INTO {4}(FORGID, FBILLID, FENTRYID, FARCHIVEENTRYID, FCURRENCYID, FBASEUNITQTY, FBILLCREDITAMOUNT, FSRCCREDITAMOUNT, FORIENT, 
FBILLTYPEID,FARCBILLTYPEID,FCHECKPOINT,FDOCUMENTSTATUS,FARCDEPTID,FBILLDEPTID,FBILLORGPARENTID,FBILLORGID)
SELECT /*+ cardinality(tt {5}) */tt.FORGID, t1.FBILLID, t1.FENTRYID, tt.FARCHIVEENTRYID, t1.FCURRENCYID, t1.FBASEUNITQTY, t1.FBILLCREDITAMOUNT, 0, FORIENT ,
t1.FBILLTYPEID,tt.FBILLTYPEID AS FARCBILLTYPEID, tt.FCHECKPOINT,t1.FDOCUMENTSTATUS,tt.FDEPTID AS FARCDEPTID,ISNULL(td.FMASTERID,0) AS FBILLDEPTID,torg.FPARENTID AS FBILLORGPARENTID,t1.FORGID AS FBILLORGID
FROM {6} t1 
INNER JOIN T_ORG_ORGANIZATIONS torg ON t1.FORGID = torg.FORGID 
INNER JOIN T_BD_DEPARTMENT td ON t1.FDEPTID = td.FDEPTID 
INNER JOIN {0} tt ON tt.FOBJECTTYPE = '{1}' AND tt.FOBJECTID = td.FMASTERID AND tt.FCUSTOMERID = 0 AND (tt.FDEPTID = 0 OR tt.FDEPTID=td.FMASTERID) {2} 
WHERE t1.FSESSIONID = '{3}' ", creditArchiveTableName, "BD_Department", orgfilter, sessionId, midbillCreditDetailTableName, cnt, temprecalbilldatatable);
                DBUtils.Execute(ctx, sb.ToString());
            }

            // Sales organization level: the archive object id is compared with t1.FORGID directly,
            // not with a master id. The archive department may be 0 or the bill's department
            // master.
            if (cresysparam.CtrlObjectSaleOrg)
            {
                //*控制层次：销售组织
                sb = new StringBuilder();
                sb.AppendFormat(
@"INSERT INTO {4}(FORGID, FBILLID, FENTRYID, FARCHIVEENTRYID, FCURRENCYID, FBASEUNITQTY, FBILLCREDITAMOUNT, FSRCCREDITAMOUNT, FORIENT, 
FBILLTYPEID,FARCBILLTYPEID,FCHECKPOINT,FDOCUMENTSTATUS,FARCDEPTID,FBILLDEPTID,FBILLORGPARENTID,FBILLORGID)
SELECT /*+ cardinality(tt {5}) */tt.FORGID, t1.FBILLID, t1.FENTRYID, tt.FARCHIVEENTRYID, t1.FCURRENCYID, t1.FBASEUNITQTY, t1.FBILLCREDITAMOUNT, 0, FORIENT ,
t1.FBILLTYPEID,tt.FBILLTYPEID AS FARCBILLTYPEID, tt.FCHECKPOINT,t1.FDOCUMENTSTATUS,tt.FDEPTID AS FARCDEPTID,ISNULL(td.FMASTERID,0) AS FBILLDEPTID,torg.FPARENTID AS FBILLORGPARENTID,t1.FORGID AS FBILLORGID
FROM {6} t1 
INNER JOIN T_ORG_ORGANIZATIONS torg ON t1.FORGID = torg.FORGID 
LEFT JOIN T_BD_DEPARTMENT td ON t1.FDEPTID = td.FDEPTID 
INNER JOIN {0} tt ON tt.FOBJECTTYPE = '{1}' AND tt.FOBJECTID = t1.FORGID AND tt.FCUSTOMERID = 0 AND (tt.FDEPTID = 0 OR tt.FDEPTID=td.FMASTERID) {2} 
WHERE t1.FSESSIONID = '{3}' ", creditArchiveTableName, "ORG_Organizations", orgfilter, sessionId, midbillCreditDetailTableName, cnt, temprecalbilldatatable);
                DBUtils.Execute(ctx, sb.ToString());
            }

            // Salesperson level: the archive object id is compared with t1.FSALERID directly, with
            // the same department rule and argument order as the department level.
            if (cresysparam.CtrlObjectSaler)
            {
                //*控制层次：业务员
                sb = new StringBuilder();
                sb.AppendFormat(
@"INSERT INTO {4}(FORGID, FBILLID, FENTRYID, FARCHIVEENTRYID, FCURRENCYID, FBASEUNITQTY, FBILLCREDITAMOUNT, FSRCCREDITAMOUNT, FORIENT, 
FBILLTYPEID,FARCBILLTYPEID,FCHECKPOINT,FDOCUMENTSTATUS,FARCDEPTID,FBILLDEPTID,FBILLORGPARENTID,FBILLORGID)
SELECT /*+ cardinality(tt {5}) */tt.FORGID, t1.FBILLID, t1.FENTRYID, tt.FARCHIVEENTRYID, t1.FCURRENCYID, t1.FBASEUNITQTY, t1.FBILLCREDITAMOUNT, 0, FORIENT ,
t1.FBILLTYPEID,tt.FBILLTYPEID AS FARCBILLTYPEID, tt.FCHECKPOINT,t1.FDOCUMENTSTATUS,tt.FDEPTID AS FARCDEPTID,ISNULL(td.FMASTERID,0) AS FBILLDEPTID,torg.FPARENTID AS FBILLORGPARENTID,t1.FORGID AS FBILLORGID
FROM {6} t1 
INNER JOIN T_ORG_ORGANIZATIONS torg ON t1.FORGID = torg.FORGID 
LEFT JOIN T_BD_DEPARTMENT td ON t1.FDEPTID = td.FDEPTID 
INNER JOIN {0} tt ON tt.FOBJECTTYPE = '{1}' AND tt.FOBJECTID = t1.FSALERID AND tt.FCUSTOMERID = 0 AND (tt.FDEPTID = 0 OR tt.FDEPTID=td.FMASTERID) {2} 
WHERE t1.FSESSIONID = '{3}' ", creditArchiveTableName, "BD_Saler", orgfilter, sessionId, midbillCreditDetailTableName, cnt, temprecalbilldatatable);
                DBUtils.Execute(ctx, sb.ToString());
            }

            // Sales group level: the archive object id is compared with t1.FSALEGROUPID directly,
            // with the same department rule and argument order as the other optional levels.
            if (cresysparam.CtrlObjectSaleGroup)
            {
                //*控制层次：业务组
                sb = new StringBuilder();
                sb.AppendFormat(
@"INSERT INTO {4}(FORGID, FBILLID, FENTRYID, FARCHIVEENTRYID, FCURRENCYID, FBASEUNITQTY, FBILLCREDITAMOUNT, FSRCCREDITAMOUNT, FORIENT, 
FBILLTYPEID,FARCBILLTYPEID,FCHECKPOINT,FDOCUMENTSTATUS,FARCDEPTID,FBILLDEPTID,FBILLORGPARENTID,FBILLORGID)
SELECT /*+ cardinality(tt {5}) */tt.FORGID, t1.FBILLID, t1.FENTRYID, tt.FARCHIVEENTRYID, t1.FCURRENCYID, t1.FBASEUNITQTY, t1.FBILLCREDITAMOUNT, 0, FORIENT ,
t1.FBILLTYPEID,tt.FBILLTYPEID AS FARCBILLTYPEID, tt.FCHECKPOINT,t1.FDOCUMENTSTATUS,tt.FDEPTID AS FARCDEPTID,ISNULL(td.FMASTERID,0) AS FBILLDEPTID,torg.FPARENTID AS FBILLORGPARENTID,t1.FORGID AS FBILLORGID
FROM {6} t1 
INNER JOIN T_ORG_ORGANIZATIONS torg ON t1.FORGID = torg.FORGID 
LEFT JOIN T_BD_DEPARTMENT td ON t1.FDEPTID = td.FDEPTID 
INNER JOIN {0} tt ON tt.FOBJECTTYPE = '{1}' AND tt.FOBJECTID = t1.FSALEGROUPID AND tt.FCUSTOMERID = 0 AND (tt.FDEPTID = 0 OR tt.FDEPTID=td.FMASTERID) {2} 
WHERE t1.FSESSIONID = '{3}' ",
                    creditArchiveTableName, "BD_SaleGroup", orgfilter, sessionId, midbillCreditDetailTableName, cnt, temprecalbilldatatable);
                DBUtils.Execute(ctx, sb.ToString());
            }

            //*控制层次：物料
            sb = new StringBuilder();
            // Material level, always run: the archive FCUSTOMERID must equal the bill customer's
            // master id and the object id the material master id, so these archives are per
            // customer and material. No FISCREDITCHECK test applies, FBILLDEPTID is fixed at 0,
            // and FSRCCREDITAMOUNT is written through to_decimal(0,23,10) rather than a bare 0.
            sb.AppendFormat(
@"
INSERT INTO {0}(FORGID, FBILLID, FENTRYID, FARCHIVEENTRYID, FCURRENCYID, FBASEUNITQTY, FBILLCREDITAMOUNT, FSRCCREDITAMOUNT, FORIENT, 
FBILLTYPEID,FARCBILLTYPEID,FCHECKPOINT,FDOCUMENTSTATUS,FARCDEPTID,FBILLDEPTID,FBILLORGPARENTID,FBILLORGID)
SELECT /*+ cardinality(tt {5}) */tt.FORGID, t1.FBILLID, t1.FENTRYID, tt.FARCHIVEENTRYID, t1.FCURRENCYID, t1.FBASEUNITQTY, t1.FBILLCREDITAMOUNT, to_decimal(0,23,10) AS FSRCCREDITAMOUNT, FORIENT,
t1.FBILLTYPEID,tt.FBILLTYPEID AS FARCBILLTYPEID, tt.FCHECKPOINT,t1.FDOCUMENTSTATUS,tt.FDEPTID AS FARCDEPTID,0 AS FBILLDEPTID,torg.FPARENTID AS FBILLORGPARENTID,t1.FORGID AS FBILLORGID
FROM {6} t1 
INNER JOIN T_ORG_ORGANIZATIONS torg ON t1.FORGID = torg.FORGID 
INNER JOIN T_BD_CUSTOMER tc ON t1.FCUSTID = tc.FCUSTID
INNER JOIN T_BD_MATERIAL tm ON t1.FMATERIALID = tm.FMATERIALID 
INNER JOIN {1} tt ON tt.FOBJECTTYPE = '{2}' AND tc.FMASTERID = tt.FCUSTOMERID  AND tt.FOBJECTID = tm.FMASTERID  {3} 
WHERE t1.FSESSIONID = '{4}'  
", midbillCreditDetailTableName, creditArchiveTableName, "BD_MATERIAL", orgfilter, sessionId, cnt, temprecalbilldatatable);
            DBUtils.Execute(ctx, sb.ToString());

            //*控制层次：物料组*
            sb = new StringBuilder();
            // Material group level: the same as the material level, except that the archive object
            // id is matched against the material's FMATERIALGROUP value.
            sb.AppendFormat(
@"INSERT INTO {0}(FORGID, FBILLID, FENTRYID, FARCHIVEENTRYID, FCURRENCYID, FBASEUNITQTY, FBILLCREDITAMOUNT, FSRCCREDITAMOUNT, FORIENT, 
FBILLTYPEID,FARCBILLTYPEID,FCHECKPOINT,FDOCUMENTSTATUS,FARCDEPTID,FBILLDEPTID,FBILLORGPARENTID,FBILLORGID)
SELECT /*+ cardinality(tt {5}) */tt.FORGID, t1.FBILLID, t1.FENTRYID, tt.FARCHIVEENTRYID, t1.FCURRENCYID, t1.FBASEUNITQTY, t1.FBILLCREDITAMOUNT, to_decimal(0,23,10) AS FSRCCREDITAMOUNT, FORIENT,
t1.FBILLTYPEID,tt.FBILLTYPEID AS FARCBILLTYPEID, tt.FCHECKPOINT,t1.FDOCUMENTSTATUS,tt.FDEPTID AS FARCDEPTID,0 AS FBILLDEPTID,torg.FPARENTID AS FBILLORGPARENTID,t1.FORGID AS FBILLORGID
FROM {6} t1 
INNER JOIN T_ORG_ORGANIZATIONS torg ON t1.FORGID = torg.FORGID 
INNER JOIN T_BD_CUSTOMER tc ON t1.FCUSTID = tc.FCUSTID
INNER JOIN T_BD_MATERIAL tm ON t1.FMATERIALID = tm.FMATERIALID 
INNER JOIN {1} tt ON tt.FOBJECTTYPE = '{2}' AND tc.FMASTERID = tt.FCUSTOMERID  AND tt.FOBJECTID = tm.FMATERIALGROUP  {3}  
WHERE t1.FSESSIONID = '{4}'
", midbillCreditDetailTableName, creditArchiveTableName, "BD_MATERIALGROUP", orgfilter, sessionId, cnt, temprecalbilldatatable);
            DBUtils.Execute(ctx, sb.ToString());

            //插入到正式表
            string insertSql = string.Format(
                                @"INSERT INTO {0}(FORGID, FBILLID, FENTRYID, FARCHIVEENTRYID, FCURRENCYID, FBASEUNITQTY, FBILLCREDITAMOUNT, FSRCCREDITAMOUNT, FORIENT)
SELECT DISTINCT FORGID, FBILLID, FENTRYID, FARCHIVEENTRYID, FCURRENCYID, FBASEUNITQTY, FBILLCREDITAMOUNT, FSRCCREDITAMOUNT, FORIENT FROM {1} tt
WHERE (tt.FARCBILLTYPEID = '{2}' OR tt.FBILLTYPEID = tt.FARCBILLTYPEID)  ",
                    billCreditDetailTableName, midbillCreditDetailTableName, "8F7BFAF1AB0A4DCFBCE09A540F19C5C3");

            // Copies intermediate rows into the final detail table, keeping only rows whose
            // archive bill type is the fixed id in the filter or equals the bill's own type.
            // DISTINCT covers just the nine copied columns, so rows that differ only in check
            // point, department, organization or bill type columns collapse. Example: entry 101
            // matched to archive entry 7 by both group-customer branches, with equal values in all
            // nine columns, is written once. It must run after every level above.
            DBUtils.Execute(ctx, insertSql);
        }
        #endregion
    }
}
