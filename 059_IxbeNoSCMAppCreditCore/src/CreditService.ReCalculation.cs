/*
 * Gathers and recalculates credit data for the credit module. GetReCalCustData fills two session
 * tables with approved credit-archive entries and their usage, converted to each entry's currency,
 * then reads them back with localized names as ReCalCreditData rows. ReCalCredit drives a full
 * recalculation: it may summarize credit details first, prepares arguments, creates the
 * recalculation session tables through CreateReCalTempTable, runs the steps, and, when data is
 * wanted, stores the new start or reset date and collects the result before DeleteReCalTempTable
 * drops the tables. Table names pass between these steps inside CreditReCalArgs, as typed
 * properties and as ComplexParam entries. GetCreditStartDate reads back the date that
 * UpdateResetDate writes, and ValidateBillCreditSet checks bill credit settings for required field
 * keys.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Business.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core;
using IxbeNo.Core.SCM.CRE;
using IxbeNo.SCM.Common.BusinessEntity.Credit;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService : ICreditService
    {
        /// <summary>
        /// 获取使用信用明细计算用的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="recalparam"></param>
        /// <returns></returns>
        public List<ReCalCreditData> GetReCalCustData(Context ctx, ReCalParam recalparam)
        {
            // The builder is replaced before each statement, so every entry in presqllist is one
            // complete SQL statement.
            StringBuilder tqsql = new StringBuilder();
            IDBService dbservice = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            var presqllist = new List<string>();
            // Stays null only if the method leaves the session scope before the final query runs;
            // otherwise it holds the materialized list, which may be empty.
            List<ReCalCreditData> result = null;

            string objecttype = recalparam.ObjectType;
            string muorgids = recalparam.StrMulOrgIds;

            // The two tables created below are session tables and are used only inside this scope.
            using (new SessionScope())
            {
                // The main table receives one row per matching archive entry; the balance table
                // receives the summed usage per org and archive entry.
                var tmpCreditMainData = CreditUtils.CreateRecalResultTempTable(ctx);
                var tmpbalancedata = CreditUtils.CreateRecalBalanceTempTable(ctx);
                // 添加组织过滤条件
                string filterSql = "";
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(muorgids))
                {
                    // Each comma-separated id is trimmed of spaces and single quotes, and only
                    // entries that parse as long are kept, e.g. "1, '2',x" becomes "1,2".
                    string safeOrgIds = string.Join(",", muorgids.Split(',').Select(id => id.Trim().Trim('\'')).Where(id => { long orgId; return long.TryParse(id, out orgId); }));
                    filterSql = string.Format(" {0} AND a.FORGID in ({1}) ", filterSql, safeOrgIds);
                }
                // 增加对象维度的过滤条件
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objecttype))
                {
                    // Single quotes in the object type are doubled so the value stays inside its
                    // SQL string literal.
                    filterSql = string.Format(" {0} AND a.FOBJECTTYPE='{1}'", filterSql, objecttype.Replace("'", "''"));
                }
                List<long> customeids = recalparam.CreditObjectIds;
                if (customeids.Count > 0)
                {
                    // Ids are joined as plain numbers, e.g. [5, 9] gives "5,9", and matched
                    // against the master id of the joined object.
                    string cuids = string.Join(",", customeids); ;
                    filterSql = string.Format(" {0} AND c.FMASTERID in ({1})", filterSql, cuids);
                }

                // 将信用档案相关数据放到会话表中，后续使用
                tqsql = new StringBuilder();
                // First insert covers customer, salesperson, sales group, department, organization
                // and group-customer objects, including the salesperson and group columns.
                tqsql.AppendLine(string.Format("INSERT INTO {0}(FCTRLSCOPE,FORGID,FCUSTOMERID,FDEPTID,FOBJECTTYPE,FOBJECTID,FARCHIVEENTRYID,FCURRENCYID,FCREDITSTATUS,",
                    tmpCreditMainData));
                tqsql.AppendLine("FSALERID,FSALEPERSONID,FSALEGROUPID,FCHECKRULEID,FCREDITAMOUNT,FCREDITRATE,FCHECKPERIOD,FEFFECTIVEDATE)");
                tqsql.AppendLine("SELECT a.FCTRLSCOPE,a.FORGID,a.FCUSTOMERID,a.FDEPTID,a.FOBJECTTYPE,b.FOBJECTID,b.FENTRYID,");
                tqsql.AppendLine("b.FCURRENCYID,b.FCREDITSTATUS,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID,b.FCHECKRULEID,");
                // When FISCHECKDATE is '0' the entry's own amount, rate, period and date are used;
                // otherwise the values come from the left-joined detail row, so an entry with no
                // detail row gets NULL in these four columns.
                tqsql.AppendLine("CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITAMOUNT ELSE d.FSUBCREDITAMOUNT END FCREDITAMOUNT,");
                tqsql.AppendLine("CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITRATE ELSE d.FSUBCREDITRATE END FCREDITRATE,");
                tqsql.AppendLine("CASE WHEN a.FISCHECKDATE = '0' THEN b.FCHECKPERIOD ELSE d.FSUBCHECKPERIOD END FCHECKPERIOD,");
                tqsql.AppendLine("CASE WHEN a.FISCHECKDATE = '0' THEN b.FEFFECTIVEDATE ELSE d.FSUBEFFECTIVEDATE END FEFFECTIVEDATE");
                tqsql.AppendLine("FROM T_CRE_CUSTARCHIVES a ");
                tqsql.AppendLine("  join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID");
                tqsql.AppendLine("  left join T_CRE_CUSTARCHIVESDETAIL d on b.FENTRYID = d.FENTRYID");
                tqsql.AppendLine("  join v_CRE_ITEMCLASSDOC c on b.FObjectId = c.FItemId");
                // Only archives with document status 'C' and entry rows with audit status 'A' are
                // copied.
                tqsql.AppendLine(string.Format("WHERE a.FDOCUMENTSTATUS='C' AND b.FROWAUDITSTATUS='A' AND a.FOBJECTTYPE in ('BD_Customer','BD_Saler','BD_SaleGroup','BD_Department','ORG_Organizations','BD_GroupCustomer')  {0} ", filterSql));
                presqllist.Add(tqsql.ToString());

                tqsql = new StringBuilder();
                // Second insert covers material and material-group objects; it fills no
                // salesperson or group columns and always takes amount, rate, period and date from
                // the entry row.
                tqsql.AppendLine(string.Format("INSERT INTO {0}(FCTRLSCOPE,FORGID,FCUSTOMERID,FDEPTID,FOBJECTTYPE,FOBJECTID,FARCHIVEENTRYID,FCURRENCYID,FCREDITSTATUS,", tmpCreditMainData));
                tqsql.AppendLine("FCHECKRULEID,FCREDITAMOUNT,FCREDITRATE,FCHECKPERIOD,FEFFECTIVEDATE)");
                tqsql.AppendLine("SELECT a.FCTRLSCOPE,a.FORGID,a.FCUSTOMERID,a.FDEPTID,a.FOBJECTTYPE,b.FOBJECTID,b.FENTRYID,");
                tqsql.AppendLine("b.FCURRENCYID,b.FCREDITSTATUS,b.FCHECKRULEID,");
                tqsql.AppendLine("b.FCREDITAMOUNT,");
                tqsql.AppendLine("b.FCREDITRATE,");
                tqsql.AppendLine("b.FCHECKPERIOD,");
                tqsql.AppendLine("b.FEFFECTIVEDATE");
                tqsql.AppendLine("FROM T_CRE_CUSTARCHIVES a ");
                tqsql.AppendLine("  join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID");
                // 将信用档案的物料及物料组拼装在一起
                tqsql.AppendLine("  join V_CRE_MATERIALG c on b.FObjectId = c.FItemId");
                tqsql.AppendLine(string.Format("WHERE a.FDOCUMENTSTATUS='C' AND b.FROWAUDITSTATUS='A' AND a.FOBJECTTYPE in ('BD_MATERIAL','BD_MATERIALGROUP') {0} ", filterSql));
                presqllist.Add(tqsql.ToString());

                //将使用信用情况放到会话表中
                tqsql = new StringBuilder();
                // Must run after both archive inserts, because its join list is read from the main
                // table they fill.
                tqsql.AppendLine(string.Format("INSERT INTO {0}(FORGID,FOBJECTTYPE,FOBJECTID,FARCHIVEENTRYID,FCURRENCYID,FCREDITAMOUNT)", tmpbalancedata));
                tqsql.AppendLine("SELECT tlist.FORGID,tlist.FOBJECTTYPE,tlist.FOBJECTID,tlist.FARCHIVEENTRYID,tlist.FCURRENCYID,");
                // Usage already in the entry's currency is added as is; other currencies are
                // multiplied by the matching rate, e.g. 100 at rate 7 adds 700, and a missing rate
                // counts as 1, so it adds 100.
                tqsql.AppendLine("		sum(case when t1.FCURRENCYID = tlist.FCURRENCYID then t1.FCREDITAMOUNT");
                tqsql.AppendLine("			else t1.FCREDITAMOUNT*isnull(t3.FEXCHANGERATE,1) end) as FCREDITAMOUNT");
                tqsql.AppendLine("	FROM T_CRE_CREDITUSEDETAIL  t1");
                // DISTINCT keeps each org, object and archive entry once, so duplicate main rows
                // do not multiply the summed usage.
                tqsql.AppendLine(string.Format("	join (SELECT DISTINCT FORGID,FOBJECTTYPE,FOBJECTID,FARCHIVEENTRYID,FCURRENCYID FROM {0}) tlist on t1.FORGID=tlist.FORGID and t1.FARCHIVEENTRYID=tlist.FARCHIVEENTRYID ", tmpCreditMainData));
                tqsql.AppendLine("	left join V_ORG_ORGRATETYPE t2 on t1.FORGID = t2.FORGID");
                // The rate type comes from the org's rate-type view, defaulting to 1 when the org
                // has none, and the rate row must convert from the usage currency to the entry
                // currency.
                tqsql.AppendLine(string.Format("	left join {0} t3 on ISNULL(t2.FRATETYPEID,1) = t3.FRATETYPEID and t3.FCYFORID=t1.FCURRENCYID  and t3.FCYTOID=tlist.FCURRENCYID", "V_CRE_NEWRATE"));
                tqsql.AppendLine("	GROUP BY tlist.FORGID,tlist.FOBJECTTYPE,tlist.FOBJECTID,tlist.FARCHIVEENTRYID,tlist.FCURRENCYID ");
                presqllist.Add(tqsql.ToString());

                // 将使用额度更新到信用档案头部
                tqsql = new StringBuilder();
                // Copies the summed usage onto main rows by org and archive entry; rows with no
                // usage row are left NULL here and read as 0 by the final query.
                tqsql.AppendLine(string.Format("UPDATE {0} AS t SET (FUSECREDITAMOUNT) = (", tmpCreditMainData));
                tqsql.AppendLine(string.Format("SELECT ISNULL(a.FCREDITAMOUNT,0) FROM {0} a ", tmpbalancedata));
                tqsql.AppendLine("WHERE  a.FORGID=t.FORGID and a.FARCHIVEENTRYID=t.FARCHIVEENTRYID ) ");
                presqllist.Add(tqsql.ToString());

                // 批量执行sql
                DBUtils.ExecuteBatchWithTime(ctx, presqllist, 100, 300);

                tqsql = new StringBuilder();
                // The outer select only re-selects the inner columns so the ORDER BY can use the
                // computed names.
                tqsql.AppendLine("SELECT t.FCTRLSCOPE,t.FORGID,t.FORGNAME,t.FCUSTOMERID,t.FCUSTOMERNAME,t.FDEPTID,t.FDEPTNAME,t.FOBJECTTYPE,t.FOBJECTID,t.FCURRENCYID,t.FCURRENCYNAME,t.FCREDITSTATUS,t.FOBJECTNAME,");
                tqsql.AppendLine("t.FSALERID,t.FSALEGROUPID,t.FSALERNAME,t.FSALEGROUPNAME,t.FUSECREDITAMOUNT,t.FCREDITAMOUNT,t.FCHECKRULEID,t.FCHECKRULENAME,t.FCREDITBALANCE,t.FCREDITRATE,t.FCHECKPERIOD,t.FEFFECTIVEDATE");
                tqsql.AppendLine("FROM (");
                tqsql.AppendLine("SELECT t1.FCTRLSCOPE,t1.FORGID,torg.FNAME AS FORGNAME,t1.FCUSTOMERID,tcc.FNAME as FCUSTOMERNAME,t1.FDEPTID,td.FNAME AS FDEPTNAME,TXSY.FNAME AS FSALERNAME,TXSZ.FNAME AS FSALEGROUPNAME,");
                tqsql.AppendLine("t1.FSALERID,t1.FSALEGROUPID,t1.FOBJECTTYPE,t1.FOBJECTID,t1.FCURRENCYID,tc.FNAME AS FCURRENCYNAME,t1.FCREDITSTATUS,");
                // The object name is taken from the lookup that matches the object type; material
                // and material group both use t8, and any other type gets a single blank.
                tqsql.AppendLine(string.Format("        case when t1.FOBJECTTYPE = '{0}' then t2.FNAME", "BD_Customer"));
                tqsql.AppendLine(string.Format("             when t1.FOBJECTTYPE = '{0}' then t3.FNAME", "ORG_Organizations"));
                tqsql.AppendLine(string.Format("             when t1.FOBJECTTYPE = '{0}' then t4.FNAME", "BD_Department"));
                tqsql.AppendLine(string.Format("             when t1.FOBJECTTYPE = '{0}' then t5.FNAME", "BD_Saler"));
                tqsql.AppendLine(string.Format("             when t1.FOBJECTTYPE = '{0}' then t7.FNAME", "BD_GroupCustomer"));
                tqsql.AppendLine(string.Format("             when t1.FOBJECTTYPE = '{0}' then t8.FNAME", "BD_MATERIAL"));
                tqsql.AppendLine(string.Format("             when t1.FOBJECTTYPE = '{0}' then t8.FNAME", "BD_MATERIALGROUP"));
                tqsql.AppendLine(string.Format("             when t1.FOBJECTTYPE = '{0}' then t6.FNAME", "BD_SaleGroup"));
                tqsql.AppendLine("             else N' ' end as FOBJECTNAME,");
                // Balance is credit amount minus usage with NULL usage treated as 0, e.g. 10000
                // with 2500 used gives 7500, and 10000 with no usage gives 10000.
                tqsql.AppendLine("ISNULL(t1.FUSECREDITAMOUNT,0) AS FUSECREDITAMOUNT,t1.FCREDITAMOUNT,t1.FCHECKRULEID,trule.FNAME AS FCHECKRULENAME,t1.FCREDITAMOUNT - ISNULL(t1.FUSECREDITAMOUNT,0) as FCREDITBALANCE,t1.FCREDITRATE,t1.FCHECKPERIOD,t1.FEFFECTIVEDATE");
                tqsql.AppendLine(string.Format("FROM {0} t1 ", tmpCreditMainData));
                // All name lookups are left joins restricted to the user's locale, so a missing
                // translation leaves the name NULL but keeps the row.
                tqsql.AppendLine("  LEFT  JOIN T_ORG_ORGANIZATIONS_L torg on t1.FORGID=torg.FORGID and torg.FLOCALEID=" + ctx.UserLocale.LCID);
                tqsql.AppendLine("  LEFT  JOIN T_BD_DEPARTMENT_L td on t1.FDEPTID=td.FDEPTID and td.FLOCALEID=" + ctx.UserLocale.LCID);
                tqsql.AppendLine("  LEFT  JOIN T_BD_CUSTOMER_L tcc on t1.FCUSTOMERID=tcc.FCUSTID and tcc.FLOCALEID=" + ctx.UserLocale.LCID);
                tqsql.AppendLine("  LEFT  JOIN V_BD_SALESMAN_L TXSY on t1.FSALERID = TXSY.FID and TXSY.FLOCALEID=" + ctx.UserLocale.LCID);
                tqsql.AppendLine("  LEFT  JOIN T_BD_OPERATORGROUPENTRY_L TXSZ on t1.FSALEGROUPID=TXSZ.FENTRYID and TXSZ.FLOCALEID=" + ctx.UserLocale.LCID);
                tqsql.AppendLine("  LEFT  JOIN T_BD_CURRENCY_L tc on t1.FCURRENCYID=tc.FCURRENCYID and tc.FLOCALEID=" + ctx.UserLocale.LCID);
                tqsql.AppendLine("  LEFT  JOIN T_CRE_CHECKRULE_L trule on t1.FCHECKRULEID=trule.FID and trule.FLOCALEID=" + ctx.UserLocale.LCID);
                tqsql.AppendLine(string.Format("    left join T_BD_CUSTOMER_L t2 on t1.FOBJECTTYPE = '{0}' and t1.FOBJECTID=t2.FCUSTID and t2.FLOCALEID={1}", "BD_Customer", ctx.UserLocale.LCID));
                tqsql.AppendLine(string.Format("    left join T_ORG_ORGANIZATIONS_L t3 on t1.FOBJECTTYPE = '{0}' and t1.FOBJECTID=t3.FORGID and t3.FLOCALEID={1}", "ORG_Organizations", ctx.UserLocale.LCID));
                tqsql.AppendLine(string.Format("    left join T_BD_DEPARTMENT_L t4 on t1.FOBJECTTYPE = '{0}' and t1.FOBJECTID=t4.FDEPTID and t4.FLOCALEID={1}", "BD_Department", ctx.UserLocale.LCID));
                tqsql.AppendLine(string.Format("    left join V_BD_SALESMAN_L t5 on t1.FOBJECTTYPE = '{0}' and t1.FOBJECTID=t5.FID and t5.FLOCALEID={1}", "BD_Saler", ctx.UserLocale.LCID));
                tqsql.AppendLine(string.Format("    left join T_BD_OPERATORGROUPENTRY_L t6 on t1.FOBJECTTYPE = '{0}' and t1.FOBJECTID=t6.FENTRYID and t6.FLOCALEID={1}", "BD_SaleGroup", ctx.UserLocale.LCID));
                tqsql.AppendLine(string.Format("    left join T_BD_CUSTOMER_L t7 on t1.FOBJECTTYPE = '{0}' and t1.FOBJECTID=t7.FCUSTID and t7.FLOCALEID={1}", "BD_GroupCustomer", ctx.UserLocale.LCID));
                tqsql.AppendLine(string.Format("    left join V_CRE_MATERIALG_L t8 on t1.FOBJECTID=t8.FITEMID and t8.FLOCALEID={1}", "BD_GroupCustomer", ctx.UserLocale.LCID));
                tqsql.AppendLine(") t ");
                // Rows are sorted by organization name, then object type, then object name.
                tqsql.AppendLine("ORDER BY t.FORGNAME,t.FOBJECTTYPE,t.FOBJECTNAME");
                // ToList runs the query and copies every row before the session tables are dropped
                // below, so the result does not depend on them.
                result = DBUtils.ExecuteEnumerable(ctx, tqsql.ToString())
                .Select(p => new ReCalCreditData
                {
                    OrgId = DBReaderUtils.GetValue<long>(p, "FORGID"),
                    OrgName = DBReaderUtils.GetValue<string>(p, "FORGNAME"),
                    CustomerId = DBReaderUtils.GetValue<long>(p, "FCUSTOMERID"),
                    CustomerName = DBReaderUtils.GetValue<string>(p, "FCUSTOMERNAME"),
                    DeptId = DBReaderUtils.GetValue<long>(p, "FDEPTID"),
                    DeptName = DBReaderUtils.GetValue<string>(p, "FDEPTNAME"),
                    SalerId = DBReaderUtils.GetValue<long>(p, "FSALERID"),
                    SalerName = DBReaderUtils.GetValue<string>(p, "FSALERNAME"),
                    SaleGroupId = DBReaderUtils.GetValue<long>(p, "FSALEGROUPID"),
                    SaleGroupName = DBReaderUtils.GetValue<string>(p, "FSALEGROUPNAME"),
                    CheckRuleName = DBReaderUtils.GetValue<string>(p, "FCHECKRULENAME"),
                    CreditStatus = DBReaderUtils.GetValue<string>(p, "FCREDITSTATUS"),
                    CurrencyId = DBReaderUtils.GetValue<long>(p, "FCURRENCYID"),
                    CurrencyName = DBReaderUtils.GetValue<string>(p, "FCURRENCYNAME"),
                    ObjectName = DBReaderUtils.GetValue<string>(p, "FOBJECTNAME"),
                    CreditAmount = DBReaderUtils.GetValue<decimal>(p, "FCREDITAMOUNT"),
                    UseAmount = DBReaderUtils.GetValue<decimal>(p, "FUSECREDITAMOUNT"),
                    CreditRate = DBReaderUtils.GetValue<decimal>(p, "FCREDITRATE"),
                    CreditBal = DBReaderUtils.GetValue<decimal>(p, "FCREDITBALANCE"),
                    ObjectType = DBReaderUtils.GetValue<string>(p, "FOBJECTTYPE"),
                    CheckPeriod = DBReaderUtils.GetValue<long>(p, "FCHECKPERIOD"),
                    EffectiveDate = DBReaderUtils.GetValue<DateTime>(p, "FEFFECTIVEDATE")
                }
                ).ToList();

                // 清理会话表
                DBUtils.DropSessionTemplateTable(ctx, tmpCreditMainData);
                // Both session tables are dropped once the result list is built, before the scope
                // ends.
                DBUtils.DropSessionTemplateTable(ctx, tmpbalancedata);
            }

            return result;
        }

        /// <summary>
        /// 获取信用开始日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public DateTime GetCreditStartDate(Context ctx)
        {
            // Returns the reset date when it is usable, otherwise the credit start date.
            DateTime date;
            IxbeNo.SCM.Contracts.ICommonService commonService = ServiceHelper.GetService<IxbeNo.SCM.Contracts.ICommonService>();

            // 如果调整的信用起始日到期
            date = Convert.ToDateTime(commonService.GetSystemProfile(ctx, 0, "CRE_SystemParameter", "ResetDate", "1900-01-01"));
            // Falls back to StartDate whenever IsValidDate rejects ResetDate, including when the
            // stored value is the "1900-01-01" default.
            if (!DateTimeFormatUtils.IsValidDate(date))
            {
                date = Convert.ToDateTime(commonService.GetSystemProfile(ctx, 0, "CRE_SystemParameter", "StartDate", "1900-01-01"));
            }
            return date; 
        }

        /// <summary>
        /// 重算客户信用
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="recalparam">重算参数类</param>
        /// <returns>计算结果</returns>
        public ReCalResult ReCalCredit(Context ctx, ReCalParam recalparam)
        {
            // On any failure the error is logged and rethrown; the finally block releases the
            // recalculation lock in both cases.
            try
            {
                // 非单一重算时，先汇总信用明细
                if (!recalparam.IsSingleReCal)
                {
                    // Runs before the arguments are prepared, so a batch recalculation works on
                    // freshly summarized detail.
                    SumCreditDetail(ctx, "RECAL");
                }

                // Stays null unless NeedReturnData is set, so callers can get null back.
                ReCalResult calresut = null;

                // 重算类型
                string recaltype = recalparam.ReCalType;

                // 准备参数
                CreditReCalArgs calargs = PrepareRecalArgs(ctx, recalparam);
                // 支持单客户、单物料的追踪手工刷新
                string tracktable = "";
                // Only for manual track refresh: the track table name is resolved from the credit
                // settings and stored under RECALTRACKTABLE for the recalculation steps.
                if (recalparam.IsRefreshTrack)
                {
                    DynamicObjectCollection creditSettings = GetCreditSetting(ctx);
                    tracktable = GetRebuildTrackTempTableName(ctx, creditSettings);
                    // 重算的追踪表名称会作为一个参数传输过去，以方便后面调用
                    calargs.ComplexParam.Add("RECALTRACKTABLE", tracktable);
                }

                // The temporary tables are created, used and dropped inside this one scope.
                using (new SessionScope())
                {
                    // 创建重算用的临时表，并将客户的信用对象数据放入临时表中
                    CreateReCalTempTable(ctx, calargs);

                    // 执行各个重算步骤
                    ExecReCalSql(calargs);

                    // 需要返回数据时，才刷新重算日期并取得重算结果
                    if (recalparam.NeedReturnData)
                    {
                        // 调整信用的起始值
                        UpdateResetDate(ctx, calargs.ResetDate, recaltype);

                        // 用临时表的数据得到重算数据
                        calresut = GetReCalResult(ctx, calargs);
                    }
                    // 清理重算临时表
                    DeleteReCalTempTable(ctx, calargs);
                }

                // 刷新追踪时，清理追踪临时表
                if (recalparam.IsRefreshTrack)
                {
                    // Runs after the session scope ends; it is skipped when an exception is thrown
                    // earlier.
                    DeleteTrackTempTableName(ctx, tracktable, false);
                }

                // A null return means the recalculation ran but no data was requested.
                return calresut;
            }
            catch (Exception ex)
            {
                // Logs the source and exception, then writes the database id, user name, message,
                // source and stack trace to the RECAL process log.
                Logger.Error("CRE", "ReCalCredit:" + ex.Source, ex);
                string errorString = ctx.DBId + ":" + ctx.UserName + ex.Message + ex.Source + ex.StackTrace;
                CreditUtils.WriteProcessLog(ctx, " ", errorString, "RECAL");
                // A bare throw rethrows the same exception with its original stack trace.
                throw;
            }
            finally
            {
                // Called with an empty id here, while DeleteReCalTempTable passes the RECALID of
                // the run.
                DeleteCreditReCalArchiveLock(ctx, "");
            }
        }
        /// <summary>
        /// 创建重算用的临时表，并将客户的信用对象数据放入临时表中
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="args">信用重算参数</param>
        public void CreateReCalTempTable(Context ctx, CreditReCalArgs args)
        {
            // 信用重算结果的临时表（重算的结果并不直接写入到记录表中）
            string tmpRsltTable = CreditUtils.CreateReCalResultTempTable(ctx);
            // 创建信用关系临时表
            string tmpRltyTable = CreditUtils.CreateReCalRelationTempTable(ctx);

            // 创建重算档案状态临时表
            string tmpAchvTable = CreditUtils.CreateReCalArchiveTempTable(ctx);

            // 创建单据关联分单后的信用数据临时表
            string tmpBillTable = CreditUtils.CreateReCalBillDataTempTable(ctx);
            // 创建用于写入报表的临时表
            string tmpWrtTable = CreditUtils.CreateTempWriteTable(ctx);
            // Nine tables are created here; the first seven are also assigned to typed properties
            // or ComplexParam keys below, and all of them go into TempTableNames.
            string tmpTrkTable = CreditUtils.CreateUpdateTrackTempTable(ctx);
            string tmpMBillTable = CreditUtils.CreateReCalMidBillDataTempTable(ctx);

            // 创建信用来源关系表
            string tmpSrcRelTable = CreditUtils.CreateCreditSourceRelationTable(ctx);
            // 创建对象维度信息
            string dimension = CreditUtils.CreateDimensionTmpTable(ctx);

            // 创建信用计算用的空对象集
            string tmpRecalBillTableName = CreditUtils.CreateCreditReCalBillDataTable(ctx);

            // 创建信用计算用的空对象集的关联表
            string tmpRecalRalationTableName = CreditUtils.CreateCreditRecalRelationTable(ctx);

            // This is a fixed table name, not a created session table, and it is not added to
            // TempTableNames, so DeleteReCalTempTable never drops it.
            args.TempCreditDetail = "T_CRE_RECALCREDITDETAIL";
            args.TempResultDetail = tmpRsltTable;
            args.TempCreditRelation = tmpRltyTable;

            args.TempBillCredit = tmpBillTable;
            args.TempArchiveInfo = tmpAchvTable;
            args.TempWriteInfo = tmpWrtTable;

            args.TempMidBillCreditDetail = tmpMBillTable;
            args.TempUpdateTrack = tmpTrkTable;

            // 添加临时表到列表中以便存储
            args.TempTableNames.Add(tmpRsltTable);
            args.TempTableNames.Add(tmpRltyTable);
            args.TempTableNames.Add(tmpAchvTable);

            args.TempTableNames.Add(tmpBillTable);
            args.TempTableNames.Add(tmpWrtTable);
            args.TempTableNames.Add(tmpTrkTable);
            args.TempTableNames.Add(tmpMBillTable);
            args.TempTableNames.Add(dimension);
            args.TempTableNames.Add(tmpSrcRelTable);
            args.TempTableNames.Add(tmpRecalBillTableName);
            args.TempTableNames.Add(tmpRecalRalationTableName);

            // Tables without a typed property on args are passed to later steps through these
            // ComplexParam keys.
            args.ComplexParam.Add("TEMPSRCRELATIONTABLE", tmpSrcRelTable);

            // The dimension table is stored under the key TEMPARCHIVESDATA.
            args.ComplexParam.Add("TEMPARCHIVESDATA", dimension);
            args.ComplexParam.Add("RECALDATATABLE", tmpRecalBillTableName);
            args.ComplexParam.Add("RECALRELATIONTABLE", tmpRecalRalationTableName);

            // 构建客户档案的信息
            GetReCalCustArchiveData(ctx, args);

            // 是否需要更新数据库统计信息
            string sql = "SELECT FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY='CRE' AND FKEY = 'RECALNEEDUPDATESTATISTIC' ";
            // Passes "1" as the default value; the setting is stored as a string under
            // NeedUpdateTableStatistics for later steps to read.
            string needUpdate = DBUtils.ExecuteScalar<string>(ctx, sql, "1");
            args.ComplexParam.Add("NeedUpdateTableStatistics", needUpdate);
        }

        /// <summary>
        /// 删除重算用的临时表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="args">信用重算参数</param>
        public void DeleteReCalTempTable(Context ctx, CreditReCalArgs args)
        {
            // 清理重算锁定
            string recalId = Convert.ToString(args.ComplexParam["RECALID"]);
            // The lock is released first, so it is cleared even when there are no tables to drop.
            DeleteCreditReCalArchiveLock(ctx, recalId);

            // 清理会话表
            if (args.TempTableNames.Count == 0)
            {
                // With an empty list there is nothing to drop.
                return;
            }

            foreach (string tablename in args.TempTableNames)
            {
                // Drops each table listed by CreateReCalTempTable.
                Kingdee.BOS.App.Data.DBUtils.DropSessionTemplateTable(ctx, tablename);
            }
        }

        /// <summary>
        /// 更新调整信用起始日到系统参数信用汇总单中
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="resetDate">重置日期</param>
        /// <param name="recalType">重算类型</param>
        private void UpdateResetDate(Context ctx, DateTime resetDate,string recalType)
        {
            // Writes the recalculation date back to the CRE_SystemParameter record that
            // GetCreditStartDate reads.
            ISystemParameterService systemParamSv = Kingdee.BOS.App.ServiceHelper.GetService<ISystemParameterService>();
            IMetaDataService metaService = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();

            DynamicObject dyObj = systemParamSv.Load(ctx, 0, 0, "CRE_SystemParameter", 0, true);
            if (ObjectUtils.IsNullOrEmpty(dyObj))
            {
                // With no parameter record the date is not stored and no error is raised.
                return;
            }

            // 重置时更新信用起始日，否则更新调整信用起始日
            if (recalType == "1")
            {
                // Recalculation type "1" resets the credit start date; any other type sets the
                // adjusted reset date, which GetCreditStartDate prefers.
                dyObj["StartDate"] = resetDate;
            }
            else
            {
                dyObj["ResetDate"] = resetDate;
            }
            BusinessInfo businessInfoOfCommon = (metaService.Load(ctx, "CRE_SystemParameter", true) as FormMetadata).BusinessInfo;
            // The record is saved through the system parameter service using the form's business
            // metadata loaded just above.
            IOperationResult saveResult = systemParamSv.Save(ctx, businessInfoOfCommon, dyObj, 0, 0, true, 0, "");
            if (!saveResult.IsSuccess)
            {
                // On a failed save all validation messages are joined without separators and
                // logged; the caller is not told.
                StringBuilder msgstr = new StringBuilder();
                foreach (ValidationErrorInfo errorInfo in saveResult.ValidationErrors)
                {
                    msgstr.Append(errorInfo.Message);
                }

                WriteLog(ctx, "CRE_ReCalCreditList", "UpdateResetDate", msgstr.ToString());
                return;
            }
            else
            {
                IxbeNo.SCM.Contracts.ICommonService service = ServiceHelper.GetService<IxbeNo.SCM.Contracts.ICommonService>();
                // 更新了信用起始日的时候要清除缓存
                service.RemoveCache(ctx, "Para_Cache_SystemParameterRegion", "CRE_SystemParameter");
            }
        }

        /// <summary>
        /// 校验单据下面的是否符合取值的范围
        /// </summary>
        /// <param name="creditsettings"></param>
        public void ValidateBillCreditSet(List<CreditSetting> creditsettings)
        {
            // Declared once outside the loop and reassigned for each setting.
            string entryIdField;
            string isPushField;
            string priceField;
            string srcFormIdField;
            string amountFieldKey;
            string entryEntityKey;

            // An empty list passes without any check.
            foreach (CreditSetting setting in creditsettings)
            {
                entryIdField = setting.EntryIdField;
                isPushField = setting.IsPushField;
                priceField = setting.PriceField;
                srcFormIdField = setting.SrcFormIdField;
                amountFieldKey = setting.AmountFieldKey;
                entryEntityKey = setting.EntryEntityKey;
                // 单据信用配置限制
                if (StringUtils.EqualsIgnoreCase(setting.BizType, "A"))
                {
                    // Only settings with BizType "A", compared case-insensitively, must have all
                    // six field keys; a null or whitespace key in any of them fails the check.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryIdField) ||
                        ObjectUtils.IsNullOrEmptyOrWhiteSpace(isPushField) ||
                        ObjectUtils.IsNullOrEmptyOrWhiteSpace(priceField) ||
                        ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcFormIdField) ||
                        ObjectUtils.IsNullOrEmptyOrWhiteSpace(amountFieldKey) ||
                        ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryEntityKey))
                    {
                        // The message names the bill form id of the first setting that fails.
                        string msg = string.Format(
                                ResManager.LoadKDString("标识为{0}的单据信用配置有误，请检查BOSIDE中单据的信用配置。", "004114030006180", SubSystemType.SCM),
                                setting.BillFormId);
                        Logger.Info("CRE", msg);
                        // Throws at the first bad setting, so later settings are not checked.
                        throw new KDBusinessException("errcre0501", msg);
                    }
                }
            }
        }
    }
}
