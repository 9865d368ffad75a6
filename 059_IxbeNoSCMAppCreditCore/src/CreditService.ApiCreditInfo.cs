/*
 * Answers two credit queries for API callers. GetAPICreditInfo turns optional filter numbers into
 * one SQL WHERE clause and copies matching credit archive entries into a session temp table. It
 * then runs the shared update steps on that table, joins in display names and active temporary
 * credit totals, and drops its temp tables before returning. GetAPICreditDetailInfo resolves every
 * number to an ID and finds the single archive row. It then runs the credit-occupy report through
 * the platform report service, using a saved filter scheme and a synthetic parent-report row built
 * from those IDs.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.CRE;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // IxbeNo.SCM.Contracts has a ServiceFactory too

namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService : ICreditService
    {
        /// <summary>
        /// Returns one row per matching archive entry, with occupied credit, balance and overdue
        /// figures. All work goes through three session temp tables, so the steps below must keep
        /// their order: filter, insert, saler remap, dimensions, updates, final select, drop.
        /// </summary>
        public DynamicObjectCollection GetAPICreditInfo(Context ctx, APIQCreditInfoArgs args)
        {
            using (new SessionScope())
            {
                // The archive table holds the rows this call returns, and the AR and dimension
                // tables feed the update steps. All three are handed to those steps through
                // updateCreditArgs and dropped near the end.
                string creditArcheiveTmpTable = CreditUtils.CreateArcheiveTmpTable(ctx);
                string creditARTmpTable = CreditUtils.CreateCreditARTmpTable(ctx);
                string dimensionTmpTable = CreditUtils.CreateDimensionTmpTable(ctx);

                ITimeService timeservice = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
                // Only the date part of the server time is kept. It selects which detail rows and
                // which temporary credit rows count as valid today.
                DateTime dateTime = timeservice.GetSystemDateTime(ctx).Date;

                // Only archives with header status 'C' and entry row status 'A' are ever returned.
                // Each further condition is joined with AND, so every argument narrows the result.
                string filter = " a.FDOCUMENTSTATUS='C' AND b.FROWAUDITSTATUS='A' ";
                long orgId;
                // An empty org number adds no organization condition, so archives of every
                // organization match.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.OrgNumber))
                {
                    orgId = GetOrgIdByNumber(ctx, args.OrgNumber);
                    filter = StringUtils.JoinFilterString(filter, string.Format(" a.FORGID = {0} ", orgId), "AND");
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.ObjectType))
                {
                    // Quotes in the text are doubled so the value stays inside its SQL literal.
                    // The number range applies only when ObjectType is given: type BD_Customer
                    // with From C001 and To C100 adds c.FNUMBER >= 'C001' AND c.FNUMBER <= 'C100'.
                    // Either bound may be omitted alone.
                    filter = StringUtils.JoinFilterString(filter, string.Format(" a.FOBJECTTYPE = '{0}' ", args.ObjectType.Replace("'", "''")), "AND");
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.ObjectNumberFrom))
                    {
                        filter = StringUtils.JoinFilterString(filter, string.Format(" c.FNUMBER >= '{0}' ", args.ObjectNumberFrom.Replace("'", "''")), "AND");
                    }
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.ObjectNumberTo))
                    {
                        filter = StringUtils.JoinFilterString(filter, string.Format(" c.FNUMBER <= '{0}' ", args.ObjectNumberTo.Replace("'", "''")), "AND");
                    }
                }
                // Each dimension has three cases. A real number adds an equality on the resolved
                // ID. The text "All", in any letter case, adds no condition, so every value of
                // that dimension matches. An empty value matches only rows whose ID is 0.
                long departmentId;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.DeptNumber))
                {
                    if (!StringUtils.EqualsIgnoreCase(args.DeptNumber, "All"))
                    {
                        departmentId = GetDeptMasterIdByNumber(ctx, args.DeptNumber);
                        filter = StringUtils.JoinFilterString(filter, string.Format(" a.FDEPTID = {0} ", departmentId), "AND");
                    }
                }
                else
                {
                    // 不传则查询部门为ALL的记录
                    filter = StringUtils.JoinFilterString(filter, " a.FDEPTID = 0 ", "AND");
                }

                // Customer, saler and sale group follow the same three-way rule as the department
                // above.
                long customerId;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.CustomerNumber))
                {
                    if (!StringUtils.EqualsIgnoreCase(args.CustomerNumber, "All"))
                    {
                        customerId = GetCustomerMasterIdByNumber(ctx, args.CustomerNumber);
                        filter = StringUtils.JoinFilterString(filter, string.Format(" a.FCUSTOMERID = {0} ", customerId), "AND");
                    }
                }
                else
                {
                    // 不传则查询客户为ALL的记录
                    filter = StringUtils.JoinFilterString(filter, " a.FCUSTOMERID = 0 ", "AND");
                }

                long salerId;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.SalerNumber))
                {
                    if (!StringUtils.EqualsIgnoreCase(args.SalerNumber, "All"))
                    {
                        salerId = GetSalerIdByNumber(ctx, args.SalerNumber);
                        filter = StringUtils.JoinFilterString(filter, string.Format(" a.FSALERID = {0} ", salerId), "AND");
                    }
                }
                else
                {
                    // 不传则查询销售员为ALL的记录
                    filter = StringUtils.JoinFilterString(filter, " a.FSALERID = 0 ", "AND");
                }

                long salegroupId;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.SaleGroupNumber))
                {
                    if (!StringUtils.EqualsIgnoreCase(args.SaleGroupNumber, "All"))
                    {
                        salegroupId = GetSaleGroupIdByNumber(ctx, args.SaleGroupNumber);
                        filter = StringUtils.JoinFilterString(filter, string.Format(" a.FSALEGROUPID = {0} ", salegroupId), "AND");
                    }
                }
                else
                {
                    // 不传则查询销售组为ALL的记录
                    filter = StringUtils.JoinFilterString(filter, " a.FSALEGROUPID = 0 ", "AND");
                }

                // When FISCHECKDATE is '0', the entry's own amount, rate, period and effective
                // date are copied. Otherwise they come from the detail row whose sub-period covers
                // today. If no such row exists, amount, rate and period become 0 and the effective
                // date stays null. The inner join on v_CRE_ITEMCLASSDOC drops entries whose object
                // is not in that view, and it supplies c.FNUMBER for the number-range filter.
                string sql1 = string.Format(@"INSERT INTO {0}(FCTRLSCOPE,FORGID,FDEPTID,FCUSTOMERID,FSALERID,FSALEPERSONID,FSALEGROUPID,
FOBJECTTYPE,FOBJECTID,FARCHIVEENTRYID,FCURRENCYID,FCREDITSTATUS,
FCHECKRULEID,FCREDITAMOUNT,FCREDITRATE,FCHECKPERIOD,FEFFECTIVEDATE,FCREDITGRADE,FLIMITAMOUNT,FOVERDAYS,FOVERAMOUNT)
SELECT a.FCTRLSCOPE,a.FORGID,a.FDEPTID,a.FCUSTOMERID,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID,
a.FOBJECTTYPE,b.FOBJECTID,b.FENTRYID,b.FCURRENCYID,b.FCREDITSTATUS,b.FCHECKRULEID,
CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITAMOUNT ELSE ISNULL(d.FSUBCREDITAMOUNT,0) END FCREDITAMOUNT,
CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITRATE ELSE ISNULL(d.FSUBCREDITRATE,0) END FCREDITRATE,
CASE WHEN a.FISCHECKDATE = '0' THEN b.FCHECKPERIOD ELSE ISNULL(d.FSUBCHECKPERIOD,0) END FCHECKPERIOD,
CASE WHEN a.FISCHECKDATE = '0' THEN b.FEFFECTIVEDATE ELSE d.FSUBEFFECTIVEDATE END FEFFECTIVEDATE,b.FCREDITGRADE,b.FLIMITAMOUNT,b.FOVERDAYS,b.FOVERAMOUNT
FROM T_CRE_CUSTARCHIVES a 
  join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
  left join T_CRE_CUSTARCHIVESDETAIL d on b.FENTRYID = d.FENTRYID and d.FSUBEFFECTIVEDATE<={1} and d.FSUBINVALIDDATE>={1} 
  join v_CRE_ITEMCLASSDOC c on b.FObjectId = c.FItemId
WHERE {2}",
                creditArcheiveTmpTable, DateTimeFormatUtils.ToKSQlFormat(dateTime), filter);
                DBUtils.Execute(ctx, sql1);

                // For saler objects, FOBJECTID is replaced by the person ID reached through
                // operator entry and staff. After this, the dimension, update and final steps see
                // the person ID, not the operator entry ID. Rows of other object types are not
                // touched.
                sql1 = string.Format(
    @"MERGE INTO {0} LT USING (
	SELECT T1.FARCHIVEENTRYID,TSTAFF.FPERSONID
	FROM {0} T1
	JOIN T_BD_OPERATORENTRY TXSY ON T1.FOBJECTID = TXSY.FENTRYID
    JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID
	WHERE T1.FOBJECTTYPE = 'BD_Saler'
) TT ON (LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FOBJECTID = TT.FPERSONID", creditArcheiveTmpTable);
                DBUtils.Execute(ctx, sql1);

                // 插入维度临时表
                InsertDistinctDimension(ctx, dimensionTmpTable, creditArcheiveTmpTable, true);

                // Carries the three temp table names, and later the default account system ID, to
                // every update step. All of those steps then work on the same session tables.
                UpdateCreditArgs updateCreditArgs = new UpdateCreditArgs
                {
                    creditARTmpTable = creditARTmpTable,
                    creditArcheiveTmpTable = creditArcheiveTmpTable,
                    dimensionTmpTable = dimensionTmpTable
                };

                IxbeNo.SCM.Contracts.ICommonService svr = ServiceHelper.GetService<IxbeNo.SCM.Contracts.ICommonService>();
                // 取默认核算体系ID
                long defaultAccountSystemId = svr.GetDefaultAccountSystemID(ctx);
                // Set before SetUpdateCreditArgs and the update calls so they can read it from the
                // shared args object.
                updateCreditArgs.defaultAccountSystemId = defaultAccountSystemId;

                // Completes the args from the dimension table filled just above. It must run after
                // InsertDistinctDimension and before the three update calls.
                SetUpdateCreditArgs(ctx, dimensionTmpTable, updateCreditArgs);

                // The insert above does not set FOCCUPYCREDIT, FOCCUPYOVERDAYS or
                // FOCCUPYOVERCREDIT. The final select reads them from the temp table after these
                // three calls have run on it.
                UpdateCreditOccupyAmount(ctx, updateCreditArgs);
                UpdateCreditOverDays(ctx, updateCreditArgs);
                UpdateCreditOverAmount(ctx, updateCreditArgs);

                // The inner query t adds localized names and numbers to each temp row. The outer
                // left join tt adds temporary credit totals per archive entry, so a missing total
                // counts as 0 rather than dropping the row.
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine("SELECT t.FCTRLSCOPE,t.FORGID,t.FORGNUMBER,t.FORGNAME,t.FDEPTID,t.FDEPTNUMBER,t.FDEPTNAME,t.FOBJECTTYPE,t.FOBJECTID,t.FCURRENCYID,t.FCURRENCYNAME,t.FCREDITSTATUS,t.FOBJECTNUMBER,t.FOBJECTNAME,");
                strSql.AppendLine("t.FUSECREDITAMOUNT,t.FCREDITAMOUNT,ISNULL(tt.FCREDITAMOUNT,0) as FTEMPCREDITAMOUNT,t.FCHECKRULEID,t.FCHECKRULENAME,t.FCREDITBALANCE + ISNULL(tt.FCREDITAMOUNT,0) AS FCREDITBALANCE,t.FCREDITRATE,");
                strSql.AppendLine("t.FCHECKPERIOD,t.FEFFECTIVEDATE,t.FOCCUPYOVERDAYS,t.FOCCUPYOVERCREDIT,t.FCREDITGRADE,t.FLIMITAMOUNT,t.FOVERDAYS,t.FOVERAMOUNT,ISNULL(tt.FOVERDAYS,0) AS FTEMPOVERDAYS,ISNULL(tt.FOVERAMOUNT,0) AS FTEMPOVERAMOUNT,");
                strSql.AppendLine("ISNULL(tt.FLIMITAMOUNT,0) AS FTEMPLIMITAMOUNT,t.FCUSTOMERID,t.FCUSTNUMBER,t.FSALERID,t.FSALERNUMBER,t.FSALEGROUPID,t.FSALEGROUPNUMBER  ");
                strSql.AppendLine("FROM (");
                strSql.AppendLine("SELECT t1.FARCHIVEENTRYID,t1.FCTRLSCOPE,t1.FORGID,torg.FNUMBER AS FORGNUMBER,torgl.FNAME AS FORGNAME,t1.FDEPTID,ISNULL(td.FNUMBER,' ') AS FDEPTNUMBER,ISNULL(tdl.FNAME,' ') AS FDEPTNAME,t1.FOBJECTTYPE,t1.FOBJECTID,t1.FCURRENCYID,tc.FNAME AS FCURRENCYNAME,t1.FCREDITSTATUS,");
                strSql.AppendLine("ISNULL(titeml.FNAME,' ') as FOBJECTNAME, titem.FNUMBER AS FOBJECTNUMBER,");
                // The balance is the credit amount minus occupied credit, with null occupation as
                // 0. The outer select adds the temporary amount: credit 10000, occupied 3000 and
                // temporary 2000 give 9000.
                strSql.AppendLine("ISNULL(t1.FOCCUPYCREDIT,0) AS FUSECREDITAMOUNT,t1.FCREDITAMOUNT,t1.FCHECKRULEID,trule.FNAME AS FCHECKRULENAME,t1.FCREDITAMOUNT - ISNULL(t1.FOCCUPYCREDIT,0) as FCREDITBALANCE,t1.FCREDITRATE,t1.FCHECKPERIOD,t1.FEFFECTIVEDATE,t1.FOCCUPYOVERDAYS,t1.FOCCUPYOVERCREDIT,t1.FCREDITGRADE,t1.FLIMITAMOUNT,t1.FOVERDAYS,t1.FOVERAMOUNT,");
                strSql.AppendLine("ISNULL(tcust.FNUMBER,' ') as FCUSTNUMBER,ISNULL(tsaler.FNUMBER,' ') as FSALERNUMBER,ISNULL(tsalegrp.FNUMBER,' ') as FSALEGROUPNUMBER,t1.FCUSTOMERID,t1.FSALERID,t1.FSALEGROUPID");
                strSql.AppendLine(string.Format("FROM {0} t1 ", creditArcheiveTmpTable));
                strSql.AppendLine("  LEFT  join v_CRE_ITEMCLASSDOC titem on t1.FOBJECTID=titem.FITEMID ");
                strSql.AppendLine("  LEFT  join T_ORG_ORGANIZATIONS torg on t1.FORGID=torg.FORGID ");
                // Name joins use the caller's locale ID. A missing translation gives a null name,
                // or a single space where ISNULL wraps it.
                strSql.AppendLine("  LEFT  join T_ORG_ORGANIZATIONS_L torgl on t1.FORGID=torgl.FORGID and torgl.FLOCALEID=" + ctx.UserLocale.LCID);
                strSql.AppendLine("  LEFT  join T_BD_DEPARTMENT td on t1.FDEPTID=td.FDEPTID ");
                strSql.AppendLine("  LEFT  join T_BD_DEPARTMENT_L tdl on t1.FDEPTID=tdl.FDEPTID and tdl.FLOCALEID=" + ctx.UserLocale.LCID);
                strSql.AppendLine("  LEFT  join T_BD_CURRENCY_L tc on t1.FCURRENCYID=tc.FCURRENCYID and tc.FLOCALEID=" + ctx.UserLocale.LCID);
                strSql.AppendLine("  LEFT  join T_CRE_CHECKRULE_L trule on t1.FCHECKRULEID=trule.FID and trule.FLOCALEID=" + ctx.UserLocale.LCID);
                strSql.AppendLine("  LEFT  join V_CRE_ITEMCLASSDOC_L titeml on t1.FOBJECTID=titeml.FITEMID and titeml.FLOCALEID=" + ctx.UserLocale.LCID);
                strSql.AppendLine("  LEFT  join T_BD_CUSTOMER tcust on t1.FCUSTOMERID=tcust.FCUSTID ");
                strSql.AppendLine("  LEFT  join T_BD_OPERATORENTRY tsaler on t1.FSALERID=tsaler.FENTRYID ");
                strSql.AppendLine("  LEFT  join T_BD_OPERATORGROUPENTRY tsalegrp on t1.FSALEGROUPID=tsalegrp.FENTRYID ");
                strSql.AppendLine(") t ");

                // Sums temporary archive rows valid at the start of today, with row audit status
                // 'A' and header forbid status 'A'. They are grouped by the source archive entry
                // they extend. Several temporary rows on one entry add up.
                strSql.AppendLine(string.Format(@"left join (SELECT B.FSRCENTRYID,SUM(B.FCREDITAMOUNT) FCREDITAMOUNT,SUM(B.FOVERDAYS) FOVERDAYS,SUM(B.FOVERAMOUNT) FOVERAMOUNT,SUM(B.FLIMITAMOUNT) FLIMITAMOUNT 
FROM T_CRE_TMPCUSTARCHIVESENTRY B
JOIN T_CRE_TMPCUSTARCHIVES A ON B.FID = A.FID
WHERE B.FEFFECTIVEDATE <= {0} AND B.FROWINVALIDDATE >= {0} and B.FROWAUDITSTATUS = 'A' AND A.FFORBIDSTATUS = 'A'
GROUP BY B.FSRCENTRYID ) tt on t.FARCHIVEENTRYID = tt.FSRCENTRYID", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dateTime))));

                // Sorting uses the localized organization and object names, so the order can
                // differ between user locales.
                strSql.AppendLine("ORDER BY t.FORGNAME,t.FOBJECTTYPE,t.FOBJECTNAME");
                DynamicObjectCollection res = DBUtils.ExecuteDynamicObject(ctx, strSql.ToString());

                // 清理临时表
                DBUtils.DropSessionTemplateTable(ctx, creditArcheiveTmpTable);
                // The temp tables are dropped only after res has been read from them.
                DBUtils.DropSessionTemplateTable(ctx, creditARTmpTable);
                DBUtils.DropSessionTemplateTable(ctx, dimensionTmpTable);

                return res;
            }
        }

        /// <summary>
        /// Returns the credit-occupy report rows for one archive entry, or null when no archive
        /// matches the given numbers.
        /// </summary>
        public DataTable GetAPICreditDetailInfo(Context ctx, APIQCreditDetailInfoArgs args)
        {
            string orgNumber = args.OrgNumber;
            string deptNumber = args.DeptNumber;
            string customerNumber = args.CustomerNumber;
            string salerNumber = args.SalerNumber;
            string salegroupNumber = args.SaleGroupNumber;
            string objectType = args.ObjectType;
            string objectNumber = args.ObjectNumber;

            // Unlike GetAPICreditInfo, every number is resolved here with no "All" or empty-value
            // handling. The resulting IDs go straight into the archive lookup and the report row.
            long orgId = GetOrgIdByNumber(ctx, orgNumber);
            long departmentId = GetDeptMasterIdByNumber(ctx, deptNumber);
            long customerId = GetCustomerMasterIdByNumber(ctx, customerNumber);
            long salerId = GetSalerIdByNumber(ctx, salerNumber);
            long salegroupId = GetSaleGroupIdByNumber(ctx, salegroupNumber);

            // Only the check rule and currency are read from the found row. The other report
            // inputs come from the resolved IDs.
            DynamicObject creditCheckObj = GetCREArchiveData(ctx, orgId, departmentId, customerId, salerId, salegroupId, objectType, objectNumber);
            if (ObjectUtils.IsNullOrEmpty(creditCheckObj))
            {
                return null;
            }
            Convert.ToInt64(creditCheckObj["FENTRYID"]);
            // 获取信用检查方案ID
            long checkRuleId = Convert.ToInt64(creditCheckObj["FCHECKRULEID"]);
            // 获取货币
            long currencyID = Convert.ToInt64(creditCheckObj["FCURRENCYID"]);

            // The report and permission services are closed once the data has been read.
            ISysReportService sysReportService = ServiceFactory.GetSysReportService(ctx);
            IPermissionService permissionService = ServiceFactory.GetPermissionService(ctx);
            IMetaDataService metaDataService = ServiceFactory.GetMetaDataService(ctx);
            ICommonFilterService schemeService = ServiceFactory.GetSchemeDataService(ctx);
            Kingdee.BOS.Core.CommonFilter.FilterMetaData filterMetaData = schemeService.GetFilterMetaData(ctx, "");
            // Loads the report form and its filter form. The filter form's business info drives
            // the filter model, and the report form's business info is passed to GetData.
            Kingdee.BOS.Core.Metadata.FormMetadata meta = metaDataService.Load(ctx, "CRE_RPT_CreditOccupyInfo", true) as Kingdee.BOS.Core.Metadata.FormMetadata;
            Kingdee.BOS.Core.Metadata.FormMetadata filterMeta = metaDataService.Load(ctx, "CRE_RPT_CreditOccupyInfoFilter", true) as Kingdee.BOS.Core.Metadata.FormMetadata;
            Kingdee.BOS.Core.DynamicForm.IResourceServiceProvider resourceService = filterMeta.BusinessInfo.GetForm().GetForgaldeRoProvider(false);

            // The model must get its context, form ID, filter metadata and field list before the
            // scheme list is read and a scheme is loaded. GetFilterParameter then reflects the
            // loaded scheme.
            Kingdee.BOS.Model.ReportFilter.SysReportFilterModel model = new Kingdee.BOS.Model.ReportFilter.SysReportFilterModel();
            model.SetContext(ctx, filterMeta.BusinessInfo, resourceService);
            model.FormId = filterMeta.BusinessInfo.GetForm().Id;
            model.FilterObject.FilterMetaData = filterMetaData;
            model.InitFieldList(meta, filterMeta);
            // 加载过滤列表
            model.GetSchemeList();
            // Loads one fixed saved filter scheme by its ID. The report filter is therefore the
            // same on every call, and the entry is chosen only through the parent-row values.
            model.Load("005056946d0ca4e911e41c8842ea5ee9");

            Kingdee.BOS.Core.CommonFilter.FilterParameter filterParameter = model.GetFilterParameter();
            Kingdee.BOS.Core.Report.IRptParams reportParams = new Kingdee.BOS.Core.Report.RptParams();
            reportParams.FormId = filterMeta.BusinessInfo.GetForm().Id;
            // Rows 1 to Int32.MaxValue request the whole report in one page.
            reportParams.StartRow = 1;
            reportParams.EndRow = Int32.MaxValue;
            reportParams.FilterParameter = filterParameter;
            reportParams.FilterFieldInfo = model.FilterFieldInfo;
            // Adds the caller's base data permission temp tables for the report form, so the
            // report can apply the caller's data permissions.
            reportParams.BaseDataTempTable.AddRange(permissionService.GetBaseDataTempTable(ctx, meta.BusinessInfo.GetForm().Id));

            // Both dictionaries use case-insensitive keys. The row dictionary is attached to
            // CustomParams before being filled, and since the same object is referenced, the
            // entries added below still reach the report.
            Dictionary<string, object> parentReportCurrentRow = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            reportParams.CustomParams["ParentReportCurrentRow"] = parentReportCurrentRow;

            Dictionary<string, object> openParameter = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            reportParams.CustomParams["OpenParameter"] = openParameter;

            // These keys stand in for the parent report's selected row. The IDs and numbers
            // identify the archive entry whose occupation details are listed.
            parentReportCurrentRow["FORGID"] = orgId;
            parentReportCurrentRow["FOBJECTTYPE"] = objectType;
            parentReportCurrentRow["FDEPTID"] = departmentId;
            parentReportCurrentRow["FCUSTOMERID"] = customerId;
            parentReportCurrentRow["FSALERID"] = salerId;
            parentReportCurrentRow["FSALEGROUPID"] = salegroupId;
            parentReportCurrentRow["FCREDITOBJECTCODE"] = objectNumber;
            parentReportCurrentRow["FCREDITCHECKID"] = checkRuleId;
            // Amounts are handed over with two decimal places.
            parentReportCurrentRow["FAMOUNTDIGITS"] = 2;
            parentReportCurrentRow["FCURRENCYID"] = currencyID;
            // Names are left empty and figures set to 0, so each expected key is present without a
            // looked-up value. FISEXCEEDS is the string "0", not a number.
            parentReportCurrentRow["FORGNAME"] = "";
            parentReportCurrentRow["FCHECKRULENAME"] = "";
            parentReportCurrentRow["FDEPTNAME"] = "";
            parentReportCurrentRow["FCURRENCYNAME"] = "";
            parentReportCurrentRow["FCUSTOMERNAME"] = "";
            parentReportCurrentRow["FSALERNAME"] = "";
            parentReportCurrentRow["FSALEGROUPNAME"] = "";
            parentReportCurrentRow["FCREDITOBJECT"] = "";
            parentReportCurrentRow["FEFFECTIVEDATE"] = 0;
            parentReportCurrentRow["FCREDITGRADE"] = 0;
            parentReportCurrentRow["FCREDITRATE"] = 0;
            parentReportCurrentRow["FCREDITAMOUNT"] = 0;
            parentReportCurrentRow["FTMPCREDITAMOUNT"] = 0;
            parentReportCurrentRow["FUSECREDITAMOUNT"] = 0;
            parentReportCurrentRow["FLIMITBALANCE"] = 0;
            parentReportCurrentRow["FCREDITPROPORTIONLIMIT"] = 0;
            parentReportCurrentRow["FLIMITAMOUNT"] = 0;
            parentReportCurrentRow["FTMPLIMITAMOUNT"] = 0;
            parentReportCurrentRow["FOVERDAYS"] = 0;
            parentReportCurrentRow["FTMPOVERDAYS"] = 0;
            parentReportCurrentRow["FACTUALOVERDUEDAYS"] = 0;
            parentReportCurrentRow["FOVERAMOUNT"] = 0;
            parentReportCurrentRow["FTMPOVERAMOUNT"] = 0;
            parentReportCurrentRow["FACTUALOVERDUEAMOUNT"] = 0;
            parentReportCurrentRow["FOVERARRATE"] = 0;
            parentReportCurrentRow["FACTUALOVERDUERATIO"] = 0;
            parentReportCurrentRow["FISEXCEEDS"] = "0";
            // Runs the report with the parameters built above and returns its result table
            // unchanged.
            DataTable dt = sysReportService.GetData(ctx, meta.BusinessInfo, reportParams, true);
            ServiceFactory.CloseService(sysReportService);
            ServiceFactory.CloseService(permissionService);
            return dt;
        }

    }
}
