/*
 * Reports inventory balance entries of one accounting period whose quantity and amount look
 * inconsistent, optionally with their expense lines and one total row per group.
 * BuilderReportSqlAndTempTable drives it: InitPara loads the custom filter into properties,
 * InsertSubTotal and InsertExpense fill a first session table, UpdateAdjBillInfo links adjustment
 * bills, InsertException and InsertSum fill a second table with matching rows and totals, and
 * TurnTempleDataToTable writes the result table. ORDERNO marks each row: 2 a balance entry, 3 one
 * of its expense lines, 4 a group total. InitPara must run before the other steps because they
 * read the properties it sets.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.Contracts;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Parameters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
namespace IxbeNo.FIN.HS.App.Report
{
	/// <summary>
	/// Report plug-in built on AbstratCostReport. Its public overrides are the entry points, and
	/// the private methods below are the build steps and helpers they use.
	/// </summary>
	[Description("异常余额汇总报表服务端插件插件")]
	public class HSExceptionReport : AbstratCostReport
	{
		/// <summary>
		/// Localized total label. InsertSumDataByField appends it to the group label of each
		/// ORDERNO 4 row. It is reloaded from resources on every access.
		/// </summary>
		private string strTotal
		{
			get
			{
				return ResManager.LoadKDString("总计", "003203000001747", SubSystemType.FI, new object[0]);
			}
		}
		/// <summary>
		/// Localized subtotal label. It is written into FEXPENSENAME of the ORDERNO 2 rows, so an
		/// entry reads as the subtotal of its expense lines. The layout-0 branch of InsertSubTotal
		/// loads the same resource directly.
		/// </summary>
		private string strSum
		{
			get
			{
				return ResManager.LoadKDString("小计", "003203000001738", SubSystemType.FI, new object[0]);
			}
		}
		/// <summary>
		/// Period coordinates that InitPara copies from the base class. InsertException stamps
		/// their system, organization and policy IDs into every row, so the total queries can group
		/// by them.
		/// </summary>
		protected CalDimension CalDimen
		{
			get;
			set;
		}
		/// <summary>
		/// Whether expense lines (ORDERNO 3) are built and shown. Only InitPara sets it, from
		/// CHXEXPENSE, so until a build has run on this instance it is false. GetReportHeaders
		/// reads it.
		/// </summary>
		protected bool ChxExpense
		{
			get;
			set;
		}
		/// <summary>
		/// ID of the accounting run for the chosen period, from CommonFunction.GetAcctgID.
		/// GetCustomerFilterString matches it against the balance header FID, and UpdateAdjBillInfo
		/// matches it against the adjustment bill FACCTGID.
		/// </summary>
		protected long AcctgId
		{
			get;
			set;
		}
		protected int UseTable
		{
			get;
			set;
		}
		/// <summary>
		/// Dimension layout taken from the DispalyDimType filter field. Value 0 reads the
		/// T_HS_Balance tables, which have a single stock dimension. Any other value reads the
		/// T_HS_InivBalance tables, which have separate accounting and inventory dimensions.
		/// UpdateAdjBillInfo adds its extra merge only for exactly 1.
		/// </summary>
		protected int DispalyDimType
		{
			get;
			set;
		}
		/// <summary>
		/// Chooses the anomaly rule. True (EXCEPTRADIOGROUP "1") keeps rows with nonzero quantity
		/// and zero amount, or with quantity and amount of opposite sign. False keeps rows with
		/// zero quantity and nonzero amount.
		/// </summary>
		protected bool DisplayZeroAmount
		{
			get;
			set;
		}
		/// <summary>
		/// Name of the auxiliary-property table that TurnTempleDataToTable builds when no shared
		/// cache exists. InitPara clears it, and BuilderReportSqlAndTempTable drops the table at
		/// the end when the name is not blank.
		/// </summary>
		private string assiPropSpliteTable
		{
			get;
			set;
		}
		/// <summary>
		/// Ties each displayed number column to a precision column in the result table: FQty to
		/// FQTYDIGITS, FPrice to FPRICEDIGITS, FAmount to FDIGITS. TurnTempleDataToTable writes
		/// those precision columns, so the names here and there must stay in step.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			List<DecimalControlField> list = new List<DecimalControlField>();
			DecimalControlField item = new DecimalControlField
			{
				ByDecimalControlFieldName = "FQty",
				DecimalControlFieldName = "FQTYDIGITS"
			};
			DecimalControlField priceDigitsField = new DecimalControlField
			{
				ByDecimalControlFieldName = "FPrice",
				DecimalControlFieldName = "FPRICEDIGITS"
			};
			DecimalControlField amountDigitsField = new DecimalControlField
			{
				ByDecimalControlFieldName = "FAmount",
				DecimalControlFieldName = "FDIGITS"
			};
			list.Add(item);
			list.Add(priceDigitsField);
			list.Add(amountDigitsField);
			base.ReportProperty.DecimalControlFieldList = list;
		}
		/// <summary>
		/// Registers with the base class the eight balance tables (plain and expense, header and
		/// entry, for both layouts), each flagged true. InsertSubTotal and InsertExpense resolve
		/// these names through base.GetTable(name, true) instead of using them literally.
		/// </summary>
		protected override List<Tuple<string, bool?>> AddNeedSplitTable()
		{
			return new List<Tuple<string, bool?>>
			{
				new Tuple<string, bool?>("T_HS_Balance", true),
				new Tuple<string, bool?>("T_HS_BalanceExp", true),
				new Tuple<string, bool?>("T_HS_BalanceEntry", true),
				new Tuple<string, bool?>("T_HS_BalanceExpEntry", true),
				new Tuple<string, bool?>("T_HS_InivBalance", true),
				new Tuple<string, bool?>("T_HS_InivBalanceExp", true),
				new Tuple<string, bool?>("T_HS_InivBalanceEntry", true),
				new Tuple<string, bool?>("T_HS_InivBalanceExpEntry", true)
			};
		}
		/// <summary>
		/// Tells two callers apart by looking at the stack. If the direct caller's type is named
		/// AbstractSysReportServicePlugIn, the expense number and name columns are removed from the
		/// filter's column info unless ChxExpense is set, and the base header is returned. Any
		/// other caller gets the fixed header built below.
		/// </summary>
		public override ReportHeader GetReportHeaders(IRptParams filter)
		{
			// Frame 1 is the method that called GetReportHeaders. Its ReflectedType name is
			// compared as a plain string, so a caller with any other type name takes the
			// fixed-header branch.
			StackTrace stackTrace = new StackTrace();
			StackFrame frame = stackTrace.GetFrame(1);
			MethodBase method = frame.GetMethod();
			string a = method.ReflectedType.Name;
			if (a == "AbstractSysReportServicePlugIn")
			{
				// Keys are compared without regard to case. If only one of the two expense columns
				// is present, only that one is removed.
				if (filter.FilterParameter.ColumnInfo != null && !this.ChxExpense)
				{
					ColumnField columnField = (from o in filter.FilterParameter.ColumnInfo
					where o.Key.Equals("FEXPENSENO", StringComparison.OrdinalIgnoreCase)
					select o).FirstOrDefault<ColumnField>();
					ColumnField expenseNameColumn = (from o in filter.FilterParameter.ColumnInfo
					where o.Key.Equals("FEXPENSENAME", StringComparison.OrdinalIgnoreCase)
					select o).FirstOrDefault<ColumnField>();
					if (columnField != null)
					{
						filter.FilterParameter.ColumnInfo.Remove(columnField);
					}
					if (expenseNameColumn != null)
					{
						filter.FilterParameter.ColumnInfo.Remove(expenseNameColumn);
					}
				}
				return base.GetReportHeaders(filter);
			}
			// These keys match the column names that TurnTempleDataToTable selects into the result
			// table, such as FBOMId, FAidPropertyName and FSTOCKPLACENAME.
			ReportHeader reportHeader = new ReportHeader();
			reportHeader.AddChild("FMaterialNo", new LocaleValue(ResManager.LoadKDString("物料编码", "003203000001204", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			reportHeader.AddChild("FMaterialName", new LocaleValue(ResManager.LoadKDString("物料名称", "003203000001207", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			reportHeader.AddChild("FBOMId", new LocaleValue(ResManager.LoadKDString("BOM版本", "003041000010496", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			reportHeader.AddChild("FAidPropertyName", new LocaleValue(ResManager.LoadKDString("辅助属性", "003203000001228", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			reportHeader.AddChild("FMODEL", new LocaleValue(ResManager.LoadKDString("规格型号", "003203000001210", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			reportHeader.AddChild("FPlanTrack", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "003203000001222", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			reportHeader.AddChild("FBatch", new LocaleValue(ResManager.LoadKDString("批号", "003203000001216", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			reportHeader.AddChild("FMATERTYPE", new LocaleValue(ResManager.LoadKDString("存货类别", "003041000011023", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			reportHeader.AddChild("FMATERIALGROUP", new LocaleValue(ResManager.LoadKDString("物料分组", "003203000017520", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			reportHeader.AddChild("FStockOrgName", new LocaleValue(ResManager.LoadKDString("库存组织", "003203000001234", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			reportHeader.AddChild("FSTOCKNO", new LocaleValue(ResManager.LoadKDString("仓库编码", "003203000022643", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			reportHeader.AddChild("FStockName", new LocaleValue(ResManager.LoadKDString("仓库", "003203000001237", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			reportHeader.AddChild("FSTOCKPLACENAME", new LocaleValue(ResManager.LoadKDString("仓位", "003203000001240", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			reportHeader.AddChild("FAcctgRangeNO", new LocaleValue(ResManager.LoadKDString("核算范围编码", "003203000001291", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			reportHeader.AddChild("FAcctgRangeName", new LocaleValue(ResManager.LoadKDString("核算范围名称", "003203000001246", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			DynamicObject customFilter = filter.FilterParameter.CustomFilter;
			// The expense columns are added only when a custom filter exists and ChxExpense is
			// true. They sit between the range name and the unit.
			if (customFilter != null && this.ChxExpense)
			{
				reportHeader.AddChild("FExpenseNo", new LocaleValue(ResManager.LoadKDString("费用项目编码", "003203000001294", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
				reportHeader.AddChild("FExpenseName", new LocaleValue(ResManager.LoadKDString("费用项目名称", "003203000001273", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			}
			reportHeader.AddChild("FUnit", new LocaleValue(ResManager.LoadKDString("基本单位", "003203000001213", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			// The three numeric columns are declared as decimal with the extra true flag, unlike
			// the text columns. Initialize maps their rounding to the precision columns.
			reportHeader.AddChild("FQty", new LocaleValue(ResManager.LoadKDString("数量", "003041000000457", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
			reportHeader.AddChild("FPrice", new LocaleValue(ResManager.LoadKDString("单价", "003041000000460", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
			reportHeader.AddChild("FAmount", new LocaleValue(ResManager.LoadKDString("金额", "003041000000463", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
			reportHeader.AddChild("FAdjustmentBillNo", new LocaleValue(ResManager.LoadKDString("成本调整单号", "003203000001297", SubSystemType.FI, new object[0]), base.Context.UserLocale.LCID));
			return reportHeader;
		}
		/// <summary>
		/// Returns null, so no titles, unless a custom filter with a nonzero ACCTGSYSTEMID_Id is
		/// present. The system, organization and policy fields are then cast to DynamicObject and
		/// read with no null check, so they must be filled whenever a system is chosen.
		/// </summary>
		public override ReportTitles GetReportTitles(IRptParams filter)
		{
			ReportTitles result = null;
			if (filter != null && filter.FilterParameter.CustomFilter != null && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0L)
			{
				DynamicObject customFilter = filter.FilterParameter.CustomFilter;
				int year = Convert.ToInt32(customFilter["Year"]);
				int period = Convert.ToInt32(customFilter["Period"]);
				result = new ReportTitles();
				result.AddTitle("FAcctSysName", (customFilter["ACCTGSYSTEMID"] as DynamicObject)["Name"].ToString());
				result.AddTitle("FAcctOrgName", (customFilter["ACCTGORGID"] as DynamicObject)["Name"].ToString());
				result.AddTitle("FACCTPOLICYNAME", (customFilter["ACCTPOLICYID"] as DynamicObject)["Name"].ToString());
				// When no currency is chosen, the accounting policy's currency ID is looked up and
				// its name is read in the user's locale.
				if (customFilter["FCURRENCYID"] != null)
				{
					result.AddTitle("FCURRENCYID", (customFilter["FCURRENCYID"] as DynamicObject)["Name"].ToString());
				}
				else
				{
					long currencyIDByAcctPolicy = CommonFunction.GetCurrencyIDByAcctPolicy(base.Context, Convert.ToInt64(customFilter["ACCTPOLICYID_ID"]));
					string cmdText = string.Format("select FName from {2} curl where curl.FLOCALEID = {1} and FCURRENCYID = {0}", currencyIDByAcctPolicy, base.Context.UserLocale.LCID, "T_BD_CURRENCY_L");
					result.AddTitle("FCURRENCYID", DBUtils.ExecuteScalar<string>(base.Context, cmdText, "", null));
				}
				// The year and period go into positions {0} and {1} of the localized period
				// pattern.
				result.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期", "003041000000448", SubSystemType.FI, new object[0]), year, period));
			}
			return result;
		}
		/// <summary>
		/// Does nothing beyond the base work unless a nonzero accounting system is chosen. Order
		/// matters: entries, then adjustment links, then the expense rows that copy those links.
		/// Next come filtering into the second table, totals over the filtered rows, the final
		/// select and the fix-up of the result table. Last, both session tables and any auxiliary
		/// table are dropped.
		/// </summary>
		public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
		{
			base.BuilderReportSqlAndTempTable(filter, tableName);
			if (filter.FilterParameter != null && filter.FilterParameter.CustomFilter != null && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0L)
			{
				// InitPara reads the period fields of the base class, so it runs after the base
				// call.
				this.InitPara(filter);
				DynamicObject customFilter = filter.FilterParameter.CustomFilter;
				// Both session tables are created and dropped inside this one SessionScope.
				using (new SessionScope())
				{
					// First-stage table: one row per balance entry (ORDERNO 2), later joined by
					// the entry's expense lines (ORDERNO 3).
					string exceptTableSql = this.CreateExceptTempTable();
					string text = DBUtils.CreateSessionTemplateTable(base.Context, "TM_HS_ExceptionData", exceptTableSql);
					this.InsertSubTotal(filter, text);
					// Runs before InsertExpense because expense rows copy FADJUSTMENTBILLID from
					// their entry row. The CHXNoAdjustBill filter in InsertException then treats
					// an entry and its expense lines the same way.
					this.UpdateAdjBillInfo(text);
					if (this.ChxExpense)
					{
						this.InsertExpense(filter, text);
					}
					CommonFunction.GetAnalyzeTableStat(base.Context, text);
					// Second-stage table. Besides the first table's data it has FUnit and the
					// system, organization and policy IDs.
					string exceptionTableSql = this.CreateExceptionTableSql();
					string exceptionTable = DBUtils.CreateSessionTemplateTable(base.Context, "TM_HS_ExceptionTempData", exceptionTableSql);
					// Only rows that meet the anomaly rules are copied, so the totals InsertSum
					// adds cover just those rows.
					this.InsertException(exceptionTable, text, customFilter, filter);
					this.InsertSum(filter, exceptionTable, customFilter);
					CommonFunction.GetAnalyzeTableStat(base.Context, exceptionTable);
					// The user's price and amount precision become the FPRICEDIGITS and FDIGITS
					// columns of every result row.
					this.TurnTempleDataToTable(filter, text, exceptionTable, tableName, base.UserPriceDigit, base.UserAmountDigit);
					// Runs on the final result table, so it must come after that table has been
					// filled.
					this.AfterCreateExceptTempTable(tableName);
					DBUtils.DropSessionTemplateTable(base.Context, exceptionTable);
					DBUtils.DropSessionTemplateTable(base.Context, text);
					// Only a table built because no shared cache existed leaves a name here.
					if (!string.IsNullOrWhiteSpace(this.assiPropSpliteTable))
					{
						CommonFunction.DropTempTable(base.Context, this.assiPropSpliteTable, true);
					}
				}
			}
		}
		/// <summary>
		/// Only total rows (ORDERNO 4) feed the grid's own sum of FQty and FAmount. Entry rows are
		/// therefore not counted next to the totals that already contain them. As a side effect,
		/// the method writes SumFilter on the filter it is given.
		/// </summary>
		public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
		{
			filter.SumFilter = " ORDERNO = '4' ";
			return new List<SummaryField>
			{
				new SummaryField("FQty", BOSEnums.Enu_SummaryType.SUM),
				new SummaryField("FAmount", BOSEnums.Enu_SummaryType.SUM)
			};
		}
		/// <summary>
		/// Resets per-run state and reads the custom filter. The period fields come from the base
		/// class. AcctgId comes from CommonFunction.GetAcctgID for that system, organization,
		/// policy, year and period.
		/// </summary>
		private void InitPara(IRptParams filterParams)
		{
			this.assiPropSpliteTable = string.Empty;
			DynamicObject customFilter = filterParams.FilterParameter.CustomFilter;
			this.ChxExpense = Convert.ToBoolean(customFilter["CHXEXPENSE"]);
			this.DispalyDimType = Convert.ToInt32(customFilter["DispalyDimType"]);
			this.UseTable = -1;
			// Only the string "1" selects the opposite-sign rule. Null or any other value selects
			// the zero-quantity rule.
			if (Convert.ToString(customFilter["EXCEPTRADIOGROUP"]) == "1")
			{
				this.DisplayZeroAmount = true;
			}
			else
			{
				this.DisplayZeroAmount = false;
			}
			this.CalDimen = new CalDimension
			{
				AcctSystemId = base.AcctgSystemId,
				AcctOrgId = base.AcctgOrgId,
				AcctPolicyId = base.AcctPolicyId,
				CurYear = base.Year,
				CurPeriod = base.Period,
				CurrencyId = base.LocalCurrencyId
			};
			this.AcctgId = CommonFunction.GetAcctgID(base.Context, this.CalDimen.AcctSystemId, this.CalDimen.AcctOrgId, this.CalDimen.AcctPolicyId, this.CalDimen.CurYear, this.CalDimen.CurPeriod);
		}
		/// <summary>
		/// Writes the result table with one SELECT INTO from the exception table. It joins unit,
		/// unit name and BOM for display and adds the precision columns. It joins
		/// auxiliary-property columns when the user filter needs them, keeps rows by ORDERNO and
		/// appends the user's filter string. The sequence column from KSQL_SEQ orders rows by group
		/// field, dimension ID, detail ID and ORDERNO.
		/// </summary>
		private void TurnTempleDataToTable(IRptParams filter, string tempTableName, string sumTable, string tableName, int priceDigits, int digits)
		{
			DynamicObject customFilter = filter.FilterParameter.CustomFilter;
			FlexParameters extendParams = new FlexParameters("", 1);
			// Both helpers get the exception table, an ID column and the matching name column:
			// auxiliary property with FlexParameters type 1, stock place with type 2. They are
			// called before the select below reads FAidPropertyName and FSTOCKPLACENAME.
			CommonFunction.GetAuxPropShowValueUseCache(base.Context, extendParams, sumTable, "FAidPropertyId", "FAidPropertyName");
			FlexParameters stockPlaceParams = new FlexParameters("", 2);
			CommonFunction.GetFlexShowName(base.Context, stockPlaceParams, sumTable, "FSTOCKPLACEID", "FSTOCKPLACENAME");
			// With this ordering each total, whose dimid is its group's highest plus one, follows
			// its group. Each expense line, with the same FDetailId and ORDERNO 3, follows its
			// entry.
			string text = string.Format(KSQL_SEQ, " T.FGroupByField asc ,T.dimID asc ,T.FDetailId,T.orderNO asc ");
			StringBuilder stringBuilder = new StringBuilder();
			StringBuilder auxPropSelect = new StringBuilder();
			StringBuilder auxPropJoin = new StringBuilder();
			// Distinct filter field names, each keyed to itself; only the keys are used. Distinct
			// is needed because ToDictionary throws on a duplicate key.
			Dictionary<string, string> dictionary = (from i in filter.FilterParameter.FilterRows
			select i.FilterField.FieldName).Distinct<string>().ToDictionary((string k) => k, (string v) => v);
			// Filter fields that start with $$FAidPropertyId need extra columns. Without this
			// branch the user filter string would name columns the select does not have.
			if (dictionary.Any((KeyValuePair<string, string> i) => i.Key.StartsWith("$$FAidPropertyId")))
			{
				// Item1 tells whether a shared cache table exists and Item2 gives its name.
				// Without a cache, a table is built for the distinct auxiliary-property IDs of the
				// exception table, and its name is kept so it can be dropped later.
				Tuple<bool, string> auxPropCacheTable = AppServiceContext.GetService<IAuxPropCacheService>().GetAuxPropCacheTable(base.Context);
				if (!auxPropCacheTable.Item1)
				{
					string cmdText = string.Format("select distinct FAidPropertyId from {0}", sumTable);
					DynamicObjectCollection dynamicObjectCollection = DBUtils.ExecuteDynamicObject(base.Context, cmdText, null, null, CommandType.Text, new SqlParam[0]);
					List<long> propIds = new List<long>();
					// An empty exception table leaves propIds empty, and the service is still
					// called with the empty list.
					if (!ListUtils.IsEmpty<DynamicObject>(dynamicObjectCollection))
					{
						propIds = (from i in dynamicObjectCollection
						select Convert.ToInt64(i["FAidPropertyId"])).ToList<long>();
					}
					Dictionary<long, DynamicObject> bdDicts = new Dictionary<long, DynamicObject>();
					IBDFlexService service = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(base.Context);
					this.assiPropSpliteTable = service.CreateAuxPropData(base.Context, bdDicts, propIds, "FASSIPROPID", 1);
				}
				// Each prefixed key is renamed to its FASSIPROPID form. For example,
				// $$FAidPropertyIdABC becomes FASSIPROPIDABC. Distinct removes repeats, so each
				// column is selected once.
				List<string> list = (from k in dictionary.Where((KeyValuePair<string, string> i) => i.Key.StartsWith("$$FAidPropertyId")).Select((KeyValuePair<string, string> k) => k.Key.Replace("$$FAidPropertyId", "FASSIPROPID")).Distinct<string>()
				select k).ToList<string>();
				foreach (string auxPropColumn in list)
				{
					// A property with no row in the joined table yields N' ' rather than null.
					auxPropSelect.AppendFormat(",isnull(ASSITS.{0},N' ') {0} ", auxPropColumn);
				}
				// The join uses the shared cache table when it exists, or else the table built
				// above.
				auxPropJoin.AppendFormat("  LEFT JOIN {0} ASSITS ON ASSITS.FASSIPROPID = temp.FAidPropertyId ", auxPropCacheTable.Item1 ? auxPropCacheTable.Item2 : this.assiPropSpliteTable);
				// The rewrite applies to the outer where clause. That clause sees the FASSIPROPID
				// columns only through the select list built in auxPropSelect.
				filter.FilterParameter.FilterString = filter.FilterParameter.FilterString.Replace("$$FAidPropertyId", "FASSIPROPID");
			}
			// text is the formatted sequence expression. The result is T.* plus that column,
			// created as tableName.
			stringBuilder.AppendFormat(" select T.*,{0} into {1} from ( ", text, tableName);
			stringBuilder.AppendLine(" SELECT temp.orderNo,temp.FOutAcctId,temp.FSeqEntryId,temp.FDetailId,temp.dimID,temp.FEntryID,temp.FID,temp.fstockplaceid,temp.FMaterialId,temp.FAcctgRangeId,isnull(unitL.FName,N' ') as FUnit,temp.FBATCH,temp.FMATERTYPE,");
			stringBuilder.AppendLine("   temp.FMATERIALGROUP,temp.FAidPropertyId,temp.FAidPropertyName, temp.FQty as FQty, temp.FPRICE as FPRICE,temp.FAMOUNT, temp.FACCTGRANGENO,temp.FACCTGRANGENAME, temp.FStockOrgId,temp.FMaterialNO,temp.FMaterialName, ");
			stringBuilder.AppendLine("   temp.FMODEL,isnull(bom.FNumber,N' ') as FBOMId,temp.FPlanTrack,temp.FItemNumber,temp.FSTOCKORGNO,temp.FStockOrgName,temp.FStockNo, temp.FStockName,temp.FSTOCKPLACENO,temp.FSTOCKPLACENAME,temp.FStockLocId, ");
			stringBuilder.AppendFormat(" temp.FExpenseNO,temp.FExpenseName,temp.FExpensesAmount,temp.FStockId,temp.FAcctgSystemId, temp.FAcctgOrgId,temp.FACCTPOLICYID,temp.FAdjustmentBillID,temp.FAdjustmentBillEntryId,temp.FAdjustmentBillNo,", new object[0]);
			// unit.FPRECISION is null for total rows because they carry no material.
			// AfterCreateExceptTempTable later fills it from the table maximum.
			stringBuilder.AppendFormat(" {0} as FDIGITS,{1} as FPRICEDIGITS,unit.FPRECISION as FQtyDigits,temp.FGroupByField {2} ", digits, priceDigits, auxPropSelect.ToString());
			stringBuilder.AppendFormat(" from {0} temp", sumTable);
			stringBuilder.AppendFormat(" left join {0} materialBase on materialBase.FMaterialID = temp.FMaterialID", "t_BD_MaterialBase");
			stringBuilder.AppendFormat(" left join {0} unit on unit.funitid = materialBase.FBASEUNITID ", "T_BD_UNIT");
			stringBuilder.AppendFormat(" left join {0} unitL on unitL.funitid = materialBase.FBASEUNITID and unitL.FLOCALEID = {1}  ", "T_BD_UNIT_L", base.Context.UserLocale.LCID);
			stringBuilder.AppendFormat(" left join {0} bom on bom.FID = temp.FBOMID ", "t_eng_bom");
			stringBuilder.Append(auxPropJoin.ToString());
			// CHXTotal is tested first, so it wins: only totals (4) are kept. Otherwise, with
			// expense on, rows 2, 3 and 4 are kept. With expense off, rows 2 and 4 are kept.
			stringBuilder.AppendFormat(" where ", new object[0]);
			if (Convert.ToBoolean(customFilter["CHXTotal"]))
			{
				stringBuilder.AppendLine("  orderNO = 4");
			}
			else if (this.ChxExpense)
			{
				stringBuilder.AppendLine("  ( orderNO = 3 or orderNO = 2 or orderNO = 4)");
			}
			else
			{
				stringBuilder.AppendLine("  (orderNO = 4 or orderNO = 2 )");
			}
			// The 1= 1 lets the user filter be appended with a leading "and" whether or not one is
			// present.
			stringBuilder.AppendFormat(" ) T where 1= 1 ", new object[0]);
			if (!string.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
			{
				stringBuilder.AppendFormat(" and {0} ", filter.FilterParameter.FilterString);
			}
			DBUtils.Execute(base.Context, stringBuilder.ToString());
		}
		/// <summary>
		/// Post-processes the result table. Expense rows (ORDERNO 3) have their identifying text
		/// blanked and their quantity nulled, so under their entry they show only the expense
		/// number, name and amount. Total rows (ORDERNO 4) get the table's largest FQtyDigits: with
		/// rows of precision 2 and 4, every total gets 4.
		/// </summary>
		private void AfterCreateExceptTempTable(string tablename)
		{
			string cmdText = string.Format("update {0} set FMaterialNo = N' ',FMaterialName = N' ', FBATCH = N' ',FMODEL = N' ',FBOMId = N' ',FPlanTrack = N' ',FItemNumber = N' ',\r\n                    FSTOCKORGNO = N' ',FStockOrgName = N' ',FStockNo = N' ', FStockName = N' ',FSTOCKPLACENO = N' ',FSTOCKPLACENAME = N' ',FAdjustmentBillNo = N' ',FQTY = null \r\n                      where orderNo = 3", tablename);
			DBUtils.Execute(base.Context, cmdText);
			string qtyDigitsSql = string.Format("update {0} set FQtyDigits = (select max(FQtyDigits) as FQtyDigits from {0}) where orderNo = 4", tablename);
			DBUtils.Execute(base.Context, qtyDigitsSql);
		}
		/// <summary>
		/// Fills the first session table with one ORDERNO 2 row per balance entry of the selected
		/// accounting run, using the layout chosen by DispalyDimType. The outer SELECT * feeds the
		/// insert column list by position, so both inner selects must keep exactly that column
		/// order. Price is amount divided by quantity, or 0 when quantity is 0: amount 120 and
		/// quantity 8 give 15.
		/// </summary>
		private void InsertSubTotal(IRptParams filter, string tempTableName)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat(" insert /*+append*/ into {0} ", tempTableName);
			stringBuilder.AppendFormat("  (FOUTACCTID,FSEQENTRYID,FDETAILID,FENTRYID,DIMID,FDIMEENTRYID,ORDERNO,FID,FSTOCKPLACEID,FMATERIALID,FACCTGRANGEID,FBATCH,FMATERTYPE,FMATERIALGROUP,FASSIPROPERTYID,FBASEQTY,FPRICE,FAMOUNT,FACCTGRANGENO,", new object[0]);
			stringBuilder.AppendFormat("   FACCTGRANGENAME,FAIDPROPERTYID,FSTOCKORGID,FMATERIALNO,FMATERIALNAME,FMODEL,FBOMID,FPLANTRACK,FITEMNUMBER,FSTOCKORGNO,FSTOCKORGNAME,FSTOCKNO,FSTOCKNAME,FSTOCKPLACENO,", new object[0]);
			stringBuilder.AppendFormat("   FSTOCKPLACENAME,FEXPENSENO,FEXPENSENAME,FEXPENSESAMOUNT,FSTOCKID,FADJUSTMENTBILLID,FADJUSTMENTBILLENTRYID,FADJUSTMENTBILLNO,FSTOCKLOCID,FAUXPROPID,FAIDPROPERTYNAME,FGROUPBYFIELD) ", new object[0]);
			stringBuilder.AppendFormat("select * from ( ", new object[0]);
			// Layout 0: one stock dimension row supplies the dimension ID, material, lot, stock
			// location and range. Warehouse and its organization are outer-joined, so entries
			// without them remain, with null names.
			if (this.DispalyDimType == 0)
			{
				stringBuilder.AppendFormat("  select inivBal.FID as FOUTACCTID,inivBalEntry.FSEQENTRYID,inivBalEntry.FDETAILID,inivBal.FENTRYID,stockdim.FENTRYID as DIMID,inivbal.FDIMEENTRYID,2 as ORDERNO,inivBal.FID,", new object[0]);
				stringBuilder.AppendFormat("  stockdim.FSTOCKLOCID FSTOCKPLACEID,stockdim.FMASTERID as FMATERIALID,stockdim.FACCTGRANGEID,stockdim.FLOTNUMBER as FBATCH, isnull(matCL.FNAME,N' ') as FMATERTYPE, isnull(matGL.FNAME,N' ') as FMATERIALGROUP,stockdim.FAUXPROPID FASSIPROPERTYID,inivBalEntry.FQTY as FBASEQTY,", new object[0]);
				stringBuilder.AppendFormat("  case inivBalEntry.FQTY when 0 then 0  else inivBalEntry.FAMOUNT / inivBalEntry.FQTY  end as FPRICE,inivBalEntry.FAMOUNT,acctgRange.FNUMBER as FACCTGRANGENO,acctgRangeL.FNAME as FACCTGRANGENAME, ", new object[0]);
				stringBuilder.AppendFormat("  stockdim.FAUXPROPID as FAIDPROPERTYID,StockOrgs.FORGID as FSTOCKORGID,Material.FNUMBER as FMATERIALNO,MaterialL.FNAME as FMATERIALNAME,MaterialL.FSPECIFICATION as FMODEL,stockdim.FBOMID, ", new object[0]);
				stringBuilder.AppendFormat("  stockdim.FMTONO as FPLANTRACK,stockdim.FPROJECTNO as FITEMNUMBER,StockOrgs.FNUMBER as FSTOCKORGNO,StockOrgsL.FNAME as FSTOCKORGNAME,stock.FNUMBER as FSTOCKNO,stockL.FNAME as FSTOCKNAME,", new object[0]);
				// FEXPENSESAMOUNT carries the entry amount. InsertException tests it when it looks
				// for negative expense amounts.
				stringBuilder.AppendFormat("  ' ' as FSTOCKPLACENO,N' ' as FSTOCKPLACENAME,N' ' as FEXPENSENO,N'{0}' as FEXPENSENAME,inivBalEntry.FAMOUNT as FEXPENSESAMOUNT,stock.FSTOCKID,0 as FADJUSTMENTBILLID, ", ResManager.LoadKDString("小计", "003203000001738", SubSystemType.FI, new object[0]));
				stringBuilder.AppendFormat("  0 as FADJUSTMENTBILLENTRYID,N' ' as FADJUSTMENTBILLNO,stockdim.FSTOCKLOCID,stockdim.FAUXPROPID,N'' as FAIDPROPERTYNAME,N' ' as FGROUPBYFIELD ", new object[0]);
				stringBuilder.AppendFormat("  FROM {0} inivBal ", base.GetTable("T_HS_Balance", true));
				stringBuilder.AppendFormat("  inner join {0} inivBalEntry ON inivBal.FEntryid = inivBalEntry.FEntryId ", base.GetTable("T_HS_BalanceEntry", true));
				stringBuilder.AppendFormat("  inner join {0} stockdim on stockdim.FEntryID = inivBal.FDimeEntryId", "T_HS_StockDimension");
				stringBuilder.AppendFormat("  inner join {0} acctgRange on acctgRange.FACCTGRANGEID = stockdim.FAcctgRangeId   ", "T_HS_ACCTGRANGE");
				stringBuilder.AppendFormat("  left  join {0} acctgRangeL on acctgRangeL.FACCTGRANGEID = acctgRange.FACCTGRANGEID and acctgRangeL.FLOCALEID = {1} ", "T_HS_ACCTGRANGE_L", base.Context.UserLocale.LCID);
				stringBuilder.AppendFormat("  inner join {0} material on material.FMATERIALID = stockdim.fmasterid ", "t_bd_Material");
				stringBuilder.AppendFormat("  left  join {0} materialL on  materialL.FMaterialID =Material.FMATERIALID  and MaterialL.FLOCALEID = {1}  ", "t_bd_Material_l", base.Context.UserLocale.LCID);
				stringBuilder.AppendFormat("  left  join {0} matBase on matBase.FMATERIALID=material.FMATERIALID  ", "T_BD_MATERIALBASE");
				stringBuilder.AppendFormat("  left  join {0} matCL on  matCL.FCATEGORYID=matBase.FCATEGORYID and matCL.FLOCALEID = {1}  ", "T_BD_MATERIALCATEGORY_L", base.Context.UserLocale.LCID);
				stringBuilder.AppendFormat("  left  join {0} matGL on  matGL.FID =Material.FMATERIALGROUP  and matGL.FLOCALEID = {1}  ", "T_BD_MATERIALGROUP_L", base.Context.UserLocale.LCID);
				stringBuilder.AppendFormat("  left  join {0} stock on stock.FStockId = stockdim.FStockID ", "t_BD_Stock");
				stringBuilder.AppendFormat("  left  join {0} stockL on stockL.FStockId = stock.FStockId and stockL.FLOCALEID = {1}  ", "t_BD_Stock_L", base.Context.UserLocale.LCID);
				stringBuilder.AppendFormat("  left  join {0} StockOrgs on StockOrgs.FORGID = stock.FUSEORGID ", "T_ORG_ORGANIZATIONS");
				stringBuilder.AppendFormat("  left  join {0} StockOrgsL on StockOrgsL.FORGID = stock.FUSEORGID and StockOrgsL.FLOCALEID = {1}  ", "T_ORG_ORGANIZATIONS_L", base.Context.UserLocale.LCID);
				// The WHERE clause from GetCustomerFilterString uses the aliases INIVBAL,
				// INIVBALENTRY, acctgRange, StockOrgs, stock and Material. Both branches define
				// them.
				stringBuilder.AppendFormat("  {0} ) T ", this.GetCustomerFilterString(filter));
			}
			else
			{
				// Other layouts: DIMID and range come from the accounting dimension
				// (FACCTGDIMEENTRYID), while material, stock location and lot come from the
				// inventory dimension (FDIMEENTRYID). Batch is the lot master number. Warehouse
				// and organization are inner-joined here, so entries without a warehouse are left
				// out in this layout.
				stringBuilder.AppendFormat("select INIVBAL.FID as FOUTACCTID,INIVBALENTRY.FSEQENTRYID,INIVBALENTRY.FDETAILID,INIVBAL.FENTRYID,DIM.FENTRYID as DIMID,INIVBAL.FDIMEENTRYID,2 as ", new object[0]);
				stringBuilder.AppendFormat("       ORDERNO,INIVBAL.FID,STOCKDIM.FSTOCKLOCID FSTOCKPLACEID,STOCKDIM.FMATERIALID as FMATERIALID,DIM.FACCTGRANGEID,LOT.FNUMBER as FBATCH,isnull(matCL.FNAME,N' ') as FMATERTYPE, isnull(matGL.FNAME,N' ') as FMATERIALGROUP, ", new object[0]);
				stringBuilder.AppendFormat("       STOCKDIM.FAUXPROPID FASSIPROPERTYID,INIVBALENTRY.FQTY as FBASEQTY,case INIVBALENTRY.FQTY when 0 then 0  else INIVBALENTRY.FAMOUNT / INIVBALENTRY.FQTY end as FPRICE,", new object[0]);
				stringBuilder.AppendFormat("       INIVBALENTRY.FAMOUNT,ACCTGRANGE.FNUMBER as FACCTGRANGENO,ACCTGRANGEL.FNAME as FACCTGRANGENAME,STOCKDIM.FAUXPROPID as FAIDPROPERTYID, ", new object[0]);
				stringBuilder.AppendFormat("       STOCKORGS.FORGID as FSTOCKORGID,MATERIAL.FNUMBER as FMATERIALNO,MATERIALL.FNAME as FMATERIALNAME,MATERIALL.FSPECIFICATION as FMODEL, ", new object[0]);
				stringBuilder.AppendFormat("       STOCKDIM.FBOMID,STOCKDIM.FMTONO as FPLANTRACK,STOCKDIM.FPROJECTNO as FITEMNUMBER,STOCKORGS.FNUMBER as FSTOCKORGNO, STOCKORGSL.FNAME as FSTOCKORGNAME, ", new object[0]);
				stringBuilder.AppendFormat("       STOCK.FNUMBER as FSTOCKNO,STOCKL.FNAME as FSTOCKNAME,' ' as FSTOCKPLACENO,N' ' as FSTOCKPLACENAME,N' ' as FEXPENSENO,N'{0}' as FEXPENSENAME, ", this.strSum);
				stringBuilder.AppendFormat("       INIVBALENTRY.FAMOUNT as FEXPENSESAMOUNT,STOCK.FSTOCKID,0 as FADJUSTMENTBILLID,0 as FADJUSTMENTBILLENTRYID, ", new object[0]);
				stringBuilder.AppendFormat("       N' ' as FADJUSTMENTBILLNO,STOCKDIM.FSTOCKLOCID,STOCKDIM.FAUXPROPID,N'' as FAIDPROPERTYNAME,N' ' as FGROUPBYFIELD ", new object[0]);
				stringBuilder.AppendFormat("from   {0} INIVBAL ", base.GetTable("T_HS_InivBalance", true));
				stringBuilder.AppendFormat("       inner join {0} INIVBALENTRY on INIVBAL.FENTRYID = INIVBALENTRY.FENTRYID ", base.GetTable("T_HS_InivBalanceEntry", true));
				stringBuilder.AppendFormat("       inner join {0} DIM on DIM.FENTRYID = INIVBAL.FACCTGDIMEENTRYID  ", "T_HS_StockDimension");
				stringBuilder.AppendFormat("       inner join {0} STOCKDIM  on STOCKDIM.FENTRYID = INIVBAL.FDIMEENTRYID ", "T_HS_InivStockDimension");
				stringBuilder.AppendFormat("       inner join {0} ACCTGRANGE  on ACCTGRANGE.FACCTGRANGEID = DIM.FACCTGRANGEID  ", "T_HS_ACCTGRANGE");
				stringBuilder.AppendFormat("       left  join {0} ACCTGRANGEL on ACCTGRANGEL.FACCTGRANGEID = ACCTGRANGE.FACCTGRANGEID and ACCTGRANGEL.FLOCALEID = {1} ", "T_HS_ACCTGRANGE_L", base.Context.UserLocale.LCID);
				stringBuilder.AppendFormat("       inner join {0} MATERIAL on MATERIAL.FMATERIALID = STOCKDIM.FMATERIALID  ", "t_bd_Material");
				stringBuilder.AppendFormat("       left  join {0} MATERIALL on MATERIALL.FMATERIALID = MATERIAL.FMATERIALID and MATERIALL.FLOCALEID = {1}  ", "t_bd_Material_l", base.Context.UserLocale.LCID);
				stringBuilder.AppendFormat("       left  join {0} matBase on matBase.FMATERIALID=MATERIAL.FMATERIALID  ", "T_BD_MATERIALBASE");
				stringBuilder.AppendFormat("       left  join {0} matCL on  matCL.FCATEGORYID=matBase.FCATEGORYID and matCL.FLOCALEID = {1}  ", "T_BD_MATERIALCATEGORY_L", base.Context.UserLocale.LCID);
				stringBuilder.AppendFormat("       left  join {0} matGL on  matGL.FID =MATERIAL.FMATERIALGROUP  and matGL.FLOCALEID = {1}  ", "T_BD_MATERIALGROUP_L", base.Context.UserLocale.LCID);
				stringBuilder.AppendFormat("       inner join {0} STOCK on STOCK.FSTOCKID = STOCKDIM.FSTOCKID  ", "t_BD_Stock");
				stringBuilder.AppendFormat("       left  join {0} STOCKL on STOCKL.FSTOCKID = STOCK.FSTOCKID and STOCKL.FLOCALEID = {1} ", "t_BD_Stock_L", base.Context.UserLocale.LCID);
				stringBuilder.AppendFormat("       inner join {0} STOCKORGS on STOCKORGS.FORGID = STOCK.FUSEORGID ", "T_ORG_ORGANIZATIONS");
				stringBuilder.AppendFormat("       left  join {0} STOCKORGSL on STOCKORGSL.FORGID = STOCK.FUSEORGID and STOCKORGSL.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", base.Context.UserLocale.LCID);
				stringBuilder.AppendFormat("       left  join {0} LOT on LOT.FLOTID = STOCKDIM.FLOT ", "T_BD_LOTMASTER");
				stringBuilder.AppendFormat("  {0} ) T ", this.GetCustomerFilterString(filter));
			}
			DBUtils.Execute(base.Context, stringBuilder.ToString());
		}
		/// <summary>
		/// Column definitions for the first session table, passed to
		/// DBUtils.CreateSessionTemplateTable. They must cover every column that InsertSubTotal and
		/// InsertExpense name. The decimals hold 28 digits, 10 of them after the point.
		/// </summary>
		private string CreateExceptTempTable()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine(" (   FOUTACCTID             INT null, ");
			stringBuilder.AppendLine("     FSEQENTRYID            BIGINT null, ");
			stringBuilder.AppendLine("     FDETAILID              BIGINT null, ");
			stringBuilder.AppendLine("     FENTRYID               BIGINT null, ");
			stringBuilder.AppendLine("     DIMID                  INT null, ");
			stringBuilder.AppendLine("     FDIMEENTRYID           INT null, ");
			stringBuilder.AppendLine("     ORDERNO                INT null, ");
			stringBuilder.AppendLine("     FID                    INT null, ");
			stringBuilder.AppendLine("     FSTOCKPLACEID          INT null, ");
			stringBuilder.AppendLine("     FMATERIALID            INT null, ");
			stringBuilder.AppendLine("     FACCTGRANGEID          INT null, ");
			stringBuilder.AppendLine("     FBATCH                 NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FMATERTYPE             NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FMATERIALGROUP         NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FASSIPROPERTYID        INT null, ");
			stringBuilder.AppendLine("     FBASEQTY               DECIMAL(28, 10) null, ");
			stringBuilder.AppendLine("     FPRICE                 DECIMAL(28, 10) null, ");
			stringBuilder.AppendLine("     FAMOUNT                DECIMAL(28, 10) null, ");
			stringBuilder.AppendLine("     FACCTGRANGENO          NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FACCTGRANGENAME        NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FAIDPROPERTYID         INT null, ");
			stringBuilder.AppendLine("     FSTOCKORGID            INT null, ");
			stringBuilder.AppendLine("     FMATERIALNO            NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FMATERIALNAME          NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FMODEL                 NVARCHAR(510) null, ");
			stringBuilder.AppendLine("     FBOMID                 INT null, ");
			stringBuilder.AppendLine("     FPLANTRACK             NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FITEMNUMBER            NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FSTOCKORGNO            NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FSTOCKORGNAME          NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FSTOCKNO               NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FSTOCKNAME             NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FSTOCKPLACENO          NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FSTOCKPLACENAME        NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FEXPENSENO             NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FEXPENSENAME           NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FEXPENSESAMOUNT        DECIMAL(28, 10) null, ");
			stringBuilder.AppendLine("     FSTOCKID               INT null, ");
			stringBuilder.AppendLine("     FADJUSTMENTBILLID      INT null, ");
			stringBuilder.AppendLine("     FADJUSTMENTBILLENTRYID INT null, ");
			stringBuilder.AppendLine("     FADJUSTMENTBILLNO      NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FSTOCKLOCID            INT null, ");
			stringBuilder.AppendLine("     FAUXPROPID             INT null, ");
			stringBuilder.AppendLine("     FAIDPROPERTYNAME       NVARCHAR(255) null, ");
			stringBuilder.AppendLine("     FGROUPBYFIELD          NVARCHAR(255) null ) ");
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Adds one ORDERNO 3 row per expense line of each entry in the temp table, matched on
		/// FDETAILID to the current layout's expense entry table. An entry with three lines gets
		/// three rows that share its FDetailId, numbers, quantity and adjustment link. Each line
		/// amount goes into both FAMOUNT and FEXPENSESAMOUNT. The expense master is inner-joined,
		/// so a line whose item is missing from it gets no row.
		/// </summary>
		private void InsertExpense(IRptParams filter, string tempTableName)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Same layout switch as InsertSubTotal, so the expense lines come from the same table
			// family as the entries.
			string table = (this.DispalyDimType == 0) ? base.GetTable("T_HS_BalanceExpEntry", true) : base.GetTable("T_HS_InivBalanceExpEntry", true);
			stringBuilder.AppendFormat("insert /*+append*/ into {0} ", tempTableName);
			stringBuilder.AppendFormat("  (FOUTACCTID,FSEQENTRYID,FDETAILID,FENTRYID,DIMID,ORDERNO,FID,FMATERIALID,FACCTGRANGEID,FAIDPROPERTYID,FMATERIALNO,FSTOCKORGNO,FSTOCKNO,FAMOUNT,FACCTGRANGENO, FACCTGRANGENAME,FEXPENSENO,FEXPENSENAME,FEXPENSESAMOUNT,FBASEQTY,FADJUSTMENTBILLID,FADJUSTMENTBILLENTRYID) ", new object[0]);
			stringBuilder.AppendFormat(" select INIVBALENTRY.FID as FOUTACCTID,INIVBALENTRY.FSEQENTRYID,INIVBALENTRY.FDETAILID,INIVBALENTRY.FENTRYID,INIVBALENTRY.DIMID, 3 as ORDERNO,INIVBALENTRY.FID,  ", new object[0]);
			stringBuilder.AppendFormat(" INIVBALENTRY.FMATERIALID ,INIVBALENTRY.FACCTGRANGEID,INIVBALENTRY.FASSIPROPERTYID ,INIVBALENTRY.FMATERIALNO,INIVBALENTRY.FSTOCKORGNO,INIVBALENTRY.FSTOCKNO,ENTRYEX.FAMOUNT as FAMOUNT, ", new object[0]);
			stringBuilder.AppendFormat(" INIVBALENTRY.FACCTGRANGENO,INIVBALENTRY.FACCTGRANGENAME,BDEX.FNUMBER as FEXPENSENO,EXL.FNAME as FEXPENSENAME,ENTRYEX.FAMOUNT as FEXPENSESAMOUNT,FBASEQTY,FADJUSTMENTBILLID,FADJUSTMENTBILLENTRYID ", new object[0]);
			// Source and target are the same table. The select reads the ORDERNO 2 rows that exist
			// before this insert.
			stringBuilder.AppendFormat(" from {0} INIVBALENTRY ", tempTableName);
			stringBuilder.AppendFormat(" inner join {0} ENTRYEX on INIVBALENTRY.FDETAILID = ENTRYEX.FDETAILID  ", table);
			stringBuilder.AppendFormat(" inner join {0} BDEX on BDEX.FEXPID = ENTRYEX.FEXPENSESITEMID ", "T_BD_EXPENSE");
			stringBuilder.AppendFormat(" left  join {0} EXL on EXL.FEXPID = ENTRYEX.FEXPENSESITEMID and EXL.FLOCALEID = {1} ", "T_BD_EXPENSE_L", base.Context.UserLocale.LCID);
			DBUtils.Execute(base.Context, stringBuilder.ToString());
		}
		/// <summary>
		/// Builds the WHERE clause for InsertSubTotal. The entry must belong to the selected run
		/// (FEndInitKey '1' and FID = AcctgId). The anomaly rule is applied here unless expense is
		/// on and CHXTOTALEXPECTION is off. In that case every entry is loaded, so InsertException
		/// can still keep entries flagged only by a negative expense amount.
		/// </summary>
		private string GetCustomerFilterString(IRptParams filter)
		{
			StringBuilder stringBuilder = new StringBuilder();
			DynamicObject customFilter = filter.FilterParameter.CustomFilter;
			stringBuilder.AppendFormat(" where INIVBAL.FEndInitKey = '1' and INIVBAL.FID = {0}  ", this.AcctgId);
			if (!this.ChxExpense || Convert.ToBoolean(customFilter["CHXTOTALEXPECTION"]))
			{
				if (this.DisplayZeroAmount)
				{
					// Opposite-sign rule. Quantity 5 with amount 0 passes. Quantity 5 with amount
					// -30 passes (product -150), and so does quantity -2 with amount 40. Quantity
					// 0 with amount 0 fails. AND binds tighter than OR, so the first pair is
					// grouped before the product test.
					stringBuilder.AppendFormat(" and (INIVBALENTRY.FQTY <> 0 and INIVBALENTRY.FAMOUNT = 0 or (INIVBALENTRY.FAMOUNT*INIVBALENTRY.FQTY)<0) ", new object[0]);
				}
				else
				{
					// Zero-quantity rule. Quantity 0 with amount 12 passes. Quantity 0 with amount
					// 0 fails, and so does quantity 3 with amount 12.
					stringBuilder.AppendFormat(" and (INIVBALENTRY.FQTY = 0 and INIVBALENTRY.FAMOUNT <>0) ", new object[0]);
				}
			}
			// A null or zero ID means no restriction. Each test reads the _Id field before it
			// touches the related object.
			if (customFilter["ACCTGRANGEID_Id"] != null && Convert.ToInt64(customFilter["ACCTGRANGEID_Id"]) != 0L)
			{
				stringBuilder.AppendFormat(" and acctgRange.FAcctgRangeId={0} ", customFilter["ACCTGRANGEID_Id"]);
			}
			if (customFilter["STOCKORGID_Id"] != null && Convert.ToInt64(customFilter["STOCKORGID_Id"]) != 0L)
			{
				stringBuilder.AppendFormat(" and StockOrgs.FORGID={0} ", customFilter["STOCKORGID_Id"]);
			}
			if (customFilter["STOCKID_Id"] != null && Convert.ToInt64(customFilter["STOCKID_Id"]) != 0L)
			{
				// Warehouse and material bounds compare numbers as strings and include both ends.
				// Single quotes are doubled before the value is embedded. With only a start
				// number, everything from it upward is included.
				stringBuilder.AppendFormat(" and stock.FNumber>='{0}' ", Convert.ToString((customFilter["STOCKID"] as DynamicObject)["Number"]).Replace("'", "''"));
			}
			if (customFilter["ENDSTOCKID_Id"] != null && Convert.ToInt64(customFilter["ENDSTOCKID_Id"]) != 0L)
			{
				stringBuilder.AppendFormat(" and stock.FNumber<='{0}' ", Convert.ToString((customFilter["ENDSTOCKID"] as DynamicObject)["Number"]).Replace("'", "''"));
			}
			if (customFilter["MATERIALID_Id"] != null && Convert.ToInt64(customFilter["MATERIALID_Id"]) != 0L)
			{
				stringBuilder.AppendFormat(" and Material.Fnumber>='{0}' ", Convert.ToString((customFilter["MATERIALID"] as DynamicObject)["Number"]).Replace("'", "''"));
			}
			if (customFilter["ENDMATERIALID_Id"] != null && Convert.ToInt64(customFilter["ENDMATERIALID_Id"]) != 0L)
			{
				stringBuilder.AppendFormat(" and Material.Fnumber<='{0}' ", Convert.ToString((customFilter["ENDMATERIALID"] as DynamicObject)["Number"]).Replace("'", "''"));
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Reads the total-type key from COMBOTotalType, sets each row's group field, and then
		/// appends one total row per group. The update comes first so that entry and expense rows
		/// carry the key their total sorts by.
		/// </summary>
		private void InsertSum(IRptParams filter, string tableName, DynamicObject para)
		{
			string fieldKey = para["COMBOTotalType"].ToString();
			this.UpdateGroupByField(fieldKey, tableName);
			this.InsertSumDataByField(fieldKey, tableName);
		}
		/// <summary>
		/// Column definitions for the second session table. FBASEQTY becomes FQty. FUnit and the
		/// system, organization and policy IDs are added, and InsertSumDataByField groups by those
		/// IDs.
		/// </summary>
		private string CreateExceptionTableSql()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine(" (");
			stringBuilder.AppendLine("    FSeqEntryId          bigint               null,");
			stringBuilder.AppendLine("    FDetailId            bigint               null,");
			stringBuilder.AppendLine("    FOutAcctId           int                  null,");
			stringBuilder.AppendLine("    FEntryID             bigint               null,");
			stringBuilder.AppendLine("    dimID                int                  null,");
			stringBuilder.AppendLine("    FID                  int                  null,");
			stringBuilder.AppendLine("    orderNO              int                  null,");
			stringBuilder.AppendLine("    fstockplaceid        int                  null,");
			stringBuilder.AppendLine("    FMaterialId          int                  null,");
			stringBuilder.AppendLine("    FAcctgRangeId        int                  null,");
			stringBuilder.AppendLine("    FUnit                nvarchar(255)        null,");
			stringBuilder.AppendLine("    FBATCH               nvarchar(255)        null,");
			stringBuilder.AppendLine("    FMATERTYPE           NVARCHAR(255)        null, ");
			stringBuilder.AppendLine("    FMATERIALGROUP       NVARCHAR(255)        null, ");
			stringBuilder.AppendLine("    fassipropertyid      int                  null,");
			stringBuilder.AppendLine("    FQty                 decimal(28, 10)      null,");
			stringBuilder.AppendLine("    FPRICE               decimal(28, 10)      null,");
			stringBuilder.AppendLine("    FAMOUNT              decimal(28, 10)      null,");
			stringBuilder.AppendLine("    FACCTGRANGENO        nvarchar(255)        null,");
			stringBuilder.AppendLine("    FACCTGRANGENAME      nvarchar(255)        null,");
			stringBuilder.AppendLine("    FAidPropertyId       int                  null,");
			stringBuilder.AppendLine("    FAidPropertyName     nvarchar(255)        null,");
			stringBuilder.AppendLine("    FStockOrgId          int                  null,");
			stringBuilder.AppendLine("    FMaterialNO          nvarchar(255)        null,");
			stringBuilder.AppendLine("    FMaterialName        nvarchar(255)        null,");
			stringBuilder.AppendLine("    FMODEL               nvarchar(510)        null,");
			stringBuilder.AppendLine("    FBOMId               int                  null,");
			stringBuilder.AppendLine("    FPlanTrack           nvarchar(255)        null,");
			stringBuilder.AppendLine("    FItemNumber          nvarchar(255)        null,");
			stringBuilder.AppendLine("    FSTOCKORGNO          nvarchar(255)        null,");
			stringBuilder.AppendLine("    FStockOrgName        nvarchar(255)        null,");
			stringBuilder.AppendLine("    FStockNo             nvarchar(255)        null,");
			stringBuilder.AppendLine("    FStockName           nvarchar(255)        null,");
			stringBuilder.AppendLine("    FSTOCKPLACENO        nvarchar(255)        null,");
			stringBuilder.AppendLine("    FSTOCKPLACENAME      nvarchar(255)        null,");
			stringBuilder.AppendLine("    FExpenseNO           nvarchar(255)        null,");
			stringBuilder.AppendLine("    FExpenseName         nvarchar(255)        null,");
			stringBuilder.AppendLine("    FExpensesAmount      decimal(28, 10)      null,");
			stringBuilder.AppendLine("    FStockId             int                  null,");
			stringBuilder.AppendLine("    FAcctgSystemId       int                  null,");
			stringBuilder.AppendLine("    FAcctgOrgId          int                  null,");
			stringBuilder.AppendLine("    FACCTPOLICYID        int                  null,");
			stringBuilder.AppendLine("    FAdjustmentBillId    int                  null,");
			stringBuilder.AppendLine("    FAdjustmentBillEntryId int                  null,");
			stringBuilder.AppendLine("    FAdjustmentBillNo    nvarchar(255)        null,");
			stringBuilder.AppendLine("    FStockLocId          int                  null,");
			stringBuilder.AppendLine("    FAuxPropId           int                  null,");
			stringBuilder.AppendLine("    FGroupByField        nvarchar(255)        null");
			stringBuilder.AppendLine(" )");
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Copies rows from the first table into the second. Null descriptive text becomes a space,
		/// and the CalDimen system, organization and policy IDs are stamped on every row. With
		/// CHXNoAdjustBill, only rows still at FADJUSTMENTBILLID 0 are kept, meaning rows that
		/// UpdateAdjBillInfo did not link to a bill.
		/// </summary>
		private void InsertException(string tableName, string tempTableName, DynamicObject para, IRptParams filter)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat(" insert /*+append*/ into {0}", tableName);
			stringBuilder.AppendLine(" (FSeqEntryId,FDetailId,FOutAcctId,FEntryID,dimID,FID,orderNO,fstockplaceid,FMaterialId,");
			stringBuilder.AppendLine("    FAcctgRangeId,FBATCH,FMATERTYPE,FMATERIALGROUP,fassipropertyid,FQty,FPRICE,FAMOUNT,FACCTGRANGENO,FACCTGRANGENAME,");
			stringBuilder.AppendLine("    FAidPropertyId,FAidPropertyName,FStockOrgId,FMaterialNO,FMaterialName,");
			stringBuilder.AppendLine("    FMODEL,FBOMId,FPlanTrack,FItemNumber,FSTOCKORGNO,FStockOrgName,FStockNo,FStockName,");
			stringBuilder.AppendLine("    FSTOCKPLACENO,FSTOCKPLACENAME,FExpenseNO,FExpenseName,FExpensesAmount,FStockId,FAcctgSystemId,");
			stringBuilder.AppendLine("    FAcctgOrgId,FACCTPOLICYID,FAdjustmentBillId,FAdjustmentBillEntryId,FAdjustmentBillNo,FStockLocId,");
			stringBuilder.AppendLine("    FAuxPropId,FGroupByField) ");
			stringBuilder.AppendLine(" SELECT temp.FSeqEntryId,temp.FDetailId,temp.FOutAcctId,temp.FEntryID,dimID, temp.FID,orderNo,   ");
			stringBuilder.AppendLine("   fstockplaceid, temp.FMaterialId,FAcctgRangeId, ");
			stringBuilder.AppendLine("   isnull(FBATCH,N' '),isnull(FMATERTYPE,N' '),isnull(FMATERIALGROUP,N' '), fassipropertyid, ");
			stringBuilder.AppendLine("   fbaseqty as FQty, FPRICE, famount, FACCTGRANGENO,isnull(FACCTGRANGENAME,N' '), FAidPropertyId,FAidPropertyName, ");
			stringBuilder.AppendLine("   FStockOrgId,FMaterialNO,isnull(FMaterialName,N' '),isnull(FMODEL,N' '),FBOMId,FPlanTrack,FItemNumber,");
			stringBuilder.AppendLine("   FSTOCKORGNO,isnull(FStockOrgName,N' '),");
			stringBuilder.AppendLine("   FStockNo,isnull(FStockName,N' '),FSTOCKPLACENO,FSTOCKPLACENAME,FExpenseNO,FExpenseName,FExpensesAmount,FStockId,");
			stringBuilder.AppendFormat("   {0} as FAcctgSystemId,{1} as FAcctgOrgId, {2} as FACCTPOLICYID, FAdjustmentBillID,FAdjustmentBillEntryId,FAdjustmentBillNo ,", this.CalDimen.AcctSystemId, this.CalDimen.AcctOrgId, this.CalDimen.AcctPolicyId);
			stringBuilder.AppendLine("   FStockLocId,FAuxPropId,temp.FGroupByField ");
			stringBuilder.AppendFormat(" from {0} temp", tempTableName);
			stringBuilder.AppendFormat(" where 1 = 1 ", new object[0]);

			if (para["CHXNoAdjustBill"] != null && Convert.ToBoolean(para["CHXNoAdjustBill"]))
			{
				stringBuilder.AppendFormat(" and temp.FADJUSTMENTBILLID = 0 ", new object[0]);
			}
			// Without expense, each row is tested on its own with the same rule that
			// GetCustomerFilterString uses.
			if (!this.ChxExpense)
			{
				if (this.DisplayZeroAmount)
				{
					stringBuilder.AppendFormat(" and (temp.fbaseqty <> 0 and temp.FAMOUNT = 0 or (temp.FAMOUNT*temp.fbaseqty)<0) ", new object[0]);
				}
				else
				{
					stringBuilder.AppendFormat(" and (temp.fbaseqty = 0 and temp.FAMOUNT <>0) ", new object[0]);
				}
			}
			else
			{
				// With expense, rows are kept per entry: a row stays if its FDetailId has an
				// ORDERNO 2 row that meets the rule, so an anomalous entry brings all its lines.
				// Unless CHXTOTALEXPECTION is set, any row of the entry with a negative
				// FExpensesAmount also qualifies. Example: entry quantity 0, amount 0, with a -5
				// expense line; under the zero-quantity rule it is kept by the second test.
				stringBuilder.AppendFormat(" and exists ( select 1 from {0} temp2 where 1 = 1 and ( ", tempTableName);
				if (this.DisplayZeroAmount)
				{
					stringBuilder.AppendFormat(" (temp2.ORDERNO =2 and ((temp2.fbaseqty <> 0 and temp2.FAMOUNT = 0) or (temp2.FAMOUNT*temp2.fbaseqty)<0)) ", new object[0]);
				}
				else
				{
					stringBuilder.AppendFormat(" (temp2.ORDERNO =2 and temp2.fbaseqty = 0 and temp2.FAMOUNT <>0 ) ", new object[0]);
				}
				if (!Convert.ToBoolean(para["CHXTOTALEXPECTION"]))
				{
					// The quantity test matches the active rule: nonzero quantity under the
					// opposite-sign rule, zero quantity otherwise. ORDERNO 2 rows carry the entry
					// amount here, so a negative entry amount also qualifies.
					stringBuilder.AppendFormat(" or (temp2.FExpensesAmount<0 and {0}) ", this.DisplayZeroAmount ? "temp2.fbaseqty <> 0" : "temp2.fbaseqty = 0");
				}
				stringBuilder.AppendFormat(" ) and temp2.FDetailId = temp.FDetailId ) ", new object[0]);
			}
			DBUtils.Execute(base.Context, stringBuilder.ToString());
		}
		/// <summary>
		/// Sets FGroupByField on every row of the exception table from the column chosen by the
		/// total-type key. Key 0 uses the material number, 3 the range number, 4 FOWNERNO, 5 the
		/// stock organization number and 6 the warehouse number. Expense rows copied the entry's
		/// material, range, organization and warehouse numbers, so they share their entry's key.
		/// </summary>
		private void UpdateGroupByField(string FieldKey, string tableName)
		{
			StringBuilder stringBuilder = new StringBuilder();
			
			switch (FieldKey)
			{
			case "0":
				stringBuilder.AppendFormat(" update {0} set FGroupByField = FMaterialNo ", tableName);
				break;
			case "3":
				stringBuilder.AppendFormat(" update {0} set FGroupByField = FAcctgRangeNo ", tableName);
				break;
			case "4":
				stringBuilder.AppendFormat(" update {0} set FGroupByField = FOWNERNO", tableName);
				break;
			case "5":
				stringBuilder.AppendFormat(" update {0} set FGroupByField = FSTOCKORGNO", tableName);
				break;
			case "6":
				stringBuilder.AppendFormat(" update {0} set FGroupByField = FStockNo ", tableName);
				break;
			}
			
			DBUtils.Execute(base.Context, stringBuilder.ToString());
		}
		/// <summary>
		/// Inserts one ORDERNO 4 row per group of ORDERNO 2 rows for the chosen key. Each total
		/// holds summed quantity and amount, a dimid one above the group's highest, and the group
		/// key in FGroupByField. The label column gets "-" and strTotal appended, so material M01
		/// becomes "M01-" followed by the total text. Only ORDERNO 2 rows are read, so expense
		/// amounts are not added again.
		/// </summary>
		private void InsertSumDataByField(string FieldKey, string tableName)
		{
			StringBuilder stringBuilder = new StringBuilder();
			StringBuilder sumColumns = new StringBuilder();
			// A total's FPRICE is the sum of the per-row unit prices, each 0 when quantity is 0.
			// Rows 100/4 and 30/3 give 25 + 10 = 35, with FAMOUNT 130 and FQty 7.
			sumColumns.Append(" ,sum(case FQty when 0 then 0 else famount/FQty end ) as FPRICE,sum(FAMOUNT) as FAMOUNT,sum(FQTY) as FQty ");
			switch (FieldKey)
			{
			case "0":
				stringBuilder.AppendFormat(" insert /*+append*/ into {0}", tableName);
				stringBuilder.Append(" (");
				stringBuilder.Append(" FAcctgSystemId,FAcctgOrgId,FACCTPOLICYID,orderNO,FMaterialNO,FMaterialName,DimID ,FGroupByFIeld,FPRICE,FAmount,FQTY");
				stringBuilder.Append(" )");
				// The highest dimid plus one puts the total after its group when
				// TurnTempleDataToTable sorts by FGroupByField and then dimID. For example, a
				// group with dimids 7 and 12 gets a total with dimid 13.
				stringBuilder.AppendFormat(" SELECT FAcctgSystemId,FAcctgOrgId,FACCTPOLICYID,4,to_char(FMaterialNO)|| N'-{0}' as FMaterialNO,FMaterialName , max(dimid)+1 as dimid,FMaterialNo as FGroupByField", this.strTotal);
				stringBuilder.Append(sumColumns.ToString());
				stringBuilder.AppendFormat(" FROM {0} ", tableName);
				stringBuilder.AppendLine(" where orderNo = 2 ");
				stringBuilder.Append(" group by FAcctgSystemId,FAcctgOrgId,FACCTPOLICYID,FMaterialNO,FMaterialName ");
				break;
			case "3":
				stringBuilder.AppendFormat(" insert /*+append*/ into {0}", tableName);
				stringBuilder.Append(" (");
				stringBuilder.Append(" FAcctgSystemId,FAcctgOrgId,FACCTPOLICYID,orderNO,FACCTGRANGENO,FACCTGRANGENAME,dimid,FGroupByField ,FPRICE,FAmount,FQTY ");
				stringBuilder.Append(" )");
				stringBuilder.AppendFormat("SELECT  FAcctgSystemId,FAcctgOrgId,FACCTPOLICYID,4,to_char(FACCTGRANGENO) || N'-{0}' as FACCTGRANGENO,FACCTGRANGENAME ,max(dimid)+1 as dimid,FAcctgRangeNo as FGroupByField", this.strTotal);
				stringBuilder.Append(sumColumns.ToString());
				stringBuilder.AppendFormat(" FROM {0} ", tableName);
				stringBuilder.AppendLine(" where orderNo = 2 ");
				stringBuilder.Append(" group by FAcctgSystemId,FAcctgOrgId,FACCTPOLICYID,FACCTGRANGENO,FACCTGRANGENAME");
				break;
			case "4":
				stringBuilder.AppendFormat(" insert /*+append*/ into {0}", tableName);
				stringBuilder.Append(" (");
				stringBuilder.Append(" FAcctgSystemId,FAcctgOrgId,FACCTPOLICYID,orderNO, FOWNERNO,FOwnerName,dimid ,FGroupByField ,FPRICE,FAmount,FQTY");
				stringBuilder.Append(" )");
				stringBuilder.AppendFormat("SELECT FAcctgSystemId,FAcctgOrgId,FACCTPOLICYID,4,FOWNERNO,to_char(FOwnerName) || N'-{0}' as FOwnerName,max(dimid)+1 as dimid,FOwnerNo as FGroupByField", this.strTotal);
				stringBuilder.Append(sumColumns.ToString());
				stringBuilder.AppendFormat(" FROM {0} ", tableName);
				stringBuilder.AppendLine(" where orderNo = 2 ");
				stringBuilder.Append(" group by FAcctgSystemId,FAcctgOrgId,FACCTPOLICYID,FOWNERNO,FOwnerName ");
				break;
			case "5":
				stringBuilder.AppendFormat(" insert /*+append*/ into {0}", tableName);
				stringBuilder.Append(" (");
				stringBuilder.Append(" FAcctgSystemId,FAcctgOrgId,FACCTPOLICYID,orderNO,FSTOCKORGNO,FStockOrgName,dimid ,FGroupByField ,FPRICE,FAmount,FQTY");
				stringBuilder.Append(" )");
				stringBuilder.AppendFormat("SELECT  FAcctgSystemId,FAcctgOrgId,FACCTPOLICYID,4,FSTOCKORGNO,To_Char(FStockOrgName) || N'-{0}' as FStockOrgName ,max(dimid)+1 as dimid, FStockOrgNo as FGroupByField", this.strTotal);
				stringBuilder.Append(sumColumns.ToString());
				stringBuilder.AppendFormat(" FROM {0} ", tableName);
				stringBuilder.AppendLine(" where orderNo = 2 ");
				stringBuilder.Append(" group by FAcctgSystemId,FAcctgOrgId,FACCTPOLICYID,FSTOCKORGNO,FStockOrgName ");
				break;
			case "6":
				stringBuilder.AppendFormat(" insert /*+append*/ into {0}", tableName);
				stringBuilder.Append(" (");
				stringBuilder.Append(" FAcctgSystemId,FAcctgOrgId,FACCTPOLICYID,orderNO,FStockNo,FStockName,dimid,FGroupByField  ,FPRICE,FAmount,FQTY ");
				stringBuilder.Append(" )");
				stringBuilder.AppendFormat("SELECT  FAcctgSystemId,FAcctgOrgId,FACCTPOLICYID,4,FStockNo,to_char(FStockName) || N'-{0}' as FStockName,max(dimid)+1 as dimid,FStockNo as FGroupByFIeld", this.strTotal);
				stringBuilder.Append(sumColumns.ToString());
				stringBuilder.AppendFormat(" FROM {0} ", tableName);
				stringBuilder.AppendLine(" where orderNo = 2 ");
				stringBuilder.Append(" group by FAcctgSystemId,FAcctgOrgId,FACCTPOLICYID,FStockNo,FStockName ");
				break;
			}
			DBUtils.Execute(base.Context, stringBuilder.ToString());
			stringBuilder.Clear();
		}
		/// <summary>
		/// Maps a total-type key to a column name. Key 0 gives the material name, 3 the range
		/// number, 4 FOWNERNO, 5 the stock organization number and 6 the warehouse number. Any
		/// other key gives the material number.
		/// </summary>
		private string GetOrderField(string groupKey)
		{
			string result;
			switch (groupKey)
			{
			case "0":
				result = "FMaterialName";
				break;
			case "3":
				result = "FACCTGRANGENO";
				break;
			case "4":
				result = "FOWNERNO";
				break;
			case "5":
				result = "FSTOCKORGNO";
				break;
			case "6":
				result = "FSTOCKNO";
				break;
			default:
				result = "FMATERIALNO";
				break;
			}
			return result;
		}
		/// <summary>
		/// Links entries to adjustment bills of business type 0 with forbid status 'A' in the same
		/// accounting run. Min() folds several bills per key into one source row, so MERGE finds at
		/// most one match per target row. For layout 1, a first merge matches on the inventory
		/// dimension. The second matches on the accounting dimension (DIMID) and only updates rows
		/// still at FADJUSTMENTBILLID 0, so it never overwrites a link the first merge set.
		/// </summary>
		private void UpdateAdjBillInfo(string tableName)
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (this.DispalyDimType == 1)
			{
				stringBuilder.AppendFormat(" merge into {0} T0 using ", tableName);
				stringBuilder.AppendFormat("  (select Min(ADJUST.FID) FID,Min(ADJUST.FBILLNO)FBILLNO,Min(ADJUSTENTRY.FENTRYID)FENTRYID,ADJUSTENTRY.FDIMEENTRYID,ADJUSTENTRY.FSEQENTRYID,ADJUST.FACCTGID ", new object[0]);
				stringBuilder.AppendFormat("  from {0} ADJUST ", "T_HS_AdjustmentBill");
				stringBuilder.AppendFormat("  inner join {0} ADJUSTENTRY on ADJUST.FID = ADJUSTENTRY.FID  ", "T_HS_AdjustmentBillEntry");
				stringBuilder.AppendFormat("  where ADJUST.FBUSINESSTYPE = '{0}' and ADJUST.FFORBIDSTATUS ='A' and adjust.FACCTGID = {1} group by ADJUSTENTRY.FDIMEENTRYID,ADJUSTENTRY.FSEQENTRYID,ADJUST.FACCTGID ) T ", 0L, this.AcctgId);
				stringBuilder.AppendFormat("  on (T.FDIMEENTRYID = T0.FDIMEENTRYID and T.FSEQENTRYID = T0.FSEQENTRYID and T.FACCTGID = T0.FOUTACCTID) ", new object[0]);
				stringBuilder.AppendFormat("  when matched then update set T0.FADJUSTMENTBILLID = T.FID,T0.FADJUSTMENTBILLENTRYID = T.FENTRYID, T0.FADJUSTMENTBILLNO = T.FBILLNO ", new object[0]);
				DBUtils.Execute(base.Context, stringBuilder.ToString());
			}
			// Clearing the builder lets it serve the second statement whether or not the first
			// merge ran.
			stringBuilder.Clear();
			stringBuilder.AppendFormat(" merge into {0} T0 using ", tableName);
			stringBuilder.AppendFormat("  (select Min(ADJUST.FID) FID,Min(ADJUST.FBILLNO)FBILLNO,Min(ADJUSTENTRY.FENTRYID)FENTRYID,ADJUSTENTRY.FACCTGDIMEENTRYID,ADJUSTENTRY.FSEQENTRYID,ADJUST.FACCTGID ", new object[0]);
			stringBuilder.AppendFormat("  from {0} ADJUST ", "T_HS_AdjustmentBill");
			stringBuilder.AppendFormat("  inner join {0} ADJUSTENTRY on ADJUST.FID = ADJUSTENTRY.FID  ", "T_HS_AdjustmentBillEntry");
			stringBuilder.AppendFormat("  where ADJUST.FBUSINESSTYPE = '{0}' and ADJUST.FFORBIDSTATUS ='A' and adjust.FACCTGID = {1} group by ADJUSTENTRY.FACCTGDIMEENTRYID,ADJUSTENTRY.FSEQENTRYID,ADJUST.FACCTGID ) T ", 0L, this.AcctgId);
			stringBuilder.AppendFormat("  on (T.FACCTGDIMEENTRYID = T0.DIMID and T.FSEQENTRYID = T0.FSEQENTRYID and T.FACCTGID = T0.FOUTACCTID) ", new object[0]);
			stringBuilder.AppendFormat("  when matched then update set T0.FADJUSTMENTBILLID = T.FID,T0.FADJUSTMENTBILLENTRYID = T.FENTRYID, T0.FADJUSTMENTBILLNO = T.FBILLNO ", new object[0]);
			// Every row starts at FADJUSTMENTBILLID 0 from InsertSubTotal, so this condition only
			// excludes rows the layout-1 merge has already linked.
			stringBuilder.AppendFormat(" where T0.FADJUSTMENTBILLID = 0 ", new object[0]);
			DBUtils.Execute(base.Context, stringBuilder.ToString());
		}
	}
}
