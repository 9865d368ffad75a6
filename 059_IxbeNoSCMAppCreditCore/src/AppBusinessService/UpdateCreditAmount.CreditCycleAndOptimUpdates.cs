/*
 * Gathers and validates credit-archive data for a credit update, sharing state through fields of
 * the partial UpdateCreditAmount class such as creditSysParam, creditArcheiveTmpTable, the id
 * lists and checkRuleDycol. Archive rows for each enabled control-object type are first written to
 * a temporary table; when any were written, matching temporary-archive entries are copied into a
 * second table keyed by the same archive entries. Two validators reject a bill whose credit
 * archive has lapsed: one queries the archives itself, the other reuses the preloaded
 * checkRuleDycol rows. The Optim methods start CreditService recalculations only when the
 * temporary table holds a row with the matching check flag set to '1'. Two final guards run the
 * frozen-object check for some update types and raise a confirmation prompt when an unaudited bill
 * no longer has an archive.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService
{
	public partial class UpdateCreditAmount : AbstractAppBusinessService
	{
		/// <summary>
		/// Returns the total of the counts reported by the per-type inserts; that total also
		/// decides whether the second, joined insert runs at all.
		/// </summary>
		private int InsertCreditArchivesDataToTmpTable(Context ctx, string creditArcheiveTmpTable, string billFormId, bool byOper)
		{
			int num = 0;
			// The control-object flags are independent, so several may be on and the temporary
			// table can then hold rows of several object types at once.
			if (this.creditSysParam.CtrlObjectCustomer)
			{
				int insertedCount = this.InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, byOper, "BD_Customer");
				num += insertedCount;
			}
			if (this.creditSysParam.CtrlObjectGroupCustomer)
			{
				int insertedCount = this.InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, byOper, "BD_GroupCustomer");
				num += insertedCount;
			}
			if (this.creditSysParam.CtrlObjectSaleDept)
			{
				int insertedCount = this.InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, byOper, "BD_Department");
				num += insertedCount;
			}
			if (this.creditSysParam.CtrlObjectSaleOrg)
			{
				int insertedCount = this.InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, byOper, "ORG_Organizations");
				num += insertedCount;
			}
			if (this.creditSysParam.CtrlObjectSaleGroup)
			{
				int insertedCount = this.InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, byOper, "BD_SaleGroup");
				num += insertedCount;
			}
			if (this.creditSysParam.CtrlObjectSaler)
			{
				int insertedCount = this.InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, byOper, "BD_Saler");
				num += insertedCount;
			}
			// Customer-material and customer-material-group control share one insert path, so it
			// runs once when either flag is on.
			if (this.creditSysParam.CtrlObjectCustMaterial || this.creditSysParam.CtrlObjectCustMaterialGroup)
			{
				int insertedCount = this.InsertMaterialCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, byOper);
				num += insertedCount;
			}
			// With zero inserted rows the join below would have nothing to match, so the statement
			// is skipped.
			if (num > 0)
			{
				// Copies the validity window, amounts and overdue limits of temporary-archive
				// entries onto the keys already collected, matching entry FSRCENTRYID to
				// FARCHIVEENTRYID and keeping only entries with status 'A' under headers with
				// document status 'C' and forbid status 'A'. The DISTINCT subquery collapses
				// repeated keys in the source table so each entry is copied once per key. The
				// target is the TmpcreditArcheiveTmpTable field, not the table passed in.
				string sql = string.Format("INSERT INTO {0}\r\n(\r\nFARCHIVEENTRYID,\r\nFCHECKRULEID,\r\nforgid,\r\nfdeptid,\r\nfctrlscope ,\r\nfobjecttype ,\r\nfobjectid ,\r\nfcreditstatus ,\r\nfcurrencyid ,\r\nFEffectiveDate ,\r\nFRowInvalidDate ,\r\nfcreditamount ,\r\nflimitamount ,\r\nfoverdays ,\r\nfoveramount\r\n)\r\nselect Bill.FARCHIVEENTRYID,\r\nBill.FCHECKRULEID,\r\nBill.forgid,\r\nBill.fdeptid,\r\nBill.fctrlscope ,\r\nBill.fobjecttype ,\r\nB.fobjectid ,\r\nB.fcreditstatus ,\r\nB.fcurrencyid ,\r\nB.FEffectiveDate ,\r\nB.FRowInvalidDate,\r\nB.fcreditamount ,\r\nB.flimitamount ,\r\nB.foverdays ,\r\nB.foveramount \r\nfrom T_CRE_TMPCUSTARCHIVES A\r\ninner join T_CRE_TMPCUSTARCHIVESENTRY B on A.FID = B.FID \r\ninner join (SELECT DISTINCT C.FARCHIVEENTRYID,C.FCHECKRULEID,C.forgid,C.fdeptid,C.fctrlscope,C.fobjecttype ,C.fobjectid FROM  {1} C) BILL on\r\n   B.FSRCENTRYID = Bill.FARCHIVEENTRYID\r\nwhere B.FROWAUDITSTATUS = 'A' AND A.FDOCUMENTSTATUS ='C' AND A.FFORBIDSTATUS = 'A' ", this.TmpcreditArcheiveTmpTable, creditArcheiveTmpTable);
				DBUtils.Execute(ctx, sql);
			}
			return num;
		}

		private void CheckCreditCycle(Context ctx, string billFormId, List<BillCreditInfo> lstAllBillCreditInfo)
		{
			// Receive bills skip the whole check when the parameter is set; the comparison uses
			// the BillFormId field rather than the billFormId argument.
			if (this.creditSysParam.RecNotCheckArchive && StringUtils.EqualsIgnoreCase(this.BillFormId, "AR_RECEIVEBILL"))
			{
				return;
			}
			// The same user locale is bound to all five name lookups, so object names come back in
			// one language.
			SqlParam[] parameters = new SqlParam[]
			{
				new SqlParam("@CustLCID", KDDbType.Int64, base.Context.UserLocale.LCID),
				new SqlParam("@SaleManLCID", KDDbType.Int64, base.Context.UserLocale.LCID),
				new SqlParam("@SaleGroupLCID", KDDbType.Int64, base.Context.UserLocale.LCID),
				new SqlParam("@DeptLCID", KDDbType.Int64, base.Context.UserLocale.LCID),
				new SqlParam("@OrgLCID", KDDbType.Int64, base.Context.UserLocale.LCID),
				new SqlParam("@BillFormId", KDDbType.String, billFormId),
				new SqlParam("@BTIdTable", KDDbType.udt_varchartable, this.lstBillTypeId.Distinct<string>().ToArray<string>()),
				new SqlParam("@BillTypeId", KDDbType.String, "8F7BFAF1AB0A4DCFBCE09A540F19C5C3"),
				new SqlParam("@CheckRuleId", KDDbType.String, 10147L.ToString()),
				new SqlParam("@BTIdCustT", KDDbType.udt_inttable, this.lstCustId.Distinct<long>().ToArray<long>()),
				new SqlParam("@BTIdCustGT", KDDbType.udt_inttable, this.lstGroupCustId.Distinct<long>().ToArray<long>()),
				new SqlParam("@BTIdSalerT", KDDbType.udt_inttable, this.lstSalerId.Distinct<long>().ToArray<long>()),
				new SqlParam("@BTIdSalerGT", KDDbType.udt_inttable, this.lstSaleGroupId.Distinct<long>().ToArray<long>()),
				new SqlParam("@BTIdDeptT", KDDbType.udt_inttable, this.lstSaleDeptId.Distinct<long>().ToArray<long>()),
				new SqlParam("@BTIdOrgT", KDDbType.udt_inttable, this.lstSaleOrgId.Distinct<long>().ToArray<long>())
			};
			// Each id list is deduplicated both for the bound array and for the cardinality hint,
			// e.g. lstCustId {5, 5, 7} binds {5, 7} with a hint of 2. The split call takes 2 as
			// its third argument for the string list and 1 for the integer lists.
			int num = this.lstBillTypeId.Distinct<string>().Count<string>();
			string text = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@BTIdTable,',',2)) ss)", num.ToString());
			int custCount = this.lstCustId.Distinct<long>().Count<long>();
			string custIdTable = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@BTIdCustT,',',1)) ss)", custCount.ToString());
			int groupCustCount = this.lstGroupCustId.Distinct<long>().Count<long>();
			string groupCustIdTable = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@BTIdCustGT,',',1)) ss)", groupCustCount.ToString());
			int salerCount = this.lstSalerId.Distinct<long>().Count<long>();
			string salerIdTable = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@BTIdSalerT,',',1)) ss)", salerCount.ToString());
			int saleGroupCount = this.lstSaleGroupId.Distinct<long>().Count<long>();
			string saleGroupIdTable = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@BTIdSalerGT,',',1)) ss)", saleGroupCount.ToString());
			int deptCount = this.lstSaleDeptId.Distinct<long>().Count<long>();
			string deptIdTable = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@BTIdDeptT,',',1)) ss)", deptCount.ToString());
			int orgCount = this.lstSaleOrgId.Distinct<long>().Count<long>();
			string orgIdTable = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@BTIdOrgT,',',1)) ss)", orgCount.ToString());
			// Selects archive entries with date checking on (FISCHECKDATE '1'), header status 'C'
			// and entry status 'A', whose rule belongs to this bill form with a listed or the
			// fixed bill type, or whose rule is the fixed rule id. Salers are filtered by
			// SaleMan.FSTAFFID, every other type by fobjectid. The left join to the detail table
			// yields one row per detail line, so an entry can repeat with different sub-periods.
			string sql = string.Format("\r\nSELECT DISTINCT B.FENTRYID,C.FSUBEFFECTIVEDATE,A.FISCHECKDATE,C.FSUBCHECKPERIOD,C.FSUBINVALIDDATE,C.FSUBEFFECTIVEDATE,\r\nISNULL(case when A.fobjecttype in ('BD_Customer','BD_GroupCustomer') THEN Cust_L.FNAME\r\nwhen A.fobjecttype='BD_Saler' THEN SaleMan_L.FNAME\r\nwhen A.fobjecttype='BD_SaleGroup' THEN SaleGroup_L.FNAME\r\nwhen A.fobjecttype='BD_Department' THEN Dept_L.FNAME\r\nwhen A.fobjecttype='ORG_Organizations' THEN Org_L.FNAME\r\nelse N' '\r\nend,N' ') ObjectName,A.fobjecttype,B.fobjectid,A.FOrgId,A.FDeptId,A.FID,A.FSalerId,A.FSaleGroupId,A.FCustomerId,A.FSalePersonId\r\nfrom T_CRE_CUSTARCHIVES A \r\nINNER JOIN T_CRE_CUSTARCHIVESENTRY B ON A.FID = B.FID \r\nLEFT JOIN T_CRE_CUSTARCHIVESDETAIL C ON B.FENTRYID = C.FENTRYID\r\nINNER JOIN T_CRE_CHECKRULEENTRY TCL ON B.FCHECKRULEID = TCL.FID\r\nLEFT JOIN T_BD_CUSTOMER Cust ON Cust.FMASTERID = B.FOBJECTID\r\nLEFT JOIN T_BD_CUSTOMER_L Cust_L ON Cust_L.FCUSTID = Cust.FCUSTID AND Cust_L.FLOCALEID = @CustLCID\r\nLEFT JOIN V_BD_SALESMAN SaleMan ON SaleMan.FMASTERID = B.FOBJECTID\r\nLEFT JOIN V_BD_SALESMAN_L SaleMan_L ON  SaleMan_L.FID = SaleMan.FID AND SaleMan_L.FLOCALEID = @SaleManLCID\r\nLEFT JOIN V_BD_SALEGROUP SaleGroup ON SaleGroup.FMASTERID = B.FOBJECTID\r\nLEFT JOIN V_BD_SALEGROUP_L SaleGroup_L ON SaleGroup_L.FENTRYID = SaleGroup.FENTRYID AND SaleGroup_L.FLOCALEID = @SaleGroupLCID\r\nLEFT JOIN T_BD_DEPARTMENT Dept ON Dept.FMASTERID = B.FOBJECTID\r\nLEFT JOIN T_BD_DEPARTMENT_L Dept_L  ON  Dept_L.FDEPTID = Dept.FDEPTID AND Dept_L.FLOCALEID = @DeptLCID\r\nLEFT JOIN T_ORG_ORGANIZATIONS_L Org_L  ON  Org_L.FORGID = B.fobjectid AND Org_L.FLOCALEID = @OrgLCID\r\nWHERE  A.FDOCUMENTSTATUS='C' AND A.FISCHECKDATE = '1' AND B.FROWAUDITSTATUS = 'A' AND ((TCL.FBILLFORMID=@BillFormId\r\n      AND ( TCL.fbilltypeid in {0} or TCL.fbilltypeid=@BillTypeId )) or B.fcheckruleid=@CheckRuleId )\r\n      AND ( (A.fobjecttype='BD_Customer' AND B.fobjectid in {1} )\r\n                OR (A.fobjecttype='BD_GroupCustomer' AND B.fobjectid in {2} )\r\n                OR (A.fobjecttype='BD_Saler' AND SaleMan.FSTAFFID in {3} )\r\n                OR (A.fobjecttype='BD_SaleGroup' AND B.fobjectid in {4} )\r\n                OR (A.fobjecttype='BD_Department' AND B.fobjectid in {5} )\r\n                OR (A.fobjecttype='ORG_Organizations' AND B.fobjectid in {6} )\r\n               )\r\n", new object[]
			{
				text,
				custIdTable,
				groupCustIdTable,
				salerIdTable,
				saleGroupIdTable,
				deptIdTable,
				orgIdTable
			});
			DynamicObjectCollection dynamicObjectCollection = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, parameters);
			this.CheckSameArchiveOfId(dynamicObjectCollection);
			foreach (BillCreditInfo bill in lstAllBillCreditInfo)
			{
				// Matches archive rows to the bill by object type and id (customer and group
				// customer both compare with CustId, salers with SalerId), requires the archive
				// org to equal the bill's sale org, and treats a zero dept, saler, sale group or
				// customer on the archive as unrestricted. For example, FDeptId 0 fits any bill,
				// while FDeptId 12 fits only a bill whose SaleDeptId is 12. The saler restriction
				// compares with SalerOperEntryId.
				List<DynamicObject> list = (from item in dynamicObjectCollection
				where ((item["fobjecttype"].ToString() == "BD_Customer" && item["fobjectid"].ToString() == bill.CustId.ToString())
					|| (item["fobjecttype"].ToString() == "BD_GroupCustomer" && item["fobjectid"].ToString() == bill.CustId.ToString())
					|| (item["fobjecttype"].ToString() == "BD_Saler" && item["fobjectid"].ToString() == bill.SalerId.ToString())
					|| (item["fobjecttype"].ToString() == "BD_SaleGroup" && item["fobjectid"].ToString() == bill.SaleGroupId.ToString())
					|| (item["fobjecttype"].ToString() == "BD_Department" && item["fobjectid"].ToString() == bill.SaleDeptId.ToString())
					|| (item["fobjecttype"].ToString() == "ORG_Organizations" && item["fobjectid"].ToString() == bill.SaleOrgId.ToString()))
					&& item["forgid"].ToString() == bill.SaleOrgId.ToString()
					&& (Convert.ToInt64(item["FDeptId"]) == 0L || Convert.ToInt64(item["FDeptId"]) == bill.SaleDeptId)
					&& (Convert.ToInt64(item["FSalerId"]) == 0L || Convert.ToInt64(item["FSalerId"]) == bill.SalerOperEntryId)
					&& (Convert.ToInt64(item["FSaleGroupId"]) == 0L || Convert.ToInt64(item["FSaleGroupId"]) == bill.SaleGroupId)
					&& (Convert.ToInt64(item["FCustomerId"]) == 0L || Convert.ToInt64(item["FCustomerId"]) == bill.CustId)
				select item).ToList<DynamicObject>();
				if (list.Count > 0)
				{
					// Detail rows repeat entry ids, so each archive entry is validated once.
					List<long> distinctArchiveEntryIds = new List<long>();
					foreach (DynamicObject archiveRow in list)
					{
						long entryId = Convert.ToInt64(archiveRow["FENTRYID"]);
						if (!distinctArchiveEntryIds.Contains(entryId))
						{
							distinctArchiveEntryIds.Add(entryId);
						}
					}
					foreach (long archiveEntryId in distinctArchiveEntryIds)
					{
						// Looks for a temporary-archive entry sourced from this archive entry
						// whose window touches the bill's day: effective on or before the end of
						// that day and invalid on or after its start. A bill dated the 10th at
						// 15:00 thus matches an entry effective the 10th at 20:00. Any such row
						// lets the bill pass without the period test.
						sql = string.Format("SELECT DISTINCT B.FSRCENTRYID, B.FEFFECTIVEDATE,B.FROWINVALIDDATE,A.fobjecttype,B.fobjectid,A.FOrgId,A.FDeptId\r\n    from T_CRE_TMPCUSTARCHIVES A \r\n    INNER JOIN T_CRE_TMPCUSTARCHIVESENTRY B ON A.FID = B.FID \r\n    WHERE  B.FROWAUDITSTATUS = 'A' AND A.FFORBIDSTATUS = 'A'\r\n          AND  B.FSRCENTRYID = {0} AND B.FEFFECTIVEDATE<={1} AND B.FROWINVALIDDATE>={2}", new object[]
						{
							archiveEntryId,
							DateTimeFormatUtils.ToKSQlFormat(new DateTime?(DateTimeFormatUtils.EndDateTimeOfDay(bill.Date))),
							DateTimeFormatUtils.ToKSQlFormat(new DateTime?(DateTimeFormatUtils.BeginDateTimeOfDay(bill.Date)))
						});
						DynamicObjectCollection tempEntryRows = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, new SqlParam[0]);
						if (ObjectUtils.IsNullOrEmpty(tempEntryRows) || tempEntryRows.Count <= 0)
						{
							long currentEntryId = archiveEntryId;
							IEnumerable<DynamicObject> source = from p in list
							where Convert.ToInt64(p["FENTRYID"]) == currentEntryId
							select p;
							// The bill passes when any detail row for the entry has its
							// sub-effective date no later than the bill date and that date plus
							// the check period in days no earlier. With an effective date of 1
							// March 00:00 and a period of 30, a bill at 31 March 00:00 passes,
							// while one at 31 March 10:00 fails because full date-times are
							// compared.
							bool withinCheckPeriod = false;
							foreach (DynamicObject dynamicObject in source)
							{
								DateTime t = Convert.ToDateTime(dynamicObject["FSUBEFFECTIVEDATE"]);
								int period = Convert.ToInt32(dynamicObject["FSUBCHECKPERIOD"]);
								if (t.CompareTo(bill.Date) <= 0 && t.AddDays((double)period).CompareTo(bill.Date) >= 0)
								{
									withinCheckPeriod = true;
									break;
								}
							}
							if (!withinCheckPeriod)
							{
								// The name is read separately by entry id and wrapped in 【】 for
								// the message.
								string objectName = this.GetObjectName(ctx, archiveEntryId);
								string quotedObjectName = string.Format("【{0}】", objectName);
								// Throwing stops the loop at the first lapsed archive, so the
								// remaining bills and entries are not checked.
								throw new KDBusinessException("", string.Format(ResManager.LoadKDString("信用对象{0}，信用档案已失效，请在信用管理-信用档案中重新设置有效期", "004114030007965", SubSystemType.SCM, new object[0]), quotedObjectName));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies the same lapse rule as CheckCreditCycle, but takes archive entries from each
		/// bill's LstObjectAmount and rule rows from the in-memory checkRuleDycol instead of
		/// running the large archive query.
		/// </summary>
		private void NewCheckCreditCycle(Context ctx, string billFormId, List<BillCreditInfo> lstAllBillCreditInfo)
		{
			if (this.creditSysParam.RecNotCheckArchive && StringUtils.EqualsIgnoreCase(this.BillFormId, "AR_RECEIVEBILL"))
			{
				return;
			}
			foreach (BillCreditInfo bill in lstAllBillCreditInfo)
			{
				foreach (BillCreditObjectAmount obj in bill.LstObjectAmount)
				{
					long archiveEntryId = obj.FArchiveEntryId;
					// The query is lazy: Count and the foreach below each rescan checkRuleDycol.
					// Only rows with FISCHECKDATE '1' are kept.
					var source = from p in this.checkRuleDycol
					where Convert.ToInt64(p["FARCHIVEENTRYID"]) == archiveEntryId && Convert.ToString(p["FISCHECKDATE"]) == "1"
					select new
					{
						ArchiveEntryId = Convert.ToInt64(p["FARCHIVEENTRYID"]),
						FEffectiveDate = p["FEFFECTIVEDATE"],
						FCheckPeriod = p["FCHECKPERIOD"]
					};
					// An entry with no such row has date checking off and is skipped.
					if (!ObjectUtils.IsNullOrEmpty(source) && source.Count() > 0)
					{
						// Uses the same window lookup as in CheckCreditCycle; a temporary entry
						// covering the bill's day makes the period test unnecessary.
						string text = string.Format("SELECT DISTINCT B.FSRCENTRYID, B.FEFFECTIVEDATE,B.FROWINVALIDDATE,A.fobjecttype,B.fobjectid,A.FOrgId,A.FDeptId\r\nfrom T_CRE_TMPCUSTARCHIVES A \r\nINNER JOIN T_CRE_TMPCUSTARCHIVESENTRY B ON A.FID = B.FID \r\nWHERE  B.FROWAUDITSTATUS = 'A' AND A.FFORBIDSTATUS = 'A'\r\n      AND  B.FSRCENTRYID = {0} AND B.FEFFECTIVEDATE<={1} AND B.FROWINVALIDDATE>={2}", new object[]
						{
							archiveEntryId,
							DateTimeFormatUtils.ToKSQlFormat(new DateTime?(DateTimeFormatUtils.EndDateTimeOfDay(bill.Date))),
							DateTimeFormatUtils.ToKSQlFormat(new DateTime?(DateTimeFormatUtils.BeginDateTimeOfDay(bill.Date)))
						});
						DynamicObjectCollection dynamicObjectCollection = DBUtils.ExecuteDynamicObject(ctx, text, null, null, CommandType.Text, new SqlParam[0]);
						if (ObjectUtils.IsNullOrEmpty(dynamicObjectCollection) || dynamicObjectCollection.Count <= 0)
						{
							bool checkPeriodCovers = false;
							foreach (var current in source)
							{
								DateTime t = Convert.ToDateTime(current.FEffectiveDate);
								int num = Convert.ToInt32(current.FCheckPeriod);
								// Here the period comes from the rule row's FCHECKPERIOD rather
								// than from archive detail lines; the inclusive date-time
								// comparison is the same.
								if (t.CompareTo(bill.Date) <= 0 && t.AddDays((double)num).CompareTo(bill.Date) >= 0)
								{
									checkPeriodCovers = true;
									break;
								}
							}
							if (!checkPeriodCovers)
							{
								string objectName = this.GetObjectName(ctx, archiveEntryId);
								string bracketedObjectName = string.Format("【{0}】", objectName);
								throw new KDBusinessException("", string.Format(ResManager.LoadKDString("信用对象{0}，信用档案已失效，请在信用管理-信用档案中重新设置有效期", "004114030007965", SubSystemType.SCM, new object[0]), bracketedObjectName));
							}
						}
					}
				}
			}
		}

		private string GetObjectName(Context ctx, long archiveEntryId)
		{
			// The left join keeps the entry row even when no localized name exists for the user's
			// locale.
			string sql = string.Format("SELECT T2.FNAME  \r\n FROM T_CRE_CUSTARCHIVESENTRY T1\r\n LEFT JOIN V_CRE_ITEMCLASSDOC_L T2 ON T1.FOBJECTID = T2.FITEMID AND T2.FLOCALEID = {0}\r\n WHERE T1.FENTRYID = {1}", ctx.UserLocale.LCID, archiveEntryId);
			return DBUtils.ExecuteScalar<string>(ctx, sql, "", null);
		}

		private void OptimUpdateCreditOccupyAmount(Context ctx, UpdateCreditArgs args)
		{
			// Occupied-amount recalculation runs only if some temporary-table row checks credit
			// amount or credit rate.
			if (this.GetHaveCheckingItem(this.creditArcheiveTmpTable, "fcheckcreditamount", "1") || this.GetHaveCheckingItem(this.creditArcheiveTmpTable, "fcheckcreditrate", "1"))
			{
				CreditService creditService = new CreditService();
				creditService.UpdateCreditOccupyAmount(ctx, args);
			}
		}

		private void OptimUpdateCreditOverDays(Context ctx, UpdateCreditArgs args)
		{
			// Overdue-days recalculation runs only if some row checks overdue days.
			if (this.GetHaveCheckingItem(this.creditArcheiveTmpTable, "fcheckoverdays", "1"))
			{
				CreditService creditService = new CreditService();
				creditService.UpdateCreditOverDays(ctx, args);
			}
		}

		private void OptimUpdateCreditOverData(Context ctx, UpdateCreditArgs args)
		{
			CreditService creditService = new CreditService();
			bool checksOverAmount = this.GetHaveCheckingItem(this.creditArcheiveTmpTable, "fcheckoveramount", "1");
			bool checksOverRate = this.GetHaveCheckingItem(this.creditArcheiveTmpTable, "fcheckoverrate", "1");
			// Overdue amount is recalculated for either flag, but the total receivable amount only
			// when the overdue rate is checked.
			if (checksOverAmount || checksOverRate)
			{
				creditService.UpdateCreditOverAmount(ctx, args);
			}
			if (checksOverRate)
			{
				creditService.UpdateCreditTotalArAmount(ctx, args);
			}
		}

		private void ValidCreditBillInfo()
		{
			// The frozen-object check runs only for update types "0" and "3", and is skipped when
			// the call returns from a special-approval or warning-tip interaction.
			if (this.ServerConfig.UpdateType == "0" || 
				this.ServerConfig.UpdateType == "3")
			{
				if (!this.IsSpecialApproveReturn && !this.IsWarningTipsReturn)
				{
					this.CheckIsUsedFreezeObject();
				}
			}
		}

		/// <summary>
		/// 检查是否单据未审核不存在信用档案数据
		/// </summary>
		/// <param name="lstAllBillCreditInfo">信用更新集合</param>
		private void CheckUnAuditHaveArchives(List<BillCreditInfo> lstAllBillCreditInfo)
		{
			if (this.IsUnAuditNotHaveArchivesData(lstAllBillCreditInfo))
			{
				// Raises an interaction bound to CreditUnAuditNotHaveArchiveSponsor, which asks
				// the user to confirm continuing and reminds them to recalculate credit after
				// re-auditing. The prompt is marked as supported on mobile.
				throw new KDInteractionException(this.Option, CreditUnAuditNotHaveArchiveSponsor){InteractionContext={
						Context = base.Context,
						SupportMobile = true,
						SimpleMessage = ResManager.LoadKDString("该单据更新过信用，但现在找不到对应的信用档案，反审核修改重新审核后，请进行信用重算，是否继续？", "004114030008935", SubSystemType.SCM, new object[0])
					}};
			}
		}
	}
}
