/*
 * Fills the expense grid of a child dialog for one estimate bill entry, then returns the edited
 * rows to the parent. If the parent passes an ExpenseObj collection, those rows are copied in
 * directly. Otherwise an index record decides where the expenses come from: the source bill
 * itself, or entry data in the configured expense accounting table, with the source bill used as a
 * fallback when that table has no rows. On OK the grid rows and their summed amount go back to the
 * parent. F7 and typed-number lookups on the expense field share GetFilter, and
 * ShowDisabledExpense changes their behaviour while AfterCreateNewData is loading rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;


namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 暂估单-费用页签动态表单插件
    /// </summary>
	public class InStockEstimateExpense : AbstractDynamicFormPlugIn
	{
		private const string FEXPENSEID = "FEXPENSEID";

		private const string FEXPAmount = "FEXPAmount";

		private const string FTotalExpAmount = "FTotalExpAmount";

		private const string FExpEntity = "FExpEntity";

		private const string FLockTag = "FLockTag";

		private Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection ExpenseObj;

		private bool ShowDisabledExpense;

		public override void AfterCreateNewData(EventArgs e)
		{
			base.AfterCreateNewData(e);
			// Without a parent view the method returns before setting anything, so
			// ShowDisabledExpense keeps its previous value.
			Kingdee.BOS.Core.DynamicForm.IDynamicFormView parentFormView = base.View.ParentFormView;
			if (parentFormView == null)
			{
				return;
			}
			object customParameter = parentFormView.OpenParameter.GetCustomParameter("LockTag");
			// LockTag is copied only when it is present and not an empty string, so a blank value
			// leaves FLockTag at its default.
			if (customParameter != null && customParameter.ToString() != "")
			{
				string fLockTag = customParameter.ToString();
				base.View.Model.SetValue("FLockTag", fLockTag);
			}
			customParameter = parentFormView.OpenParameter.GetCustomParameter("SelectedBillForm");
			if (customParameter != null && customParameter.ToString() != "")
			{
				string fSelectedBillForm = customParameter.ToString();
				base.View.Model.SetValue("FSelectedBillForm", fSelectedBillForm);
			}
			// Stays true while rows are filled, so expense lookups started during loading also
			// list disabled items. The end of this method sets it back to false, so later user picks see only
			// enabled items.
			this.ShowDisabledExpense = true;
			// BillNO and BillForm must be present, because ToString on a null value throws; the
			// numeric parameters become 0 when null through Convert.ToInt64.
			string text = base.View.OpenParameter.GetCustomParameter("BillNO").ToString();
			string billFormId = base.View.OpenParameter.GetCustomParameter("BillForm").ToString();
			Convert.ToInt64(base.View.OpenParameter.GetCustomParameter("BillFID"));
			long num = Convert.ToInt64(base.View.OpenParameter.GetCustomParameter("BillEntryID"));
			long acctSystemId = Convert.ToInt64(base.View.OpenParameter.GetCustomParameter("AcctSystemId"));
			long acctOrgId = Convert.ToInt64(base.View.OpenParameter.GetCustomParameter("AcctOrgId"));
			long acctPolicyId = Convert.ToInt64(base.View.OpenParameter.GetCustomParameter("AcctPolicyId"));
			long localCurrId = Convert.ToInt64(base.View.OpenParameter.GetCustomParameter("LocalCurrId"));
			base.View.Model.SetValue("FCURRENCYID", localCurrId);
			// Rate defaults to 1 when absent, and it is only applied to amounts read from the
			// source bill.
			decimal rate = base.View.OpenParameter.GetCustomParameter("Rate") == null ? Convert.ToDecimal(1) : Convert.ToDecimal(base.View.OpenParameter.GetCustomParameter("Rate"));
			// Rows passed by the parent take priority, and no database lookup is made when
			// ExpenseObj is supplied.
			if (base.View.ParentFormView.OpenParameter.GetCustomParameter("ExpenseObj") != null)
			{
				int expenseRow = 0;
				this.ExpenseObj = (Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection)base.View.ParentFormView.OpenParameter.GetCustomParameter("ExpenseObj");
				// An empty collection leaves the grid exactly as it was created.
				if (this.ExpenseObj != null && this.ExpenseObj.Count > 0)
				{
					// Existing rows are cleared first so the new rows can be created at indexes 0,
					// 1, 2 and so on, in the same order as the collection.
					base.Model.DeleteEntryData("FExpEntity");
					Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = base.View.Model.BusinessInfo.GetEntity("FExpEntity");
					// All rows are created between BeginIniti and EndIniti, and the grid is
					// refreshed once, afterwards.
					base.View.Model.BeginIniti();
					foreach (Kingdee.BOS.Orm.DataEntity.DynamicObject item in this.ExpenseObj)
					{
						base.View.Model.CreateNewEntryRow(entity, expenseRow);
						// The passed rows use the keys EXPENSEID and EXPAmount, which are the same
						// keys ButtonClick reads from the grid rows it sends back.
						base.View.Model.SetValue("FEXPENSEID", item["EXPENSEID"], expenseRow);
						base.View.Model.SetValue("FEXPAmount", item["EXPAmount"], expenseRow);
						expenseRow++;
					}
					base.View.Model.EndIniti();
					base.View.UpdateView("FExpEntity");
				}
			}
			else
			{
				bool flag = CommonServiceHelper.IsMainAcctSystem(base.Context, acctSystemId);
				bool isDefaultPolicy = false;
				// The policy counts as the default only when it equals the default policy for this
				// accounting org and system.
				long defaultAccountPolicyID = CommonServiceHelper.GetDefaultAccountPolicyID(base.Context, acctOrgId, acctSystemId);
				if (defaultAccountPolicyID == acctPolicyId)
				{
					isDefaultPolicy = true;
				}
				// Selects index records marked as cost-estimate for the calling bill form, with
				// the form id placed inside quotes.
				string indexFilter = string.Format(" {0}= '1' and {1}='{2}' ", "FIsCostEstimate", "FBillFromId", billFormId);
				Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection outInStockIndexData = OutInStockIndexServiceHelper.GetOutInStockIndexData(base.Context, acctSystemId, acctOrgId, indexFilter);
				if (outInStockIndexData != null && outInStockIndexData.Count > 0)
				{
					// Only the first matching index record is used; if there is none, the grid is
					// left untouched.
					Kingdee.BOS.Orm.DataEntity.DynamicObject dynamicObject = outInStockIndexData[0];
					_ = dynamicObject["FCostAcctgTable"].ToString();
					string expenseAcctgTable = dynamicObject["FExpenseAcctgTable"].ToString();
					string billNoKey = dynamicObject["FBillNoKey"].ToString();
					_ = dynamicObject["FBillIdKey"].ToString();
					string entryQueryKey = dynamicObject["FEntryQutryKey"].ToString();
					string expenseItemField = dynamicObject["FExpenseItemField"].ToString();
					string expenseAmountField = dynamicObject["FExpenseAmountField"].ToString();
					_ = dynamicObject["FExpenseInTable"].ToString();
					// An empty arg means no rate field is configured, and then amounts are never
					// scaled by Rate.
					string arg = string.IsNullOrWhiteSpace(dynamicObject["FRateField"].ToString()) ? "" : dynamicObject["FRateField"].ToString();
					Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection dynamicObjectCollection = null;
					bool readFromSourceBill = false;
					// The source bill is considered only when both FExpenseInTable and
					// FExpenseItemField are filled in; otherwise the accounting table is the only
					// source.
					if (!string.IsNullOrWhiteSpace(dynamicObject["FExpenseInTable"].ToString()) && !string.IsNullOrWhiteSpace(dynamicObject["FExpenseItemField"].ToString()))
					{
						// For the main accounting system under its default policy, expenses are
						// read straight from the source bill by bill number and entry id.
						if (flag && isDefaultPolicy)
						{
							QueryBuilderParemeter para = new QueryBuilderParemeter
							{
								FormId = billFormId,
								SelectItems = SelectorItemInfo.CreateItems(new string[2] { expenseItemField, expenseAmountField }),
								FilterClauseWihtKey = $" {billNoKey}=@FBILLNO and {entryQueryKey}=@FENTRYID "
							};
							List<SqlParam> list = new List<SqlParam>();
							list.Add(new SqlParam("@FBILLNO", DbType.String, text));
							list.Add(new SqlParam("@FENTRYID", DbType.Int64, num));
							dynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(base.Context, para, list);
							readFromSourceBill = true;
						}
						else
						{
							// Otherwise the accounting table is tried first, and when it returns
							// rows the field names switch to FEXPENSEID and FAMOUNT_LC, the
							// columns of that result.
							dynamicObjectCollection = InStockEstimateServiceHelper.GetEntryExpenData(base.Context, acctSystemId, acctOrgId, acctPolicyId, num, expenseAcctgTable);
							if (dynamicObjectCollection != null && dynamicObjectCollection.Count > 0)
							{
								expenseItemField = "FEXPENSEID";
								expenseAmountField = "FAMOUNT_LC";
							}
							else
							{
								// If the accounting table has no rows, this runs the same
								// source-bill query as the main-system branch.
								QueryBuilderParemeter fallbackQuery = new QueryBuilderParemeter
								{
									FormId = billFormId,
									SelectItems = SelectorItemInfo.CreateItems(new string[2] { expenseItemField, expenseAmountField }),
									FilterClauseWihtKey = $" {billNoKey}=@FBILLNO and {entryQueryKey}=@FENTRYID "
								};
								List<SqlParam> sourceParams = new List<SqlParam>();
								sourceParams.Add(new SqlParam("@FBILLNO", DbType.String, text));
								sourceParams.Add(new SqlParam("@FENTRYID", DbType.Int64, num));
								dynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(base.Context, fallbackQuery, sourceParams);
								readFromSourceBill = true;
							}
						}
					}
					else
					{
						// With no source-bill configuration the column names are switched even
						// when no rows come back, which does no harm because an empty result is
						// not written to the grid.
						dynamicObjectCollection = InStockEstimateServiceHelper.GetEntryExpenData(base.Context, acctSystemId, acctOrgId, acctPolicyId, num, expenseAcctgTable);
						expenseItemField = "FEXPENSEID";
						expenseAmountField = "FAMOUNT_LC";
					}
					// No rows means the grid created with the form is kept unchanged.
					if (dynamicObjectCollection != null && dynamicObjectCollection.Count > 0)
					{
						int newRowIndex = 0;
						base.Model.DeleteEntryData("FExpEntity");
						Kingdee.BOS.Core.Metadata.EntityElement.Entity expEntity = base.View.Model.BusinessInfo.GetEntity("FExpEntity");
						base.View.Model.BeginIniti();
						foreach (Kingdee.BOS.Orm.DataEntity.DynamicObject expenseData in dynamicObjectCollection)
						{
							base.View.Model.CreateNewEntryRow(expEntity, newRowIndex);
							base.View.Model.SetValue("FEXPENSEID", expenseData[expenseItemField], newRowIndex);
							// Only source-bill amounts are scaled, and only when a rate field
							// exists; for example, amount 100 with Rate 6.5 gives 650, while
							// accounting-table amounts are written as read.
							if (!string.IsNullOrWhiteSpace(arg) && readFromSourceBill)
							{
								base.View.Model.SetValue("FEXPAmount", Convert.ToDecimal(expenseData[expenseAmountField]) * rate, newRowIndex);
							}
							else
							{
								base.View.Model.SetValue("FEXPAmount", expenseData[expenseAmountField], newRowIndex);
							}
							newRowIndex++;
						}
						base.View.Model.EndIniti();
						base.View.UpdateView("FExpEntity");
					}
				}
			}
			// Reset here so that lookups the user starts after loading follow the normal rule.
			this.ShowDisabledExpense = false;
		}

		public override void ButtonClick(ButtonClickEventArgs e)
		{
			if (e.Key.ToUpperInvariant() == "FCMDOK")
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				decimal num = new decimal(0);
				Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = base.View.Model.BusinessInfo.GetEntity("FExpEntity");
				Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entity);
				// An empty grid gets one row with the default material expense id and amount 0, so
				// the parent always receives at least one row.
				if (entityDataObject.Count == 0)
				{
					base.View.Model.CreateNewEntryRow("FExpEntity");
					base.View.Model.SetValue("FEXPENSEID", CommonServiceHelper.GetDefaultMaterialExpenseID(base.Context));
					base.View.Model.SetValue("FEXPAmount", 0);
					// The grid is read again so the collection includes the row just added.
					entityDataObject = base.View.Model.GetEntityDataObject(entity);
				}
				if (entityDataObject != null)
				{
					// If the expense-id check fails, the click is cancelled and the dialog stays
					// open for correction.
					if (!CommonBusinessUtils.CheckInputData(base.View, entityDataObject, "EXPENSEID_Id"))
					{
						e.Cancel = true;
						return;
					}
					foreach (Kingdee.BOS.Orm.DataEntity.DynamicObject item in entityDataObject)
					{
						// For example, rows of 30 and 20.5 return FTotalExpAmount 50.5 together
						// with the rows themselves under ExpenDynamicObject.
						num += Convert.ToDecimal(item["EXPAmount"]);
					}
					dictionary.Add("ExpenDynamicObject", entityDataObject);
					dictionary.Add("FTotalExpAmount", num);
					base.View.ReturnToParentWindow(dictionary);
				}
				else
				{
					base.View.ReturnToParentWindow(null);
				}
				base.View.Close();
			}
			else if (e.Key.ToUpperInvariant() == "FCMDCANCLE")
			{
				// Cancel closes the dialog without returning anything to the parent.
				base.View.Close();
			}
		}

		public override void BeforeF7Select(BeforeF7SelectEventArgs e)
		{
			base.BeforeF7Select(e);
			if (this.ShowDisabledExpense)
			{
				// While rows are loading, the lookup is opened with IsShowUsed set to false.
				e.IsShowUsed = false;
			}
			// A filter is applied only to the expense field; an empty result leaves the list's own
			// filter unchanged.
			string filter = GetFilter(e.FieldKey.ToUpperInvariant(), e.Row);
			if (!string.IsNullOrEmpty(filter))
			{
				e.ListFilterParameter.Filter = filter;
			}
		}

		public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
		{
			base.BeforeSetItemValueByNumber(e);
			// Typing a number into the field follows the same rules as the F7 lookup, so both ways
			// of picking an expense are limited alike.
			if (this.ShowDisabledExpense)
			{
				e.IsShowUsed = false;
			}
			string keyUpper = e.BaseDataFieldKey.ToUpperInvariant();
			string filter = GetFilter(keyUpper, e.Row);
			if (!string.IsNullOrEmpty(filter))
			{
				e.Filter = filter;
			}
		}

		/// <summary>
		/// 获取过滤条件
		/// </summary>
		/// <param name="keyUpper"></param>
		/// <param name="row"></param>
		/// <returns></returns>
		private string GetFilter(string keyUpper, int row)
		{
			StringBuilder stringBuilder = new StringBuilder();
			string text = keyUpper;
			string fieldKey = text;
			// Any key other than FEXPENSEID returns an empty string, which the callers treat as no
			// filter.
			if (fieldKey == null || !(fieldKey == "FEXPENSEID"))
			{
				return stringBuilder.ToString();
			}
			// The filter text is built by CommonBusinessUtils from the expense ids it collects for
			// this grid and row; AppendLine adds a trailing line break to it.
			stringBuilder.AppendLine(CommonBusinessUtils.GetExpenseItemFilter(CommonBusinessUtils.GetSelectedExpItemId(base.View, row, "FExpEntity", "EXPENSEID")));
			return stringBuilder.ToString();
		}
	}
}
