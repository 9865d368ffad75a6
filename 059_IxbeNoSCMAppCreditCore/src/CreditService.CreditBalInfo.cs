/*
 * Computes the credit balance of each credit archive entry that matches a query by building SQL
 * statements over two temporary tables. First, approved archive entries that pass the
 * organization, object and department filters are copied into a result table. Next, credit usage
 * for those entries is summed, converted into each entry's currency, and written back as the used
 * amount. Finally, the result rows are read with localized names and any temporary credit
 * effective today, then mapped into CreditBalData. The three write statements must run in order
 * because each one reads what the previous one produced, and both tables are dropped before the
 * method returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.CRE;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService : ICreditService
    {
        /// <summary>
        /// 根据查询条件，查询客户、部门额度使用结果
        /// </summary>
        /// <returns></returns>
        public List<CreditBalData> GetCreditBalInfo(Context ctx, QueryBalArgs args)
        {
            // Holds the insert, the sum and the update, in that order. They run together as one
            // batch further down.
            List<string> sqlList = new List<string>();

            List<CreditBalData> balList = new List<CreditBalData>();
            // Table creation, the batch, the final read and both drops all happen inside this
            // using block.
            using (new SessionScope())
            {
                // 1. 创建信控额度计算结果临时表，条件授信对象、组织、部门的授信启用，未禁用
                string tmpBalTable = CreditUtils.CreateRecalResultTempTable(ctx);
                // 创建信控额度临时表（业务授信）
                string tmpBalTotalTable = CreditUtils.CreateRecalBalanceTempTable(ctx);

                //获取服务器时间
                ITimeService timeService = ServiceHelper.GetService<ITimeService>();
                // The server clock is used, not the client's. Taking only the date part means the
                // effective-date windows below are compared at midnight of today.
                DateTime serverNow = timeService.GetSystemDateTime(ctx);
                DateTime nowDate = serverNow.Date;

                // 生效、审批通过
                string archiveFilter = " a.FDOCUMENTSTATUS='C' AND b.FROWAUDITSTATUS='A' ";
                // An OrgId of 0 means no organization filter, so archives from every organization
                // pass.
                if (args.OrgId != 0)
                {
                    archiveFilter = StringUtils.JoinFilterString(archiveFilter, string.Format(" a.FORGID = {0} ", args.OrgId), "AND");
                }
                // Single quotes in ObjectType are doubled before it is placed in the SQL. ObjectId
                // only takes effect when a type is also given.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.ObjectType))
                {
                    archiveFilter = StringUtils.JoinFilterString(archiveFilter, string.Format(" a.FOBJECTTYPE = '{0}' ", args.ObjectType.Replace("'", "''")), "AND");
                    if (args.ObjectId != 0)
                    {
                        archiveFilter = StringUtils.JoinFilterString(archiveFilter, string.Format(" b.FOBJECTID = {0} ", args.ObjectId), "AND");
                    }
                }
                // A DeptId of 0 does not mean any department. It limits the result to archives
                // whose FDEPTID is 0, so department-level archives are left out of an
                // organization-wide query.
                if (args.DeptId != 0)
                {
                    archiveFilter = StringUtils.JoinFilterString(archiveFilter, string.Format(" a.FDEPTID = {0} ", args.DeptId), "AND");
                }
                else
                {
                    archiveFilter = StringUtils.JoinFilterString(archiveFilter, string.Format(" a.FDEPTID = 0 "), "AND");

                }

                StringBuilder sb = new StringBuilder();
                // FISCHECKDATE selects where the limits come from. When it is '0', amount, rate,
                // period and effective date come from the archive entry. Otherwise they come from
                // the detail row whose sub-window contains today, and each becomes 0 when no such
                // row exists.
                sb.AppendLine(string.Format("INSERT INTO {0}(FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FARCHIVEENTRYID,FCURRENCYID,FCREDITSTATUS,", tmpBalTable));
                sb.AppendLine("FCHECKRULEID,FCREDITAMOUNT,FCREDITRATE,FCHECKPERIOD,FEFFECTIVEDATE)");
                sb.AppendLine("SELECT a.FCTRLSCOPE,a.FORGID,a.FDEPTID,a.FOBJECTTYPE,b.FOBJECTID,b.FENTRYID,");
                sb.AppendLine("b.FCURRENCYID,b.FCREDITSTATUS,b.FCHECKRULEID,");
                sb.AppendLine("CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITAMOUNT ELSE ISNULL(d.FSUBCREDITAMOUNT,0) END FCREDITAMOUNT,");
                sb.AppendLine("CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITRATE ELSE ISNULL(d.FSUBCREDITRATE,0) END FCREDITRATE,");
                sb.AppendLine("CASE WHEN a.FISCHECKDATE = '0' THEN b.FCHECKPERIOD ELSE ISNULL(d.FSUBCHECKPERIOD,0) END FCHECKPERIOD,");
                sb.AppendLine("CASE WHEN a.FISCHECKDATE = '0' THEN b.FEFFECTIVEDATE ELSE ISNULL(d.FSUBEFFECTIVEDATE,0) END FEFFECTIVEDATE");
                sb.AppendLine("FROM T_CRE_CUSTARCHIVES a ");
                sb.AppendLine("  join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID");
                // The detail join only matches detail rows whose sub-effective and sub-invalid
                // dates enclose today's date.
                sb.AppendLine(string.Format("  left join T_CRE_CUSTARCHIVESDETAIL d on b.FENTRYID = d.FENTRYID and d.FSUBEFFECTIVEDATE<={0} and d.FSUBINVALIDDATE>={0}",DateTimeFormatUtils.ToKSQlFormat(nowDate)));
                sb.AppendLine(string.Format("WHERE {0} ", archiveFilter));

                sqlList.Add(sb.ToString());

                // 计算业务额度
                sb = new StringBuilder();
                // Each archive entry's usage is totalled in the entry's own currency. Usage
                // already in that currency is added as is; other usage is multiplied by the
                // exchange rate. For example, 100 of usage against a different-currency entry at a
                // rate of 7 adds 700, and with no rate row found it adds 100.
                sb.AppendLine(string.Format("INSERT INTO {0}(FORGID,FOBJECTTYPE,FOBJECTID,FARCHIVEENTRYID,FCURRENCYID,FCREDITAMOUNT)", tmpBalTotalTable));
                sb.AppendLine("SELECT tlist.FORGID,tlist.FOBJECTTYPE,tlist.FOBJECTID,tlist.FARCHIVEENTRYID,tlist.FCURRENCYID,");
		        sb.AppendLine("\t\tsum(case when t1.FCURRENCYID = tlist.FCURRENCYID then t1.FCREDITAMOUNT");
                sb.AppendLine("\t\t\telse t1.FCREDITAMOUNT*isnull(t3.FEXCHANGERATE,1) end) as FCREDITAMOUNT");
                sb.AppendLine("\tFROM T_CRE_CREDITUSEDETAIL  t1");
                // DISTINCT keeps each archive entry to a single row in the join, so duplicate
                // result rows cannot inflate the totals.
                sb.AppendLine(string.Format("\tjoin (SELECT DISTINCT FORGID,FOBJECTTYPE,FOBJECTID,FARCHIVEENTRYID,FCURRENCYID FROM {0}) tlist on t1.FORGID=tlist.FORGID and t1.FARCHIVEENTRYID=tlist.FARCHIVEENTRYID ", tmpBalTable));
                sb.AppendLine("\tleft join V_ORG_ORGRATETYPE t2 on t1.FORGID = t2.FORGID");	
                // The rate type falls back to 1 when the organization has no rate type row. The
                // rate must convert from the usage currency to the entry currency.
                sb.AppendLine(string.Format("\tleft join {0} t3 on ISNULL(t2.FRATETYPEID,1) = t3.FRATETYPEID and t3.FCYFORID=t1.FCURRENCYID  and t3.FCYTOID=tlist.FCURRENCYID",
                    "V_CRE_NEWRATE"));
                sb.AppendLine("\tGROUP BY tlist.FORGID,tlist.FOBJECTTYPE,tlist.FOBJECTID,tlist.FARCHIVEENTRYID,tlist.FCURRENCYID ");
                sqlList.Add(sb.ToString());

                //更新信控授信档案已使用额度
                sb = new StringBuilder();
                // Entries without any usage have no matching total row, so the subquery yields
                // NULL for them. The final read turns that NULL into 0.
                sb.AppendLine(string.Format("UPDATE {0} AS t SET (FUSECREDITAMOUNT) = (", tmpBalTable));
                sb.AppendLine(string.Format("SELECT ISNULL(a.FCREDITAMOUNT,0) FROM {0} a ", tmpBalTotalTable));
                sb.AppendLine("WHERE  a.FORGID=t.FORGID and a.FARCHIVEENTRYID=t.FARCHIVEENTRYID ) ");

                sqlList.Add(sb.ToString());

                // 执行计算
                DBUtils.ExecuteBatchWithTime(ctx, sqlList, 100, 300);


                // 读取数据，用户客户余额情况计算
                sb = new StringBuilder();
                // The outer query adds the temporary credit to the balance but not to
                // FCREDITAMOUNT. For example, a limit of 1000 with 300 used and 200 temporary
                // credit returns a credit amount of 1000, a temporary amount of 200 and a balance
                // of 900.
                sb.AppendLine("SELECT t.FCTRLSCOPE,t.FORGID,t.FORGNAME,t.FDEPTID,t.FDEPTNAME,t.FOBJECTTYPE,t.FOBJECTID,t.FCURRENCYID,t.FCURRENCYNAME,t.FCREDITSTATUS,t.FOBJECTNAME,");
                sb.AppendLine("t.FUSECREDITAMOUNT,t.FCREDITAMOUNT,ISNULL(tt.FCREDITAMOUNT,0) as FTEMPCREDITAMOUNT,t.FCHECKRULEID,t.FCHECKRULENAME,t.FCREDITBALANCE + ISNULL(tt.FCREDITAMOUNT,0) AS FCREDITBALANCE,t.FCREDITRATE,t.FCHECKPERIOD,t.FEFFECTIVEDATE");
                sb.AppendLine("FROM (");
                // The inner query computes the balance as the limit minus the used amount, with a
                // NULL used amount treated as 0. Organization, department, currency and rule names
                // are taken in the user's locale.
                sb.AppendLine("SELECT t1.FARCHIVEENTRYID,t1.FCTRLSCOPE,t1.FORGID,torg.FNAME AS FORGNAME,t1.FDEPTID,td.FNAME AS FDEPTNAME,t1.FOBJECTTYPE,t1.FOBJECTID,t1.FCURRENCYID,tc.FNAME AS FCURRENCYNAME,t1.FCREDITSTATUS,");
                // The object name column is chosen by object type. Any type not listed here,
                // including BD_SaleGroup, takes its name from the sale group entry join.
                sb.AppendLine(string.Format("        case when t1.FOBJECTTYPE = '{0}' then t2.FNAME", "BD_Customer"));
                sb.AppendLine(string.Format("             when t1.FOBJECTTYPE = '{0}' then t3.FNAME", "ORG_Organizations"));
                sb.AppendLine(string.Format("             when t1.FOBJECTTYPE = '{0}' then t4.FNAME", "BD_Department"));
                sb.AppendLine(string.Format("             when t1.FOBJECTTYPE = '{0}' then t5.FNAME", "BD_Saler"));
                sb.AppendLine(string.Format("             when t1.FOBJECTTYPE = '{0}' then t7.FNAME", "BD_GroupCustomer"));
                sb.AppendLine("             else t6.FNAME  end as FOBJECTNAME,");
                sb.AppendLine("ISNULL(t1.FUSECREDITAMOUNT,0) AS FUSECREDITAMOUNT,t1.FCREDITAMOUNT,t1.FCHECKRULEID,trule.FNAME AS FCHECKRULENAME,t1.FCREDITAMOUNT - ISNULL(t1.FUSECREDITAMOUNT,0) as FCREDITBALANCE,t1.FCREDITRATE,t1.FCHECKPERIOD,t1.FEFFECTIVEDATE");
                sb.AppendLine(string.Format("FROM {0} t1 ", tmpBalTable));
                sb.AppendLine("  LEFT  join T_ORG_ORGANIZATIONS_L torg on t1.FORGID=torg.FORGID and torg.FLOCALEID=" + ctx.UserLocale.LCID);
                sb.AppendLine("  LEFT  join T_BD_DEPARTMENT_L td on t1.FDEPTID=td.FDEPTID and td.FLOCALEID=" + ctx.UserLocale.LCID);
                sb.AppendLine("  LEFT  join T_BD_CURRENCY_L tc on t1.FCURRENCYID=tc.FCURRENCYID and tc.FLOCALEID=" + ctx.UserLocale.LCID);
                sb.AppendLine("  LEFT  join T_CRE_CHECKRULE_L trule on t1.FCHECKRULEID=trule.FID and trule.FLOCALEID=" + ctx.UserLocale.LCID);
                // Each name join also checks the object type, so a row only picks up a name from
                // the table that fits its type.
                sb.AppendLine(string.Format("    left join T_BD_CUSTOMER_L t2 on t1.FOBJECTTYPE = '{0}' and t1.FOBJECTID=t2.FCUSTID and t2.FLOCALEID={1}", "BD_Customer", ctx.UserLocale.LCID));
                sb.AppendLine(string.Format("    left join T_ORG_ORGANIZATIONS_L t3 on t1.FOBJECTTYPE = '{0}' and t1.FOBJECTID=t3.FORGID and t3.FLOCALEID={1}", "ORG_Organizations", ctx.UserLocale.LCID));
                sb.AppendLine(string.Format("    left join T_BD_DEPARTMENT_L t4 on t1.FOBJECTTYPE = '{0}' and t1.FOBJECTID=t4.FDEPTID and t4.FLOCALEID={1}", "BD_Department", ctx.UserLocale.LCID));
                sb.AppendLine(string.Format("    left join V_BD_SALESMAN_L t5 on t1.FOBJECTTYPE = '{0}' and t1.FOBJECTID=t5.FID and t5.FLOCALEID={1}", "BD_Saler", ctx.UserLocale.LCID));
                sb.AppendLine(string.Format("    left join T_BD_OPERATORGROUPENTRY_L t6 on t1.FOBJECTTYPE = '{0}' and t1.FOBJECTID=t6.FENTRYID and t6.FLOCALEID={1}", "BD_SaleGroup", ctx.UserLocale.LCID));
                sb.AppendLine(string.Format("    left join T_BD_CUSTOMER_L t7 on t1.FOBJECTTYPE = '{0}' and t1.FOBJECTID=t7.FCUSTID and t7.FLOCALEID={1}", "BD_GroupCustomer", ctx.UserLocale.LCID));

                sb.AppendLine(") t ");
                // Temporary credit comes from temporary archive rows that are effective at the
                // start of today, audited with status 'A', and whose header forbid status is 'A'.
                // These rows are matched to the archive entry by source entry id, and entries with
                // no match get 0.
                sb.AppendLine(string.Format(
        "left join (SELECT B.FSRCENTRYID,B.FCREDITAMOUNT,B.FOVERDAYS,B.FOVERAMOUNT,B.FLIMITAMOUNT FROM T_CRE_TMPCUSTARCHIVESENTRY B\r\nJOIN T_CRE_TMPCUSTARCHIVES A ON B.FID = A.FID\r\nWHERE B.FEFFECTIVEDATE <= {0} AND B.FROWINVALIDDATE >= {0} and B.FROWAUDITSTATUS = 'A' AND A.FFORBIDSTATUS = 'A') tt on t.FARCHIVEENTRYID = tt.FSRCENTRYID",
            DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(nowDate))));
                // Rows are sorted by organization name, then object type, then object name.
                sb.AppendLine("ORDER BY t.FORGNAME,t.FOBJECTTYPE,t.FOBJECTNAME");


                // Each row is turned into a CreditBalData object using the named columns. Rows are
                // read as the enumeration is consumed, and ToList finishes that before the
                // temporary tables are dropped.
                balList = DBUtils.ExecuteEnumerable(ctx, sb.ToString(), CommandType.Text)
                    .Select(p => new CreditBalData(){
                         OrgName=DBReaderUtils.GetValue<string>(p,"FORGNAME"),
                         DeptName = DBReaderUtils.GetValue<string>(p, "FDEPTNAME"),
                         CheckRuleName = DBReaderUtils.GetValue<string>(p, "FCHECKRULENAME"),
                         CreditStatus = DBReaderUtils.GetValue<string>(p, "FCREDITSTATUS"),
                         CurrencyId = DBReaderUtils.GetValue<long>(p, "FCURRENCYID"),
                         CurrencyName = DBReaderUtils.GetValue<string>(p, "FCURRENCYNAME"),
                         ObjectName = DBReaderUtils.GetValue<string>(p, "FOBJECTNAME"),
                         CreditAmount = DBReaderUtils.GetValue<decimal>(p, "FCREDITAMOUNT"),
                         TempCreditAmount = DBReaderUtils.GetValue<decimal>(p, "FTEMPCREDITAMOUNT"),
                         UseAmount = DBReaderUtils.GetValue<decimal>(p, "FUSECREDITAMOUNT"),
                         CreditBal = DBReaderUtils.GetValue<decimal>(p, "FCREDITBALANCE"),
                         ObjectType = DBReaderUtils.GetValue<string>(p, "FOBJECTTYPE"),
                    })
                    .ToList();

                // 释放临时表
                DBUtils.DropSessionTemplateTable(ctx, tmpBalTable);
                // Both temporary tables are dropped only after the results have been fully read
                // into the list.
                DBUtils.DropSessionTemplateTable(ctx, tmpBalTotalTable);
            }
            // Returns an empty list when no archive entry passes the filters.
            return balList;
        }
    }
}
