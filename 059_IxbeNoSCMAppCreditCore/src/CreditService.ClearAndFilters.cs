/*
 * Builds SQL for a credit recalculation that works from a session's bill rows in a temp table.
 * ClearCreTable only queues statements in the caller's list: it posts reversing credit-usage rows
 * for those bill entries, then removes their detail rows. GetCreditDetailOrgFilter returns a WHERE
 * fragment for the enabled control scopes. MergeCustIdOfBillData runs at once and rewrites
 * customer IDs in the temp table.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Common.BusinessEntity.Credit;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using IxbeNo.Core.BD;

namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService : ICreditService
    {
        private void ClearCreTable(Context ctx,
            CreditSetting setting,
            string sessionId,
            string temprecalbilldatatable, ref List<string> sqlArray)
        {
            // The server's system time, not the local clock, stamps every reversal row.
            ITimeService ts = ServiceHelper.GetService<ITimeService>();
            DateTime dtNow = ts.GetSystemDateTime(ctx);
            // Each group gets the negated net change, stamped 'UNOCCUPY'. For orient '+', bill 100
            // and source 60 give 40, posted as -40. For another orient, source 60 and bill 100
            // give -40, posted as 40. Only temp rows with this session's ID join.
            string strSql = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,FTYPE,FFORMID,FBILLID,FCREDITAMOUNT,FDATETIME)
                    SELECT NEWID(),TC.FORGID,TC.FOBJECTTYPE,TCE.FOBJECTID,T1.FCURRENCYID,TC.FCTRLSCOPE,T1.FARCHIVEENTRYID,TC.FDEPTID,
    '{0}',T2.FBILLFORMID,T2.FBILLID,-1*SUM(CASE WHEN T1.FORIENT='+' THEN T1.FBILLCREDITAMOUNT - T1.FSRCCREDITAMOUNT ELSE T1.FSRCCREDITAMOUNT - T1.FBILLCREDITAMOUNT END) AS FDIFFAMOUNT,{1}
FROM {2} T1
JOIN {4} T2 ON T1.FENTRYID = T2.FENTRYID AND T2.FSESSIONID='{3}'
join T_CRE_CUSTARCHIVESENTRY TCE ON T1.FARCHIVEENTRYID = TCE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TC ON TCE.FID = TC.FID 
GROUP BY TC.FORGID,TC.FOBJECTTYPE,TCE.FOBJECTID,T1.FCURRENCYID,TC.FCTRLSCOPE,T1.FARCHIVEENTRYID,TC.FDEPTID,T2.FBILLFORMID,T2.FBILLID ", "UNOCCUPY", DateTimeFormatUtils.ToKSQlFormat(dtNow), setting.CreDetailTableName, sessionId, temprecalbilldatatable);

            // The insert must run before the delete, because it reads the detail rows the delete
            // removes.
            sqlArray.Add(strSql);
            // The delete matches temp-table entries without a session filter.
            strSql = string.Format(@"DELETE FROM {0}
WHERE exists(SELECT 1 from {1} t1 WHERE {0}.FENTRYID = t1.FENTRYID )", setting.CreDetailTableName, temprecalbilldatatable);
            sqlArray.Add(strSql);
        }
        /// <summary>
        /// Scope '3' matches the detail row's own org and '2' matches its parent org. Scope '1'
        /// needs no org match. The caller's query must supply the aliases tt, t1 and torg.
        /// </summary>
        private string GetCreditDetailOrgFilter(CreditSystemParam cresysparam)
        {
            string sqlFilter = "";
            int ctrlCount = 0;

            if (cresysparam.CtrlScopeOrg)
            {
                sqlFilter = "(tt.FORGID = t1.FORGID  AND tt.FCTRLSCOPE='3') ";
                ctrlCount++;
            }
            if (cresysparam.CtrlScopeArtificialPerson)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sqlFilter))
                {
                    sqlFilter = "(tt.FORGID = torg.FPARENTID  AND tt.FCTRLSCOPE='2') ";
                }
                else
                {
                    sqlFilter = string.Format("{0} OR (tt.FORGID = torg.FPARENTID  AND tt.FCTRLSCOPE='2') ", sqlFilter);
                }
                ctrlCount++;
            }
            if (cresysparam.CtrlScopeGroup)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sqlFilter))
                {
                    sqlFilter = " tt.FCTRLSCOPE='1' ";
                }
                else
                {
                    sqlFilter = string.Format("{0} OR ( tt.FCTRLSCOPE='1') ", sqlFilter);
                }
                ctrlCount++;
            }
            // With two or more scopes, the OR terms are wrapped in parentheses so the leading AND
            // binds the whole group. Org plus group gives " AND ((tt.FORGID = t1.FORGID  AND
            // tt.FCTRLSCOPE='3')  OR ( tt.FCTRLSCOPE='1') )".
            if (ctrlCount > 1)
            {
                sqlFilter = string.Format(" AND ({0})", sqlFilter);
            }
            else if (ctrlCount == 1)
            {
                sqlFilter = string.Format(" AND {0}", sqlFilter);
            }
            else
            {
                // With no scope enabled the result is empty, so the caller adds no scope
                // condition.
                sqlFilter = "";
            }
            return sqlFilter;
        }

        private void MergeCustIdOfBillData(Context ctx,string sessionId, string temprecalbilldatatable)
        {
            // Customers are linked through FMASTERID. Each bill row takes the customer record
            // whose use org equals the row's FORGID. Rows with no such record keep their FCUSTID.
            string sql = string.Format(@"MERGE INTO {1} LT USING (
  SELECT DISTINCT T1.FBILLFORMID,T1.FENTRYID AS FBILLENTRYID,TC1.FUSEORGID, TC1.FCUSTID AS FCUSTIDNEW
  FROM {1} T1
  INNER JOIN T_BD_CUSTOMER TC ON TC.FCUSTID=T1.FCUSTID
  INNER JOIN T_BD_CUSTOMER TC1 ON TC1.FMASTERID=TC.FMASTERID
  WHERE T1.FSESSIONID = '{0}'
  ) TT ON (LT.FBILLFORMID = TT.FBILLFORMID AND LT.FENTRYID = TT.FBILLENTRYID AND LT.FORGID=TT.FUSEORGID AND LT.FSESSIONID = '{0}')
WHEN MATCHED THEN UPDATE SET LT.FCUSTID = TT.FCUSTIDNEW ", sessionId,temprecalbilldatatable);
            DBUtils.Execute(ctx, sql);
        }
    }
}
