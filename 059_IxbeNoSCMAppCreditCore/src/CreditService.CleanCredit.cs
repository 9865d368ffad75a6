/*
 * Builds and applies credit releases for the credit-recalculation service. GetClearMidResult fills
 * three session temp tables: audited customer-archive entries, their occupied credit from stored
 * credit-use detail, and their occupied credit from this recalculation's temp detail. It then
 * returns each entry with localized names and its balance before and after release.
 * ClearCreditBill prepares recalculation args and runs ExecClearSql between creating and deleting
 * the recalculation temp tables, and removes the archive lock in a finally block. DoCleanCredit
 * can copy mid-table bill rows into T_CRE_CLEANCREUSEBILLINFO and rerun recalculation, then
 * reports per-form counts; two small helpers read and delete that table by clean date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Business.Args;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core;
using IxbeNo.Core.BD;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.CRE;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;


namespace IxbeNo.SCM.App.Credit.Core
{
	public partial class CreditService : ICreditService
	{
		/// <summary>
		/// 取信用释放中间结果-可释放
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		private DynamicObjectCollection GetClearMidResult(Context ctx, CreditReCalArgs args)
		{
			// The statements collected here run as one batch, in list order. Each UPDATE reads a
			// table filled by an earlier INSERT, so the order must be kept.
			List<string> list = new List<string>();
			StringBuilder stringBuilder = new StringBuilder();
			string recalfilter = args.ComplexParam["ReCalFilter"] as string;

			// RECALID picks this run's rows out of args.TempCreditDetail; it is embedded in the
			// SQL as a quoted literal.
			string recalId = Convert.ToString(args.ComplexParam["RECALID"]);
			// These three session temp tables are used only inside this method and are dropped
			// after the final query has been read.
			string clearUseTable = CreditUtils.CreateClearCreditUseTbTempTable(ctx);
			string recalBalanceTable = CreditUtils.CreateRecalBalanceTempTable(ctx);
			string bfClearUseTable = CreditUtils.CreateBfClearCreditUseTbTempTable(ctx);
			stringBuilder = new StringBuilder();
			// Inserts one row per audited archive entry (header status 'C', entry row status 'A').
			// When FISCHECKDATE is '0', the amount and effective date come from the entry and the
			// invalid date is a fixed far-future date. Otherwise they come from the detail row,
			// and the invalid date is the sub effective date plus FSUBCHECKPERIOD days; a period
			// of 30 gives 30 days later. Because of the LEFT JOIN, an entry with several detail
			// rows produces several rows.
			stringBuilder.AppendLine($"INSERT INTO {clearUseTable} (FARCHIVEENTRYID,FORGID,FDEPTID,FCUSTOMERID,FOBJECTTYPE,FOBJECTID,FCREDITSTATUS,FCHECKRULEID,FCURRENCYID,");
			stringBuilder.AppendLine("FCREDITAMOUNT,FEFFECTIVEDATE,FROWINVALIDDATE,FSALERID,FSALEGROUPID)");
			stringBuilder.AppendLine("SELECT b.FENTRYID,a.FORGID,a.FDEPTID,a.FCUSTOMERID,a.FOBJECTTYPE,b.FOBJECTID,");
			stringBuilder.AppendLine("b.FCREDITSTATUS,b.FCHECKRULEID,b.FCURRENCYID,");
			stringBuilder.AppendLine("(CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITAMOUNT ELSE d.FSUBCREDITAMOUNT END) AS FCREDITAMOUNT,");
			stringBuilder.AppendLine("(CASE WHEN a.FISCHECKDATE = '0' THEN b.FEFFECTIVEDATE ELSE d.FSUBEFFECTIVEDATE END) AS FEFFECTIVEDATE,");
			stringBuilder.AppendLine("(CASE WHEN A.FISCHECKDATE = '0' THEN {ts'2100-01-01'}  ELSE dateadd(d,d.FSUBCHECKPERIOD,d.FSUBEFFECTIVEDATE) END) AS FROWINVALIDDATE,a.FSALERID,a.FSALEGROUPID");
			stringBuilder.AppendLine("FROM T_CRE_CUSTARCHIVES a ");
			stringBuilder.AppendLine(" LEFT join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID");
			stringBuilder.AppendLine(" LEFT join T_CRE_CUSTARCHIVESDETAIL d on b.FENTRYID = d.FENTRYID");
			stringBuilder.AppendLine(" LEFT join v_CRE_ITEMCLASSDOC c on b.FObjectId = c.FItemId");
			stringBuilder.AppendLine("WHERE a.FDOCUMENTSTATUS='C' AND b.FROWAUDITSTATUS='A'");
			list.Add(stringBuilder.ToString());
			stringBuilder = new StringBuilder();
			// Sums stored credit use per org and archive entry in the entry's currency. Amounts
			// already in that currency are added as they are; others are multiplied by the rate
			// for the org's rate type (type 1 when the org has none), or by 1 when no rate is
			// found. For example, 100 at rate 7 adds 700. The DISTINCT subquery stops duplicate
			// entry rows from multiplying the sum.
			stringBuilder.AppendLine($"INSERT INTO {recalBalanceTable}(FORGID,FOBJECTTYPE,FOBJECTID,FARCHIVEENTRYID,FCURRENCYID,FCREDITAMOUNT)");
			stringBuilder.AppendLine("SELECT tlist.FORGID,tlist.FOBJECTTYPE,tlist.FOBJECTID,tlist.FARCHIVEENTRYID,tlist.FCURRENCYID,");
			stringBuilder.AppendLine("		sum(case when t1.FCURRENCYID = tlist.FCURRENCYID then t1.FCREDITAMOUNT");
			stringBuilder.AppendLine("			else t1.FCREDITAMOUNT*isnull(t3.FEXCHANGERATE,1) end) as FCREDITAMOUNT");
			stringBuilder.AppendLine("	FROM T_CRE_CREDITUSEDETAIL  t1");
			stringBuilder.AppendLine($"	join (SELECT DISTINCT FORGID,FOBJECTTYPE,FOBJECTID,FARCHIVEENTRYID,FCURRENCYID FROM {clearUseTable}) tlist on t1.FORGID=tlist.FORGID and t1.FARCHIVEENTRYID=tlist.FARCHIVEENTRYID ");
			stringBuilder.AppendLine("	left join V_ORG_ORGRATETYPE t2 on t1.FORGID = t2.FORGID");
			stringBuilder.AppendLine($"	left join {"V_CRE_NEWRATE"} t3 on ISNULL(t2.FRATETYPEID,1) = t3.FRATETYPEID and t3.FCYFORID=t1.FCURRENCYID  and t3.FCYTOID=tlist.FCURRENCYID");
			stringBuilder.AppendLine("	GROUP BY tlist.FORGID,tlist.FOBJECTTYPE,tlist.FOBJECTID,tlist.FARCHIVEENTRYID,tlist.FCURRENCYID ");
			list.Add(stringBuilder.ToString());
			stringBuilder = new StringBuilder();
			// Stores the occupied amount before release. An entry with no usage rows gets NULL
			// here, because the ISNULL applies only when a row exists; the final query maps that
			// NULL to 0.
			stringBuilder.AppendLine($"UPDATE {clearUseTable} AS t SET (FBFCROCUPPYCREAMOUNT) = (");
			stringBuilder.AppendLine($"SELECT ISNULL(a.FCREDITAMOUNT,0) FROM {recalBalanceTable} a ");
			stringBuilder.AppendLine("WHERE  a.FORGID=t.FORGID and a.FARCHIVEENTRYID=t.FARCHIVEENTRYID ) ");
			list.Add(stringBuilder.ToString());
			stringBuilder = new StringBuilder();
			// The same currency-converted aggregation, over the recalculation's temp detail
			// limited to this RECALID, gives the occupied amount after release.
			stringBuilder.AppendLine($"INSERT INTO {bfClearUseTable}(FORGID,FOBJECTTYPE,FOBJECTID,FARCHIVEENTRYID,FCURRENCYID,FCREDITAMOUNT)");
			stringBuilder.AppendLine("SELECT tlist.FORGID,tlist.FOBJECTTYPE,tlist.FOBJECTID,tlist.FARCHIVEENTRYID,tlist.FCURRENCYID,");
			stringBuilder.AppendLine("		sum(case when t1.FCURRENCYID = tlist.FCURRENCYID then t1.FCREDITAMOUNT");
			stringBuilder.AppendLine("			else t1.FCREDITAMOUNT*isnull(t3.FEXCHANGERATE,1) end) as FCREDITAMOUNT");
			stringBuilder.AppendLine($"FROM {args.TempCreditDetail} t1");
			stringBuilder.AppendLine($"	join (SELECT DISTINCT FORGID,FOBJECTTYPE,FOBJECTID,FARCHIVEENTRYID,FCURRENCYID FROM {clearUseTable}) tlist on t1.FORGID=tlist.FORGID and t1.FARCHIVEENTRYID=tlist.FARCHIVEENTRYID ");
			stringBuilder.AppendLine("	left join V_ORG_ORGRATETYPE t2 on t1.FORGID = t2.FORGID");
			stringBuilder.AppendLine($"	left join {"V_CRE_NEWRATE"} t3 on ISNULL(t2.FRATETYPEID,1) = t3.FRATETYPEID and t3.FCYFORID=t1.FCURRENCYID  and t3.FCYTOID=tlist.FCURRENCYID");
			stringBuilder.AppendLine($"WHERE t1.FRECALID = '{recalId}' ");
			stringBuilder.AppendLine("	GROUP BY tlist.FORGID,tlist.FOBJECTTYPE,tlist.FOBJECTID,tlist.FARCHIVEENTRYID,tlist.FCURRENCYID ");
			list.Add(stringBuilder.ToString());
			stringBuilder = new StringBuilder();
			// Stores the after-release occupied amount, with the same NULL behaviour as the
			// before-release update.
			stringBuilder.AppendLine($"UPDATE {clearUseTable} AS t SET (FAFCROCUPPYCREAMOUNT) = (");
			stringBuilder.AppendLine($"SELECT ISNULL(a.FCREDITAMOUNT,0) FROM {bfClearUseTable} a ");
			stringBuilder.AppendLine("WHERE  a.FORGID=t.FORGID and a.FARCHIVEENTRYID=t.FARCHIVEENTRYID ) ");
			list.Add(stringBuilder.ToString());
			// Runs all five statements above in order before the report query reads the filled
			// table.
			DBUtils.ExecuteBatchWithTime(ctx, list, 100, 300);
			stringBuilder = new StringBuilder();
			// Balance is the credit amount minus the occupied amount, with NULL counted as 0,
			// computed both before and after release. For example, credit 1000 with 400 occupied
			// before and 250 after gives balances 600 and 750.
			stringBuilder.AppendLine("SELECT t.FORGID,t.FORGNAME,t.FDEPTID,t.FDEPTNAME,t.FCUSTOMERID,t.FCUSTNAME,t.FOBJECTTYPE,t.FOBJECTID,t.FCURRENCYID,t.FCURRENCYNAME,t.FCREDITSTATUS,t.FOBJECTNAME,t.FSALERNAME,t.FSALEGROUPNAME,");
			stringBuilder.AppendLine("t.FCREDITAMOUNT,t.FBFCROCUPPYCREAMOUNT,t.FBFCRBALANCECREAMOUNT,t.FAFCROCUPPYCREAMOUNT,t.FAFCRBALANCECREAMOUNT,t.FCHECKRULEID,t.FCHECKRULENAME,t.FROWINVALIDDATE,t.FEFFECTIVEDATE");
			stringBuilder.AppendLine("FROM (");
			stringBuilder.AppendLine("SELECT t1.FORGID,torg.FNAME AS FORGNAME,t1.FDEPTID,td.FNAME AS FDEPTNAME,t1.FCUSTOMERID,tcm.FNAME AS FCUSTNAME,t1.FOBJECTTYPE,t1.FOBJECTID,t1.FCURRENCYID,tc.FNAME AS FCURRENCYNAME,t1.FCREDITSTATUS,");
			stringBuilder.AppendLine("tsl.FNAME AS FSALERNAME,tsgl.FNAME AS FSALEGROUPNAME,");
			// The object name is picked by object type. Types not listed fall to t6, which is
			// joined only for BD_SaleGroup, so any other unlisted type gets a NULL name.
			stringBuilder.AppendLine($"        case when t1.FOBJECTTYPE = '{"BD_Customer"}' then t2.FNAME");
			stringBuilder.AppendLine($"             when t1.FOBJECTTYPE = '{"ORG_Organizations"}' then t3.FNAME");
			stringBuilder.AppendLine($"             when t1.FOBJECTTYPE = '{"BD_Department"}' then t4.FNAME");
			stringBuilder.AppendLine($"             when t1.FOBJECTTYPE = '{"BD_Saler"}' then t5.FNAME");
			stringBuilder.AppendLine($"             when t1.FOBJECTTYPE = '{"BD_GroupCustomer"}' then t7.FNAME");
			stringBuilder.AppendLine($"             when t1.FOBJECTTYPE = '{"BD_MATERIALGROUP"}' then t8.FNAME");
			stringBuilder.AppendLine($"             when t1.FOBJECTTYPE = '{"BD_MATERIAL"}' then t9.FNAME");
			stringBuilder.AppendLine("             else t6.FNAME  end as FOBJECTNAME,");
			stringBuilder.AppendLine("t1.FCREDITAMOUNT,ISNULL(t1.FBFCROCUPPYCREAMOUNT,0) AS FBFCROCUPPYCREAMOUNT,t1.FCREDITAMOUNT - ISNULL(t1.FBFCROCUPPYCREAMOUNT,0) as FBFCRBALANCECREAMOUNT,");
			stringBuilder.AppendLine("ISNULL(t1.FAFCROCUPPYCREAMOUNT,0) AS FAFCROCUPPYCREAMOUNT,t1.FCREDITAMOUNT - ISNULL(t1.FAFCROCUPPYCREAMOUNT,0) as FAFCRBALANCECREAMOUNT,");
			stringBuilder.AppendLine("t1.FCHECKRULEID,trule.FNAME AS FCHECKRULENAME,t1.FROWINVALIDDATE,t1.FEFFECTIVEDATE");
			stringBuilder.AppendLine($"FROM {clearUseTable} t1 ");
			// Names are taken in the user's locale (LCID). Each is a LEFT JOIN, so a missing
			// translation gives a NULL name and the row is still returned.
			stringBuilder.AppendLine("  LEFT  join T_ORG_ORGANIZATIONS_L torg on t1.FORGID=torg.FORGID and torg.FLOCALEID=" + ctx.UserLocale.LCID);
			stringBuilder.AppendLine("  LEFT  join T_BD_DEPARTMENT_L td on t1.FDEPTID=td.FDEPTID and td.FLOCALEID=" + ctx.UserLocale.LCID);
			stringBuilder.AppendLine("  LEFT  join T_BD_CUSTOMER_L tcm on t1.FCUSTOMERID=tcm.FCUSTID and tcm.FLOCALEID=" + ctx.UserLocale.LCID);
			stringBuilder.AppendLine("  LEFT  join T_BD_CURRENCY_L tc on t1.FCURRENCYID=tc.FCURRENCYID and tc.FLOCALEID=" + ctx.UserLocale.LCID);
			stringBuilder.AppendLine("  LEFT  join T_CRE_CHECKRULE_L trule on t1.FCHECKRULEID=trule.FID and trule.FLOCALEID=" + ctx.UserLocale.LCID);
			stringBuilder.AppendLine("  LEFT  join T_BD_OPERATORENTRY_L tsl on t1.FSALERID=tsl.FENTRYID and tsl.FLOCALEID=" + ctx.UserLocale.LCID);
			stringBuilder.AppendLine("  LEFT  join T_BD_OPERATORGROUPENTRY_L tsgl on t1.FSALEGROUPID=tsgl.FENTRYID and tsgl.FLOCALEID=" + ctx.UserLocale.LCID);
			stringBuilder.AppendLine($"    left join T_BD_CUSTOMER_L t2 on t1.FOBJECTTYPE = '{"BD_Customer"}' and t1.FOBJECTID=t2.FCUSTID and t2.FLOCALEID={ctx.UserLocale.LCID}");
			stringBuilder.AppendLine($"    left join T_ORG_ORGANIZATIONS_L t3 on t1.FOBJECTTYPE = '{"ORG_Organizations"}' and t1.FOBJECTID=t3.FORGID and t3.FLOCALEID={ctx.UserLocale.LCID}");
			stringBuilder.AppendLine($"    left join T_BD_DEPARTMENT_L t4 on t1.FOBJECTTYPE = '{"BD_Department"}' and t1.FOBJECTID=t4.FDEPTID and t4.FLOCALEID={ctx.UserLocale.LCID}");
			stringBuilder.AppendLine($"    left join V_BD_SALESMAN_L t5 on t1.FOBJECTTYPE = '{"BD_Saler"}' and t1.FOBJECTID=t5.FID and t5.FLOCALEID={ctx.UserLocale.LCID}");
			stringBuilder.AppendLine($"    left join T_BD_OPERATORGROUPENTRY_L t6 on t1.FOBJECTTYPE = '{"BD_SaleGroup"}' and t1.FOBJECTID=t6.FENTRYID and t6.FLOCALEID={ctx.UserLocale.LCID}");
			stringBuilder.AppendLine($"    left join T_BD_CUSTOMER_L t7 on t1.FOBJECTTYPE = '{"BD_GroupCustomer"}' and t1.FOBJECTID=t7.FCUSTID and t7.FLOCALEID={ctx.UserLocale.LCID}");
			stringBuilder.AppendLine($"    left join T_BD_MATERIALGROUP_L t8 on t1.FOBJECTTYPE = '{"BD_MATERIALGROUP"}' and t1.FOBJECTID=t8.FID and t8.FLOCALEID={ctx.UserLocale.LCID}");
			stringBuilder.AppendLine($"    left join T_BD_MATERIAL_L t9 on t1.FOBJECTTYPE = '{"BD_MATERIAL"}' and t1.FOBJECTID=t9.FMATERIALID and t9.FLOCALEID={ctx.UserLocale.LCID}");
			stringBuilder.AppendLine(") t ");
			stringBuilder.AppendLine("ORDER BY t.FORGNAME,t.FOBJECTTYPE,t.FOBJECTNAME");
			DynamicObjectCollection dataSource = DBUtils.ExecuteDynamicObject(ctx, stringBuilder.ToString());
			// The result has already been read into dataSource, so the temp tables can be dropped
			// before returning.
			DBUtils.DropSessionTemplateTable(ctx, clearUseTable);
			DBUtils.DropSessionTemplateTable(ctx, recalBalanceTable);
			DBUtils.DropSessionTemplateTable(ctx, bfClearUseTable);
			return dataSource;
		}

		/// <summary>
		/// 出信用释放单
		/// </summary>
		public CreditUseCleanMidResult ClearCreditBill(Context ctx, ReCalParam recalParam)
		{
			CreditUseCleanMidResult result = null;
			try
			{
				// Preparation runs before the session scope. If it throws, the finally block still
				// deletes the archive lock.
				CreditReCalArgs credictCalArgs = BeforeClearCreditUsePrepare(ctx, recalParam);
				// The recalculation temp tables are created, used by ExecClearSql and deleted
				// within this SessionScope.
				using (new SessionScope())
				{
					CreateReCalTempTable(ctx, credictCalArgs);
					result = ExecClearSql(credictCalArgs);
					DeleteReCalTempTable(ctx, credictCalArgs);
				}
				
				return result;
			}

			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Runs on both success and exception, removing the archive lock with an empty
				// string argument.
				DeleteCreditReCalArchiveLock(ctx, "");
			}
		}

		/// <summary>
		/// Produces a ReCalResult with one detail per bill form found in
		/// T_CRE_CLEANMIDCREUSEBILLINFO, optionally committing those rows first.
		/// </summary>
		public ReCalResult DoCleanCredit(Context ctx, ReCalParam recalparam)
		{
			ReCalResult result = new ReCalResult();
			try
			{
				ReCalResultDetail item = new ReCalResultDetail();
				// 进度条
				SetProcessData(ctx, "DoCleanCredit", 5, ResManager.LoadKDString("正在初始化信用单据。", "004114030007402", SubSystemType.SCM));

				// 1、导入中间表至数据表
				string sqlInsertBI;
				// Only when IsShowMidClearData is set are the mid rows copied, each stamped with
				// CleanDate. NOT EXISTS skips any row whose form id and entry id are already
				// stored, so repeating the run adds no duplicates.
				if (recalparam.IsShowMidClearData)
				{
					sqlInsertBI = string.Format(@"INSERT INTO T_CRE_CLEANCREUSEBILLINFO(FID,FBILLFORMID,FBILLID,FENTRYID,FCLEANDATE,FARCHIVEENTRYID,FBILLCREDITAMOUNT,FEXECCREDITAMOUNT,FCLOSECREDITAMOUNT,FORIENT,FBASEUNITQTY,FSETTLECREDITAMOUNT)
SELECT T.FID,T.FBILLFORMID,T.FBILLID,T.FENTRYID,{0},FARCHIVEENTRYID,FBILLCREDITAMOUNT,FEXECCREDITAMOUNT,FCLOSECREDITAMOUNT,FORIENT,FBASEUNITQTY,FSETTLECREDITAMOUNT
FROM T_CRE_CLEANMIDCREUSEBILLINFO T  
WHERE  NOT EXISTS (SELECT 1 FROM T_CRE_CLEANCREUSEBILLINFO WHERE FBILLFORMID = T.FBILLFORMID AND FENTRYID = T.FENTRYID)", recalparam.CleanDate.ToKSQlFormat());
					DBUtils.Execute(ctx, sqlInsertBI);

					// ReCalCredit is called with NeedReturnData turned off; its return value is
					// not used here.
					recalparam.NeedReturnData = false;
					ReCalCredit(ctx, recalparam);
				}

				// Counts distinct entry ids per form in the mid table. DEALCOUNT and SUCCESSCOUNT
				// are the same expression and FNOTE is a single space. This runs whether or not
				// the copy step ran.
				string selectSql = @"SELECT FBILLFORMID,COUNT(DISTINCT FENTRYID) as FDEALCOUNT,COUNT(DISTINCT FENTRYID) as FSUCCESSCOUNT,' ' as FNOTE FROM T_CRE_CLEANMIDCREUSEBILLINFO GROUP BY FBILLFORMID";
				// IsSuccess is set before the counts are read; an exception in reading goes to the
				// catch block and is rethrown.
				result.IsSuccess = true;
				using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, selectSql))
				{
					while (dataReader.Read())
					{
						// A new detail object is made per row, so each added item stays distinct.
						item = new ReCalResultDetail();
						item.BillFormId = DBReaderUtils.GetString(dataReader, "FBILLFORMID");
						item.Note = DBReaderUtils.GetString(dataReader, "FNOTE");
						item.DealCount = DBReaderUtils.GetValue<int>(dataReader, "FDEALCOUNT");
						item.SuccessCount = DBReaderUtils.GetValue<int>(dataReader, "FSUCCESSCOUNT");

						result.ResultDetails.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				// Logs under "CRE" with the exception source, then rethrows with the original
				// stack kept.
				Logger.Error("CRE", "CleanCredit:" + ex.Source, ex);
				throw;
			}

			return result;
		}

		public DynamicObjectCollection GetCleanDateList(Context ctx)
		{
			// GROUP BY returns each stored clean date once.
			string sql = @"SELECT FCLEANDATE FROM T_CRE_CLEANCREUSEBILLINFO GROUP BY FCLEANDATE";

			return DBUtils.ExecuteDynamicObject(ctx, sql);
		}

		public void deleteCleanCreBillInfoTb(ReCalParam recalparam,Context ctx)
		{
			// Removes every record whose clean date is on or after ReCalDate, not CleanDate. A
			// ReCalDate equal to a stored clean date removes that date's rows too.
			string sql = string.Format(@"DELETE FROM T_CRE_CLEANCREUSEBILLINFO WHERE FCLEANDATE>={0}", recalparam.ReCalDate.ToKSQlFormat());
			DBUtils.Execute(ctx, sql);
		}

		/// <summary>
		/// 信用异常检测
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		public Dictionary<int, CreCheckResult> DetectCreAnomal(CreCheckParam param)
		{
			// Each call creates a new CreditCheck and returns its result unchanged.
			CreditCheck CreditCheck = new CreditCheck();
			return CreditCheck.DetectCreAnomal(param);
		}
	}
}
