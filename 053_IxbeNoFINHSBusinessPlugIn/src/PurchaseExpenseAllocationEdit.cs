/*
 * Loads payable lines (AP_Payable) and stock lines (STK_V_INSTOCK) into two grids through filter
 * dialogs, and splits payable amounts over the ticked stock lines. Ticking rows copies them into
 * APSelectDynObjCol and ISSelectDynObjCol, and every later step reads only these two lists. The
 * Allocation button runs AllocationCheck and then GotoAllocate, which checks the payable lines and
 * queues DoActionUnderNetworkControl on a background worker. That worker takes a network mutex and
 * calls AllocationAmount, which splits each payable bill over the stock rows by FDistributeType
 * and posts the pairs to HookServiceHelper.PurchaseHook. AfterCreateNewData must run first,
 * because it creates the two selection lists that every handler uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
	/// <summary>
	/// All state lives in instance fields: the two selection lists, the payable groups, the last
	/// filter results, the running totals and the progress rate. Events on the same form instance
	/// share these fields, including the background allocation started by DoTaskForAllocate.
	/// </summary>
	[Description("采购费用分配")]
	public class PurchaseExpenseAllocationEdit : AbstractDynamicFormPlugIn
	{
		/// <summary>
		/// 每次加载最大库存单据行数
		/// </summary>
		protected int StockBillMaxCount { get; set; }

		/// <summary>
		/// Set in WriteHookLog from the payable currency before any DistributeAmount call, and used
		/// there as the rounding mode for each stock row's share.
		/// </summary>
		private BOSEnums.Enu_RoundType RoundTypeFor { get; set; }

		/// <summary>
		/// Field keys of the form. The FAP* keys belong to the payable grid FAPEntity and the FIS*
		/// keys to the stock grid FISEntity. The methods below spell these keys as string literals,
		/// so a renamed form field must be changed in those literals as well.
		/// </summary>
		private const string FHookType = "FHookType";

		/// <summary>
		/// Equals the value AfterCreateNewData writes into FHookType for a new form; GetBillData
		/// also uses "1" as the default when FHookType is empty.
		/// </summary>
		private const string FHookType_Expen = "1";

		private const string FDistributeType = "FDistributeType";

		private const string FHookDate = "FHookDate";

		private const string FAPEntity = "FAPEntity";

		private const string FAPID = "FAPID";

		private const string FAPENTRYID = "FAPENTRYID";

		private const string FAPCheckBox = "FAPCheckBox";

		private const string FAPExpenseId = "FAPExpenseId";

		private const string FAPBillNo = "FAPBillNo";

		private const string FAPSEQ = "FAPSEQ";

		private const string FAPQty = "FAPQty";

		private const string FAPAmount = "FAPAmount";

		private const string FAPOtherAmount = "FAPOtherAmount";

		private const string FAPDistributeAmt = "FAPDistributeAmt";

		private const string FAPCurrencyId = "FAPCurrencyId";

		private const string FAPUNITID = "FAPUNITID";

		private const string FAPPrice = "FAPPrice";

		private const string FAPFINDate = "FAPFINDate";

		private const string FAPBillDate = "FAPBillDate";

		private const string FAPSettleOrgId = "FAPSettleOrgId";

		private const string FAPSupplierId = "FAPSupplierId";

		private const string FAPBillType = "FAPBillType";

		private const string FAPEXCHANGERATE = "FAPEXCHANGERATE";

		private const string FAPEXCHANGERATETYPE = "FAPEXCHANGERATETYPE";

		private const string FISEntity = "FISEntity";

		private const string FISID = "FISID";

		private const string FISENTRYID = "FISENTRYID";

		private const string FISCheckBox = "FISCheckBox";

		private const string FISMaterialId = "FISMaterialId";

		private const string FISBillNo = "FISBillNo";

		private const string FISSEQ = "FISSEQ";

		private const string FISQty = "FISQty";

		private const string FISAmount = "FISAmount";

		private const string FISAmount_LC = "FISAmount_LC";

		private const string FISDistributeAmt = "FISDistributeAmt";

		private const string FISDistributeValue = "FISDistributeValue";

		private const string FISCurrencyId = "FISCurrencyId";

		private const string FISUNITID = "FISUNITID";

		private const string FISPrice = "FISPrice";

		private const string FISBusinessDate = "FISBusinessDate";

		private const string FISBillDate = "FISBillDate";

		private const string FISSettleOrgId = "FISSettleOrgId";

		private const string FISSupplierId = "FISSupplierId";

		private const string FISBillType = "FISBillType";

		private const string FISSTOCKORGID = "FISSTOCKORGID";

		private const string FISOBJECTTYPEID = "FISOBJECTTYPEID";

		private const string Data_SourceDB = "FROMDB";

		/// <summary>
		/// Decimal places for the FISDistributeValue editor, applied in AfterBindData. The weights
		/// computed in SetDistributeValue are also rounded to 4 places with Math.Round.
		/// </summary>
		private short iDistributeDec = 4;

		/// <summary>
		/// Localized operation name. GetOperation uses it for the mutex operation and WriteLog uses
		/// it in the log description.
		/// </summary>
		private string operName = ResManager.LoadKDString("分配", "003043000000814", SubSystemType.FINANCIAL, new object[0]);

		/// <summary>
		/// The same id and operation key that GetOperation builds as literals. The network mutex in
		/// DoActionUnderNetworkControl is keyed on that operation.
		/// </summary>
		private const string operID = "9d54b7ce7e3f4f949f23b28fa585c60d";

		private const string operNumber = "Allcation";

		/// <summary>
		/// Ticked payable rows. SetMultCheck adds and removes the grid's own row objects, so a
		/// later edit to a grid row is seen here. The list is created in AfterCreateNewData and
		/// emptied after each filter reload and after a successful allocation.
		/// </summary>
		private DynamicObjectCollection APSelectDynObjCol = null;

		/// <summary>
		/// Ticked stock rows, kept the same way as APSelectDynObjCol. DistributeAmount and
		/// SetColValue write distribute values, signs and amounts straight into these row objects.
		/// </summary>
		private DynamicObjectCollection ISSelectDynObjCol = null;

		/// <summary>
		/// Ticked payable rows grouped by APBillNo. AllocationCheck builds it, and AllocationAmount
		/// makes one WriteHookLog call per group, so the check must run before the allocation.
		/// </summary>
		private Dictionary<string, List<DynamicObject>> dicAPSelectDynObjCol;

		/// <summary>
		/// Hook log id returned by the service on a successful allocation.
		/// </summary>
		private long iHookLogId;

		/// <summary>
		/// Filter results from the last OpenFilter calls. They are kept so GetBillData can run the
		/// same query again after an allocation without opening the dialog.
		/// </summary>
		private object ReturnAPFilterObj = null;

		private object ReturnStockFilterObj = null;

		/// <summary>
		/// Running totals shown in FISSumQty, FISSumAmount and FISSumWeight. Quantity and amount
		/// are updated a step at a time as rows are ticked or unticked; the weight is mostly
		/// recomputed in ComputeDiyWeight. ClearSelectedStockQtyAmount sets all three to zero.
		/// </summary>
		private decimal sumStockQty;

		private decimal sumStockAmount;

		private decimal sumStockWeight;

		/// <summary>
		/// Progress percent. DoTaskForAllocate sets it to 0 and then 30, AsyncCallback sets it to
		/// 100, and OnQueryProgressValue reads it and counts it up.
		/// </summary>
		private int _processRate;

		/// <summary>
		/// Set when a block of rows is pasted into a grid. The next toolbar click clears it and
		/// removes empty stock rows.
		/// </summary>
		private bool isBlockPast = false;

		private Dictionary<long, decimal> toBaseUnitDic;

		/// <summary>
		/// Lazily built map from each unit id to its rate to the base unit of its unit group; all
		/// units are loaded once per form instance. Base units map to 1. Other units map to
		/// numerator divided by denominator, rounded with the base unit's precision and round type.
		/// Key 0 maps to 0, so a material with no weight or volume unit gets a weight of 0 in
		/// SetDistributeValue instead of a missing-key error.
		/// </summary>
		protected Dictionary<long, decimal> ToBaseUnitDic
		{
			get
			{
				if (this.toBaseUnitDic == null)
				{
					this.toBaseUnitDic = new Dictionary<long, decimal>();
					// The order FIsBaseUnit desc puts base units first, so the precision and round
					// type of each group are in the dictionary before any other unit of that group
					// is read.
					QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter
					{
						FormId = "BD_UNIT",
						SelectItems = SelectorItemInfo.CreateItems(new string[]
						{
							"FUNITID",
							"FUnitGroupId",
							"FIsBaseUnit",
							"FCurrentUnitId",
							"FDestUnitId",
							"FConvertNumerator",
							"FConvertDenominator",
							"FPrecision",
							"FRoundType"
						}),
						OrderByClauseWihtKey = "FIsBaseUnit desc "
					};
					Dictionary<long, Tuple<int, BOSEnums.Enu_RoundType>> dictionary = new Dictionary<long, Tuple<int, BOSEnums.Enu_RoundType>>();
					DynamicObjectCollection dynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryBuilderParemeter, null);
					if (dynamicObjectCollection != null && dynamicObjectCollection.Count > 0)
					{
						foreach (DynamicObject dynamicObject in dynamicObjectCollection)
						{
							long key = Convert.ToInt64(dynamicObject["FUNITID"]);
							long unitGroupId = Convert.ToInt64(dynamicObject["FUnitGroupId"]);
							// A base unit converts to itself at rate 1. Its precision and round
							// type are stored per unit group so the group's other units can use
							// them for rounding.
							if (Convert.ToBoolean(dynamicObject["FIsBaseUnit"]))
							{
								int precision = Convert.ToInt32(dynamicObject["FPrecision"]);
								BOSEnums.Enu_RoundType roundType = (BOSEnums.Enu_RoundType)Convert.ToInt32(dynamicObject["FRoundType"]);
								dictionary[unitGroupId] = new Tuple<int, BOSEnums.Enu_RoundType>(precision, roundType);
								this.toBaseUnitDic[key] = 1;
							}
							else
							{
								decimal d = Convert.ToDecimal(dynamicObject["FConvertNumerator"]);
								decimal num = Convert.ToDecimal(dynamicObject["FConvertDenominator"]);
								// For example, a numerator of 1000 and a denominator of 1 give a
								// rate of 1000, rounded with the group's base-unit settings. A
								// unit whose group has no base-unit row makes the dictionary
								// indexer throw.
								decimal toBaseRate = FieldFormatterUtil.MathRound(d / num, dictionary[unitGroupId].Item2, dictionary[unitGroupId].Item1);
								this.toBaseUnitDic[key] = toBaseRate;
							}
						}
					}
					this.toBaseUnitDic[0L] = 0;
				}
				return this.toBaseUnitDic;
			}
		}

		/// <summary>
		/// Sets defaults for a new form and creates the two empty selection lists from the grid
		/// entity types. Every later handler calls Count, Add or Clear on these lists without a
		/// null check.
		/// </summary>
		public override void AfterCreateNewData(EventArgs e)
		{
			base.AfterCreateNewData(e);
			this.HideProgressBar();
			// Gets today's date in the current user's time zone and writes it as the default hook
			// date.
			DateTime dateTime = TimeServiceHelper.GetDateTime(base.Context, base.Context.CurrentUserTimeZone);
			base.View.Model.SetValue("FHookType", 1.ToString());
			base.View.Model.SetValue("FHookDate", dateTime.ToShortDateString());
			Entity entity = base.View.Model.BusinessInfo.GetEntity("FAPEntity");
			Entity isEntity = base.View.Model.BusinessInfo.GetEntity("FISEntity");
			this.APSelectDynObjCol = new DynamicObjectCollection(entity.DynamicObjectType, null);
			this.ISSelectDynObjCol = new DynamicObjectCollection(isEntity.DynamicObjectType, null);
		}

		public override void AfterBindData(EventArgs e)
		{
			base.AfterBindData(e);
			base.View.GetFieldEditor<DecimalFieldEditor>("FISDistributeValue", -1).Scale = (short)this.iDistributeDec;
			this.HideProgressBar();
		}

		/// <summary>
		/// Runs the paste cleanup before handling the button, so empty pasted rows are gone before
		/// any filter, clear or allocation step reads the stock grid.
		/// </summary>
		public override void BarItemClick(BarItemClickEventArgs e)
		{
            base.BarItemClick(e);
			if (this.isBlockPast)
			{
				this.isBlockPast = false;
				Entity entity = base.View.Model.BusinessInfo.GetEntity("FISEntity");
				DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(entity);
				// ISENTRYID is passed to the helper that removes the empty rows left by a paste.
				CommonBusinessUtils.RemoveEmptyRowOnDynamicObjs(entityDataObject, "ISENTRYID");
				base.View.UpdateView("FISEntity");
			}
            switch (e.BarItemKey.ToUpperInvariant())
            {
				// Clear empties both grids, both selection lists and the three displayed totals,
				// so no selection points at a deleted row.
				case "TBCLEAR":
					this.Model.DeleteEntryData("FAPEntity");
					this.Model.DeleteEntryData("FISEntity");
					if (this.APSelectDynObjCol.Count > 0)
					{
						this.APSelectDynObjCol.Clear();
					}
					if (this.ISSelectDynObjCol.Count > 0)
					{
						this.ISSelectDynObjCol.Clear();
					}
					this.ClearSelectedStockQtyAmount();
					break;
				case "TBAPFILTER":
                    this.OpenFilter("AP_Payable");
					break;
				case "TBISFILTER":
                    this.OpenFilter("STK_V_INSTOCK");
					break;
				// AllocationCheck may itself start the allocation from a Yes/No dialog callback.
				// In that case it returns false here, and GotoAllocate runs from the callback
				// instead.
				case "TBALLOCATION":
                    if (this.AllocationCheck())
                    {
                        this.GotoAllocate();
                    }
					break;
				case "TBAPBILL":
                    this.ShowBill("AP_Payable");
					break;
				case "TBISBILL":
                    this.ShowBill("STK_V_INSTOCK");
					break;
				// Opens the hook log list for the ticked stock bills, not a single bill.
				case "TBHOOKLOG":
                    this.ShowBill("HS_HookSearch");
					break;
			}
			
		}

		/// <summary>
		/// Routes field changes to selection and weight updates. Checkbox changes reach here after
		/// the new value is already in the row, which is why the sum helpers read the row's current
		/// tick state.
		/// </summary>
		public override void DataChanged(DataChangedEventArgs e)
		{
			base.DataChanged(e);
			bool flag = false;
			int row = 0;
            switch (e.Field.Key.ToUpperInvariant())
            {
				// GetBillData passes FHookType to the stock query, so the loaded stock rows, the
				// stock selection and the totals are all dropped when the hook type changes.
				case "FHOOKTYPE":
					base.View.Model.DeleteEntryData("FISEntity");
					if (this.ISSelectDynObjCol != null)
					{
						this.ISSelectDynObjCol.Clear();
					}
					this.ClearSelectedStockQtyAmount();
					break;
				case "FAPCHECKBOX":
					flag = Convert.ToBoolean(e.NewValue);
					row = e.Row;
					Entity entity = base.View.Model.BusinessInfo.GetEntity("FAPEntity");
					DynamicObject entityDataObject = base.View.Model.GetEntityDataObject(entity, row);
					DynamicObjectCollection apRows = base.View.Model.GetEntityDataObject(entity);
					// A row with no bill number is a blank row. Ticking it only shows a notice and
					// adds nothing to the selection.
					if (entityDataObject["APBillNo"] == null)
					{
						base.View.ShowMessage(ResManager.LoadKDString("当前并未选中数据，请先过滤出需要的单据再选择！", "003043000000958", SubSystemType.FINANCIAL, new object[0]), MessageBoxType.Notice);
					}
					else
					{
						this.SetMultCheck("FAPEntity", row, apRows, flag);
					}
					break;
				case "FISCHECKBOX":
				// FALLBILLCHECKBOX ticks or unticks every row that shares the clicked row's stock
				// bill number. FISCHECKBOX ticks the clicked row and any other rows selected in
				// the grid.
				case "FALLBILLCHECKBOX":
					flag = Convert.ToBoolean(e.NewValue);
					row = e.Row;
					Entity stockEntity = base.View.Model.BusinessInfo.GetEntity("FISEntity");
					DynamicObjectCollection stockRows = base.View.Model.GetEntityDataObject(stockEntity);
					DynamicObject stockRow = base.View.Model.GetEntityDataObject(stockEntity, row);
					if (stockRow["ISBillNo"] == null)
					{
						base.View.ShowMessage(ResManager.LoadKDString("当前并未选中数据，请先过滤出需要的单据再选择！", "003043000000958", SubSystemType.FINANCIAL, new object[0]), MessageBoxType.Notice);
					}
					else
					{
						if (e.Field.Key.ToUpperInvariant() == "FISCHECKBOX")
						{
							this.SetMultCheck("FISEntity", row, stockRows, flag);
						}
						else
						{
							this.CheckAllBillForStock(stockRows, stockRow, flag);
						}
						// After any change to the stock selection, the weight total is rebuilt
						// from all ticked rows.
						this.ComputeDiyWeight();
					}
					break;
				// A new distribute type recomputes the weight of every ticked stock row, which
				// also turns the weight editor on or off.
				case "FDISTRIBUTETYPE":
					this.SetSelectedDistributeValue();
					break;
				case "FISDISTRIBUTEVALUE":
					this.ComputeDiyWeight();
					break;
			}
		}

		public override void FireEntityBlockPasting(EntityBlockPastingEventArgs e)
		{
			base.FireEntityBlockPasting(e);
			// The paste cleanup is put off until the next toolbar click; see BarItemClick.
			this.isBlockPast = true;
		}

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // Checks the license for the form before the base class opens it.
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }

		public override void OnInitialize(InitializeEventArgs e)
		{
			base.OnInitialize(e);
			// Defaults the parameter form to HS_ExpenseDistributeParaSetting. This is the same
			// metadata GetGetStockBillCurNoPayBillPara loads to read the user parameters.
			if (string.IsNullOrWhiteSpace(base.View.BusinessInfo.GetForm().ParameterObjectId))
			{
				base.View.BusinessInfo.GetForm().ParameterObjectId = "HS_ExpenseDistributeParaSetting";
			}
		}

		/// <summary>
		/// Sets FISDistributeValue for one stock row from FDistributeType: 0 uses quantity, 1 uses
		/// local amount, 3 uses gross weight, 4 uses net weight, 5 uses volume and 6 uses local
		/// bill amount. For type 2 the editor is enabled and the value the user typed is kept. For
		/// every other type the editor is disabled. A type not listed writes 0.
		/// </summary>
		private void SetDistributeValue(int row)
		{
			string text = base.View.Model.GetValue("FDistributeType").ToString();
			if (text == "2")
			{
				base.View.GetFieldEditor("FISDistributeValue", row).Enabled = true;
				return;
			}
			decimal d = 0;
			decimal isQty = Convert.ToDecimal(base.View.Model.GetValue("FISQty", row));
			base.View.GetFieldEditor("FISDistributeValue", row).Enabled = false;
			string allocTypeKey = text;
            DynamicObject dynamicObject;
            long materialProperty;
            switch (allocTypeKey)
            {
                case "0":
                    d = isQty;
                    break;
                case "1":
                    d = Convert.ToDecimal(base.View.Model.GetValue("FISAmount_LC", row));
                    break;
                case "3":
                    dynamicObject = (base.View.Model.GetValue("FISMaterialId", row) as DynamicObject);
                    materialProperty = this.GetMaterialProperty<long>(dynamicObject, "WEIGHTUNITID_ID");
                    // Weight is quantity times the material's gross weight times its weight unit's
                    // base rate, rounded to 4 places. For example, quantity 10, gross weight 2.5
                    // and rate 1000 give 25000.
                    d = Math.Round(isQty * this.GetMaterialProperty<decimal>(dynamicObject, "GROSSWEIGHT") * this.ToBaseUnitDic[materialProperty], 4);
                    break;
                case "4":
                    dynamicObject = (base.View.Model.GetValue("FISMaterialId", row) as DynamicObject);
                    materialProperty = this.GetMaterialProperty<long>(dynamicObject, "WEIGHTUNITID_ID");
                    d = Math.Round(isQty * this.GetMaterialProperty<decimal>(dynamicObject, "NETWEIGHT") * this.ToBaseUnitDic[materialProperty], 4);
                    break;
                case "5":
                    dynamicObject = (base.View.Model.GetValue("FISMaterialId", row) as DynamicObject);
                    long volumeUnitId = this.GetMaterialProperty<long>(dynamicObject, "VOLUMEUNITID_ID");
                    d = Math.Round(isQty * this.GetMaterialProperty<decimal>(dynamicObject, "VOLUME") * this.ToBaseUnitDic[volumeUnitId] * this.ToBaseUnitDic[volumeUnitId] * this.ToBaseUnitDic[volumeUnitId], 4);
                    break;
                case "6":
                    d = Convert.ToDecimal(base.View.Model.GetValue("FISBILLAMOUNT_LC", row));
                    break;
            }
			base.View.Model.SetValue("FISDistributeValue", d, row);
		}

		/// <summary>
		/// Reads a property from the first entry of the material's MATERIALBASE sub-collection. It
		/// needs a non-null material with at least one MATERIALBASE entry.
		/// </summary>
		private T GetMaterialProperty<T>(DynamicObject dy, string propertyName)
		{
            DynamicObject value = (dy["MATERIALBASE"] as DynamicObjectCollection)[0] as DynamicObject;
            return value.GetValue<T>(propertyName);
		}

		/// <summary>
		/// The counter runs over all rows, ticked or not, so the index passed to SetDistributeValue
		/// is the row's real position in the grid.
		/// </summary>
		private void SetSelectedDistributeValue()
		{
			Entity entity = base.View.Model.BusinessInfo.GetEntity("FISEntity");
			DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entity);
			if (entityDataObject == null || entityDataObject.Count == 0)
			{
				return;
			}
			int num = 0;
			foreach (DynamicObject dynamicObject in entityDataObject)
			{
				if (Convert.ToBoolean(dynamicObject["ISCheckBox"]))
				{
					this.SetDistributeValue(num);
				}
				num++;
			}
		}

		/// <summary>
		/// Opens a modal filter form: HS_PurchaseExpenseAllocateAPFilter for payables,
		/// HS_PurchaseExpenseAllocationFilter for stock bills.
		/// </summary>
		private void OpenFilter(string formId)
		{
			ListFilterShowParameter filterShowParameter = new ListFilterShowParameter();
			string text = string.Empty;
			if (formId == "AP_Payable")
			{
				text = "HS_PurchaseExpenseAllocateAPFilter";
			}
			else
			{
				text = "HS_PurchaseExpenseAllocationFilter";
			}
			filterShowParameter.BillFormId = formId;
			filterShowParameter.FormId = text;
			filterShowParameter.ParentPageId = base.View.PageId;
			// The page id and cache id are derived from the bill form, so the payable and stock
			// filters keep separate cached dialogs under the same parent page.
			filterShowParameter.PageId = base.View.PageId + "_Filter" + formId;
			filterShowParameter.OpenStyle.CacheId = filterShowParameter.PageId;
			filterShowParameter.OpenStyle.ShowType = ShowType.Modal;
			base.View.ShowForm(filterShowParameter, delegate(FormResult result)
			{
				// The callback runs after the dialog closes. It stores the result, applies column
				// visibility and clears the matching selection list. It reloads the grid only when
				// the dialog returned data, so a dialog closed with no data still leaves that grid
				// with nothing selected.
				object returnData = result.ReturnData;
				if (formId == "AP_Payable")
				{
					this.ReturnAPFilterObj = returnData;
					this.BillColumnInfo(returnData);
					if (this.APSelectDynObjCol.Count > 0)
					{
						this.APSelectDynObjCol.Clear();
					}
				}
				else
				{
					this.ReturnStockFilterObj = returnData;
					this.BillColumnInfo(returnData);
					if (this.ISSelectDynObjCol.Count > 0)
					{
						this.ISSelectDynObjCol.Clear();
					}
				}
				if (returnData != null)
				{
					this.GetBillData(formId);
				}
			});
		}

		/// <summary>
		/// Queries the lines for one grid using the last stored filter of that grid and the current
		/// FHookType, which defaults to "1". The filter must already have been stored by
		/// OpenFilter.
		/// </summary>
		private void GetBillData(string formId)
		{
			FilterParameter filterParameter = null;
			DynamicObjectCollection dynamicObjectCollection = null;
			string text = base.View.Model.GetValue<string>("FHookType", 0, 1.ToString());
			if (formId == "AP_Payable")
			{
                filterParameter = (FilterParameter)this.ReturnAPFilterObj;
                dynamicObjectCollection = PruchaseExpenseServiceHelper.GetEntryData(base.Context, filterParameter, formId, text);
				this.BindAPPayable(dynamicObjectCollection);
				return;
			}
			if (formId == "STK_V_INSTOCK")
			{
                filterParameter = (FilterParameter)this.ReturnStockFilterObj;
                dynamicObjectCollection = PruchaseExpenseServiceHelper.GetEntryData(base.Context, filterParameter, formId, text);
				this.BindInstoock(dynamicObjectCollection);
			}
		}

		/// <summary>
		/// Reloads the stock grid. It empties the grid and moves to page 1 first, so an empty
		/// result leaves the grid blank. New rows are unticked, so the totals are reset at the end.
		/// </summary>
		private void BindInstoock(DynamicObjectCollection dyCol)
		{
			this.Model.DeleteEntryData("FISEntity");
			((IDynamicFormViewService)this.View).EntryGotoPage("FISEntity", 1);
			if (dyCol == null || dyCol.Count == 0)
			{
				return;
			}
			Entity entity = base.View.Model.BusinessInfo.GetEntity("FISEntity");
			DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entity);
			this.SetStockBillMaxCount();
			// Extra rows are cut from the end. RemoveAt keeps removing at the same index because
			// the list shrinks each time: with a limit of 1000 and 1500 rows, index 1000 is
			// removed 500 times.
			if (dyCol.Count > this.StockBillMaxCount)
			{
				int index = this.StockBillMaxCount;
				while (index < dyCol.Count)
				{
					dyCol.RemoveAt(index);
				}
				base.View.ShowMessage(string.Format(ResManager.LoadKDString("库存单据加载数量超过系统默认最大数量{0}条,请修改过滤条件限制数量!", "003043000033568", SubSystemType.FINANCIAL, new object[0]), this.StockBillMaxCount), MessageBoxType.Notice);
			}
			int seq = 1;
			// Extension points run in a fixed order: BeforeBindStockEntryData once,
			// OnBindStockEntryData for each new row, then AfterBindStockEntryData once. The
			// JSONObject returned by the first is passed to the other two.
			JSONObject customerData = this.BeforeBindStockEntryData(dyCol);
			base.View.Model.BeginIniti();
			foreach (DynamicObject dynamicObject in dyCol)
			{
				DynamicObject isRow = new DynamicObject(entity.DynamicObjectType);
				isRow["SEQ"] = seq;
				isRow["ISMaterialId_Id"] = dynamicObject["FMaterialId"];
				isRow["ISBillNo"] = dynamicObject["FBillNo"];
				isRow["ISSEQ"] = dynamicObject["FINSTOCKENTRY_FSEQ"];
				// Quantity and price are taken in the base unit, which is the unit the base rates
				// of ToBaseUnitDic convert into.
				isRow["ISQty"] = dynamicObject["FBaseUnitQty"];
				isRow["ISAmount"] = dynamicObject["FAmount"];
				isRow["ISAmount_LC"] = dynamicObject["FAMOUNT_LC"];
				isRow["ISDistributeAmt"] = 0;
				isRow["ISAllDistributeAmt"] = dynamicObject["FAllDistributeAmt"];
				isRow["ISCurrencyId_ID"] = dynamicObject["FSettleCurrId"];
				isRow["ISUNITID_ID"] = dynamicObject["FBaseUnitID"];
				isRow["ISPrice"] = dynamicObject["FBaseUnitPrice"];
				isRow["ISBusinessDate"] = dynamicObject["FDATE"];
				isRow["ISSettleOrgId_ID"] = dynamicObject["FSettleOrgId"];
				isRow["ISSupplierId_ID"] = dynamicObject["FSupplierId"];
				isRow["ISBillType_ID"] = dynamicObject["FBillTypeID"];
				isRow["ISID"] = dynamicObject["FID"];
				isRow["ISENTRYID"] = dynamicObject["FINSTOCKENTRY_FENTRYID"];
				isRow["ISSTOCKORGID_ID"] = dynamicObject["FStockOrgId"];
				isRow["ISOBJECTTYPEID"] = dynamicObject["FOBJECTTYPEID"];
				isRow["ISNOTE"] = dynamicObject["FNOTE"];
				isRow["MAINCURRENCYID_ID"] = dynamicObject["FMAINCURRENCYID"];
				isRow["ISLOT_ID"] = dynamicObject["FLOT"];
				isRow["ISSTOCKID_ID"] = dynamicObject["FSTOCKID"];
				isRow["POORDERNO"] = dynamicObject["FPOORDERNO"];
				isRow["ISBILLAMOUNT_LC"] = dynamicObject["FISBILLAMOUNT_LC"];
				this.OnBindStockEntryData(dynamicObject, isRow, customerData);
				entityDataObject.Add(isRow);
				seq++;
			}
			this.AfterBindStockEntryData(dyCol, customerData);
			// Fills the referenced objects, such as material, organization, currency and bill
			// type, from the id fields just set. Later code reads ISMaterialId, ISSettleOrgId and
			// ISBillType as DynamicObjects and depends on this step.
			DBServiceHelper.LoadReferenceObject(base.Context, entityDataObject.ToArray<DynamicObject>(), entity.DynamicObjectType, false);
			base.View.Model.EndIniti();
			base.View.UpdateView("FISEntity");
			this.ClearSelectedStockQtyAmount();
		}

		/// <summary>
		/// Extension point for derived plug-ins; the default returns null, so the other stock hooks
		/// get a null JSONObject.
		/// </summary>
		protected virtual JSONObject BeforeBindStockEntryData(DynamicObjectCollection stockDatas)
		{
			return null;
		}

		protected virtual void OnBindStockEntryData(DynamicObject rowData, DynamicObject newObj, JSONObject customerData)
		{
		}

		protected virtual void AfterBindStockEntryData(DynamicObjectCollection stockDatas, JSONObject customerData)
		{
		}

		/// <summary>
		/// Sets the row limit from FStockBillCount. A missing value or 0 falls back to 1000.
		/// </summary>
		public virtual void SetStockBillMaxCount()
		{
			object value = base.View.Model.GetValue("FStockBillCount");
			if (value != null)
			{
				this.StockBillMaxCount = Convert.ToInt32(value);
				if (this.StockBillMaxCount == 0)
				{
					this.StockBillMaxCount = 1000;
					return;
				}
			}
			else
			{
				this.StockBillMaxCount = 1000;
			}
		}

		/// <summary>
		/// Reloads the payable grid the same way BindInstoock reloads the stock grid, with the same
		/// hook order, but without a row limit. APAmount holds the line's no-tax amount; its sign
		/// later sets the allocation direction, and a value of 0 stops AllocationCheck.
		/// </summary>
		private void BindAPPayable(DynamicObjectCollection dyCol)
		{
			this.Model.DeleteEntryData("FAPEntity");
			((IDynamicFormViewService)this.View).EntryGotoPage("FAPEntity", 1);
			if (dyCol == null || dyCol.Count == 0)
			{
				return;
			}
			JSONObject customerData = this.BeforeBindApEntryData(dyCol);
			int seq = 1;
			Entity entity = base.View.Model.BusinessInfo.GetEntity("FAPEntity");
			DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entity);
			base.View.Model.BeginIniti();
			foreach (DynamicObject dynamicObject in dyCol)
			{
				DynamicObject apRow = new DynamicObject(entity.DynamicObjectType);
				apRow["SEQ"] = seq;
				apRow["APExpenseId_ID"] = dynamicObject["FCOSTID"];
				apRow["APBillNo"] = dynamicObject["FBillNo"];
				apRow["APSEQ"] = dynamicObject["FEntityDetail_FSEQ"];
				apRow["APQty"] = dynamicObject["fstockbaseqty"];
				apRow["APAmount"] = dynamicObject["FNoTaxAmountFor_D"];
				apRow["APOtherAmount"] = dynamicObject["FAllAmountFor_D"];
				apRow["APDistributeAmt"] = dynamicObject["FNoTaxAmountFor_D"];
				apRow["APCurrencyId_ID"] = dynamicObject["FCURRENCYID"];
				apRow["APUNITID_ID"] = dynamicObject["FPRICEUNITID"];
				apRow["APPrice"] = dynamicObject["FPRICE"];
				apRow["APBillDate"] = dynamicObject["FDATE"];
				apRow["APSettleOrgId_ID"] = dynamicObject["FSETTLEORGID"];
				apRow["APSupplierId_ID"] = dynamicObject["FSUPPLIERID"];
				apRow["APBillType_ID"] = dynamicObject["FBillTypeID"];
				apRow["APID"] = dynamicObject["FID"];
				apRow["APENTRYID"] = dynamicObject["FEntityDetail_FENTRYID"];
				apRow["APEXCHANGERATE"] = dynamicObject["FExchangeRate"];
				apRow["APEXCHANGERATETYPE"] = dynamicObject["FEXCHANGETYPE"];
				apRow["NOTE"] = dynamicObject["FCOMMENT"];
				this.OnBindApEntryData(dynamicObject, apRow, customerData);
				entityDataObject.Add(apRow);
				seq++;
			}
			this.AfterBindApEntryData(dyCol, customerData);
			DBServiceHelper.LoadReferenceObject(base.Context, entityDataObject.ToArray<DynamicObject>(), entity.DynamicObjectType, false);
			base.View.Model.EndIniti();
			base.View.UpdateView("FAPEntity");
		}

		protected virtual JSONObject BeforeBindApEntryData(DynamicObjectCollection apDatas)
		{
			return null;
		}

		protected virtual void OnBindApEntryData(DynamicObject rowData, DynamicObject newObj, JSONObject customerData)
		{
		}

		protected virtual void AfterBindApEntryData(DynamicObjectCollection apDatas, JSONObject customerData)
		{
		}

		/// <summary>
		/// Stock object types counted as the forward direction, compared without regard to case.
		/// Every other object type counts as reverse in AllocationCheck.
		/// </summary>
		public virtual bool CheckBillFormDirection(string billForm)
		{
			return billForm.ToUpperInvariant() == "STK_INSTOCK" || billForm.ToUpperInvariant() == "PUR_PROPERTYCONVERT";
		}

		/// <summary>
		/// 获取选中第一条单据的ID
		/// </summary>
		private string GetFirstSelectBillId(string entityKey, string selectFieldEntityKey, string FIDEntityKey, out long billId)
		{
			// Returns the object type of the first ticked stock row as the form to open; for the
			// payable grid it returns an empty string. billId stays 0 when nothing is ticked, and
			// callers test for "0".
			Entity entity = base.View.Model.BusinessInfo.GetEntity(entityKey);
			DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entity);
			string result = "";
			billId = 0L;
			if (entityDataObject == null || entityDataObject.Count == 0)
			{
				return result;
			}
			foreach (DynamicObject dynamicObject in entityDataObject)
			{
				if (Convert.ToBoolean(dynamicObject[selectFieldEntityKey]))
				{
					billId = Convert.ToInt64(dynamicObject[FIDEntityKey]);
					if (entityKey == "FISEntity")
					{
						result = Convert.ToString(dynamicObject["ISOBJECTTYPEID"]);
					}
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the bill numbers of the ticked rows as quoted SQL literals with inner quotes
		/// doubled, so A'1 becomes 'A''1'. Each ticked row adds one entry, so a bill with several
		/// rows appears more than once.
		/// </summary>
		private List<string> GetSelectBillNos(string entityKey, string selectFieldEntityKey, string FBillNoEntityKey)
		{
			Entity entity = base.View.Model.BusinessInfo.GetEntity(entityKey);
			DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entity);
			List<string> result = new List<string>();
			if (entityDataObject == null || entityDataObject.Count == 0)
			{
				return result;
			}
			foreach (DynamicObject dynamicObject in entityDataObject)
			{
				if (Convert.ToBoolean(dynamicObject[selectFieldEntityKey]))
				{
					string item = "'" + dynamicObject[FBillNoEntityKey].ToString().Replace("'", "''") + "'";
					result.Add(item);
				}
			}
			return result;
		}

		/// <summary>
		/// Looks up the hook log records whose hooked bill number is in the given list. It returns
		/// their ids and, through orgIds, the distinct financial organizations. Both lists are
		/// empty when nothing matches.
		/// </summary>
		private List<long> GetHookLogIDList(List<string> selectBillNoList, out List<long> orgIds)
		{
			List<long> result = new List<long>();
			orgIds = new List<long>();
			if (selectBillNoList == null || selectBillNoList.Count == 0)
			{
				return result;
			}
			string text = string.Join(",", selectBillNoList);
			QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter
			{
				FormId = "HS_HookSearch",
				SelectItems = SelectorItemInfo.CreateItems("FID,FFINORGID"),
				FilterClauseWihtKey = string.Format(" FHookedBillNo in ({0}) ", text),
				IsDistincted = true
			};
			DynamicObjectCollection dynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryBuilderParemeter, null);
			if (dynamicObjectCollection == null || dynamicObjectCollection.Count == 0)
			{
				return result;
			}
			result = (from p in dynamicObjectCollection
			select Convert.ToInt64(p["FID"])).ToList<long>();
			orgIds = (from i in dynamicObjectCollection
			select Convert.ToInt64(i["FFINORGID"])).Distinct<long>().ToList<long>();
			return result;
		}

		/// <summary>
		/// Opens the first ticked payable bill, the first ticked stock bill using that row's own
		/// object type as the form, or the hook log list for all ticked stock bills.
		/// </summary>
		private void ShowBill(string formId)
		{
			long num = 0L;
			string text = string.Empty;
			string listId = string.Empty;
			if (formId == "AP_Payable")
			{
				this.GetFirstSelectBillId("FAPEntity", "APCHECKBOX", "APID", out num);
				text = num.ToString();
				listId = formId;
				if (text == "0")
				{
					base.View.ShowMessage(ResManager.LoadKDString("请先选择应付单据！", "003043000000784", SubSystemType.FINANCIAL, new object[0]), MessageBoxType.Notice);
					return;
				}
			}
			else if (formId == "STK_V_INSTOCK")
			{
				listId = this.GetFirstSelectBillId("FISEntity", "ISCHECKBOX", "ISID", out num);
				text = num.ToString();
				if (text == "0")
				{
					base.View.ShowMessage(ResManager.LoadKDString("请先选择库存单据！", "003043000000787", SubSystemType.FINANCIAL, new object[0]), MessageBoxType.Notice);
					return;
				}
			}
			else
			{
				// In the hook log branch text stays empty, so the single-bill open at the end is
				// skipped.
				List<string> selectBillNos = this.GetSelectBillNos("FISEntity", "ISCHECKBOX", "ISBillNo");
				List<long> list;
				List<long> hookLogIDList = this.GetHookLogIDList(selectBillNos, out list);
				if (hookLogIDList == null || hookLogIDList.Count == 0)
				{
					base.View.ShowMessage(ResManager.LoadKDString("没有找到对应的钩稽记录！", "003043000000961", SubSystemType.FINANCIAL, new object[0]), MessageBoxType.Notice);
					return;
				}
				ListShowParameter listShowParameter = new ListShowParameter();
				listShowParameter.PageId = Guid.NewGuid().ToString();
				listShowParameter.FormId = "HS_HookSearch";
				listShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
				listShowParameter.Caption = ResManager.LoadKDString("钩稽日志查询", "003043000000964", SubSystemType.FINANCIAL, new object[0]);
				string value = string.Join<long>(",", hookLogIDList);
				listShowParameter.CustomParams.Add("HookLogIDs", value);
				listShowParameter.CustomComplexParams.Add("OrgIds", list);
				base.View.ShowForm(listShowParameter);
			}
			// Used by the payable and stock branches only, once a bill id has been found.
			if (!string.IsNullOrWhiteSpace(text) && text.ToString() != "0")
			{
                BaseFunction.ShowBill(base.View, listId, num);
			}
		}

		/// <summary>
		/// Checks the selection in order and stops at the first failure with a notice. Both lists
		/// must be non-empty. Each payable settle org's main org must have finished
		/// inventory-accounting initialization. All payables must share one settle org, each
		/// payable bill must use one currency, and stock rows must resolve to one main org. No
		/// payable amount may be 0. Quantity directions must agree. The weight check of
		/// CheckMaterialAllocationType comes last.
		/// </summary>
		private bool AllocationCheck()
		{
			if (this.APSelectDynObjCol.Count == 0 || this.ISSelectDynObjCol.Count == 0)
			{
				base.View.ShowMessage(ResManager.LoadKDString("请先选择需要分配的应付单与库存单据！", "003043000000790", SubSystemType.FINANCIAL, new object[0]), MessageBoxType.Notice);
				return false;
			}
			long defaultAccountSystemID = CommonServiceHelper.GetDefaultAccountSystemID(base.Context);
			List<long> list = (from i in this.APSelectDynObjCol
			select Convert.ToInt64(i["APSettleOrgId_Id"])).Distinct<long>().ToList<long>();
			foreach (long orgId in list)
			{
				long mainOrgIDBySubOrgID = CommonServiceHelper.GetMainOrgIDBySubOrgID(base.Context, orgId);
				long defaultAccountPolicyID = CommonServiceHelper.GetDefaultAccountPolicyID(base.Context, mainOrgIDBySubOrgID, defaultAccountSystemID);
				if (!CommonServiceHelper.IsEndInit(base.Context, mainOrgIDBySubOrgID, defaultAccountSystemID, defaultAccountPolicyID, "HS"))
				{
					base.View.ShowMessage(ResManager.LoadKDString("当前组织的核算组织的存货核算模块未结束初始化！", "003043000000967", SubSystemType.FINANCIAL, new object[0]), MessageBoxType.Notice);
					return false;
				}
			}
			List<long> apSettleOrgIds = (from p in this.APSelectDynObjCol
			select Convert.ToInt64(((DynamicObject)p["APSettleOrgId"])["Id"])).Distinct<long>().ToList<long>();
			if (apSettleOrgIds != null && apSettleOrgIds.Count > 1)
			{
				base.View.ShowMessage(ResManager.LoadKDString("选择的应付单所属核算组织不相等，请重新选择！", "003043000000793", SubSystemType.FINANCIAL, new object[0]), MessageBoxType.Notice);
				return false;
			}
			// The grouping is stored for AllocationAmount, which allocates one payable bill at a
			// time.
			this.dicAPSelectDynObjCol = this.APSelectDynObjCol.GroupBy((DynamicObject p) => Convert.ToString(p["APBillNo"])).ToDictionary((IGrouping<string, DynamicObject> k) => k.Key, (IGrouping<string, DynamicObject> v) => v.ToList<DynamicObject>());
			using (Dictionary<string, List<DynamicObject>>.Enumerator apBillGroups = this.dicAPSelectDynObjCol.GetEnumerator())
			{
				while (apBillGroups.MoveNext())
				{
					KeyValuePair<string, List<DynamicObject>> keyValuePair = apBillGroups.Current;
					List<long> currencyIds = (from p in keyValuePair.Value
					select Convert.ToInt64(((DynamicObject)p["APCurrencyId"])["Id"])).Distinct<long>().ToList<long>();
					if (currencyIds != null && currencyIds.Count > 1)
					{
						base.View.ShowMessage(ResManager.LoadKDString("选择的应付单数据中原币不相等，请重新选择！", "003043000000796", SubSystemType.FINANCIAL, new object[0]), MessageBoxType.Notice);
						return false;
					}
				}
			}
			// Stock rows may span several settle orgs only when they all map to the same main org.
			// With a single settle org the lookup is skipped.
			List<long> isSettleOrgIds = (from p in this.ISSelectDynObjCol
			select Convert.ToInt64(((DynamicObject)p["ISSettleOrgId"])["Id"])).Distinct<long>().ToList<long>();
			List<long> mainOrgIds = new List<long>();
			if (isSettleOrgIds != null && isSettleOrgIds.Count > 1)
			{
				using (List<long>.Enumerator isOrgIdEnumerator = isSettleOrgIds.GetEnumerator())
				{
					while (isOrgIdEnumerator.MoveNext())
					{
						long isOrgId = isOrgIdEnumerator.Current;
						long isMainOrgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(base.Context, Convert.ToInt64(isOrgId));
						if (!mainOrgIds.Contains(isMainOrgId))
						{
							mainOrgIds.Add(isMainOrgId);
						}
					}
				}
			}
			if (mainOrgIds != null && mainOrgIds.Count > 1)
			{
				base.View.ShowMessage(ResManager.LoadKDString("选择的库存单据所属核算组织不相等，请重新选择！", "003043000000799", SubSystemType.FINANCIAL, new object[0]), MessageBoxType.Notice);
				return false;
			}
			foreach (DynamicObject dynamicObject in this.APSelectDynObjCol)
			{
				decimal d = Convert.ToDecimal(dynamicObject["APAmount"]);
				if (d == 0m)
				{
					base.View.ShowMessage(ResManager.LoadKDString("应付单金额不能为0！", "003043000000811", SubSystemType.FINANCIAL, new object[0]), MessageBoxType.Notice);
					return false;
				}
			}
			if (this.APSelectDynObjCol.Count > 0 && this.ISSelectDynObjCol.Count > 0)
			{
				decimal forwardQty = 0m;
				decimal reverseQty = 0m;
				decimal forwardWeight = 0m;
				decimal reverseWeight = 0m;
				bool reverseDist = false;
				// Splits the ticked stock rows by direction. CheckBillFormDirection rows add to
				// the forward totals and all other rows to the reverse totals, both for quantity
				// and for distribute value.
				foreach (DynamicObject stockLine in this.ISSelectDynObjCol)
				{
					string a = stockLine["ISOBJECTTYPEID"].ToString();
					decimal rowQty = Convert.ToDecimal(stockLine["ISQty"].ToString());
					decimal num = Convert.ToDecimal(stockLine["ISDistributeValue"]);
					if (this.CheckBillFormDirection(a))
					{
						forwardQty += rowQty;
						forwardWeight += num;
					}
					else
					{
						reverseQty += rowQty;
						reverseWeight += num;
					}
				}
				string distributeType = this.View.Model.GetValue("FDistributeType").ToString();
				// With custom weights, equal forward and reverse weight totals stop the
				// allocation, matching the message that the weight sums must not be 0.
				if (distributeType == "2" && forwardWeight == reverseWeight)
				{
					base.View.ShowMessage(ResManager.LoadKDString("按自定义权重分配费用时，各方向自定义分配权重总和不能为0!", "003043000000970", SubSystemType.FINANCIAL, new object[0]), MessageBoxType.Notice);
					return false;
				}
				// The direction comes from the first payable row only: a positive APAmount gives
				// "1", anything else gives "2".
				string apDirection = (Convert.ToDecimal(((DynamicObject)this.APSelectDynObjCol[0])["APAmount"]) > 0m) ? "1" : "2";
				string text = ResManager.LoadKDString("应付单金额与库存单据数量方向不一致！若进行分配，极有可能造成入库单费用项目金额小于0,或退货单费用项目金额大于0的异常情况，请检查确定是否继续进行？", "003043000000973", SubSystemType.FINANCIAL, new object[0]);
				switch (apDirection)
				{
					case "1":
						if (forwardQty < reverseQty)
						{
							// The quantity direction runs against a positive payable. The Yes/No
							// dialog answers through its callback, which sets reverseDist and
							// calls GotoAllocate itself. The value returned here is read before
							// that happens.
							this.View.ShowMessage(text, MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
							{
								if (result == MessageBoxResult.Yes)
								{
									reverseDist = true;
									this.GotoAllocate();
								}
							}, "", MessageBoxType.Notice);
							return reverseDist;
						}
						// Equal forward and reverse quantity totals mean the net quantity is zero,
						// so there is nothing to split by.
						if (forwardQty == reverseQty)
						{
							base.View.ShowMessage(ResManager.LoadKDString("选中的库存单据各方向数量总和为0，不允许进行分配！", "003043000000976", SubSystemType.FINANCIAL, new object[0]), MessageBoxType.Notice);
							return false;
						}
						break;
					case "2":
						if (forwardQty > reverseQty)
						{
							this.View.ShowMessage(text, MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
							{
								if (result == MessageBoxResult.Yes)
								{
									reverseDist = true;
									this.GotoAllocate();
								}
							}, "", MessageBoxType.Notice);
							return reverseDist;
						}
						if (forwardQty == reverseQty)
						{
							base.View.ShowMessage(ResManager.LoadKDString("选中的库存单据各方向数量总和为0，不允许进行分配！", "003043000000976", SubSystemType.FINANCIAL, new object[0]), MessageBoxType.Notice);
							return false;
						}
						break;
				}
			}
			return this.CheckMaterialAllocationType();
		}

		/// <summary>
		/// Extra checks for the gross-weight (3), net-weight (4) and volume (5) types; every other
		/// type passes. The ticked weights must not sum to 0, every ticked row's material needs a
		/// weight or volume unit, and all those units must share one unit group. For example, kg
		/// and g in one group pass, while kg and a unit from another group fail.
		/// </summary>
		private bool CheckMaterialAllocationType()
		{
			string a = base.View.Model.GetValue("FDistributeType").ToString();
			Dictionary<long, List<int>> dictionary = new Dictionary<long, List<int>>();
			bool result = true;
			string text;
			string unitKey;
			string str;
			string unitGroupMessage;
			string typeKey;
			if ((typeKey = a) != null && (typeKey == "3" || typeKey == "4" || typeKey == "5"))
			{
				if (this.ISSelectDynObjCol.Sum((DynamicObject i) => Convert.ToDecimal(i["ISDistributeValue"])) == 0m)
				{
					base.View.ShowWarnningMessage(ResManager.LoadKDString("分配权重之和为0，不能进行分配！请更换分配标准或重新录入分配权重再进行分配！", "003043000000991", SubSystemType.FINANCIAL, new object[0]), "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
					return false;
				}
				text = string.Empty;
				unitKey = string.Empty;
				str = string.Empty;
				unitGroupMessage = string.Empty;
				if (a == "3")
				{
					text = "GROSSWEIGHT";
					unitKey = "WEIGHTUNITID_ID";
					str = ResManager.LoadKDString("按毛重或净重分配费用时，选中的库存单据行号[{0}]物料重量单位为空，不允许进行分配！", "003043000022619", SubSystemType.FINANCIAL, new object[0]);
					unitGroupMessage = ResManager.LoadKDString("按毛重或净重分配费用时，选中的库存单据物料重量单位不属于同一个组别，不允许进行分配！", "003043000022620", SubSystemType.FINANCIAL, new object[0]);
				}
				else if (a == "4")
				{
					text = "NETWEIGHT";
					unitKey = "WEIGHTUNITID_ID";
					str = ResManager.LoadKDString("按毛重或净重分配费用时，选中的库存单据行号[{0}]物料重量单位为空，不允许进行分配！", "003043000022619", SubSystemType.FINANCIAL, new object[0]);
					unitGroupMessage = ResManager.LoadKDString("按毛重或净重分配费用时，选中的库存单据物料重量单位不属于同一个组别，不允许进行分配！", "003043000022620", SubSystemType.FINANCIAL, new object[0]);
				}
				else
				{
					text = "VOLUME";
					unitKey = "VOLUMEUNITID_ID";
					str = ResManager.LoadKDString("按体积分配费用时，选中的库存单据行号[{0}]物料尺寸单位为空，不允许进行分配！", "003043000022621", SubSystemType.FINANCIAL, new object[0]);
					unitGroupMessage = ResManager.LoadKDString("按体积分配费用时，选中的库存单据物料尺寸单位不属于同一个组别，不允许进行分配！", "003043000022622", SubSystemType.FINANCIAL, new object[0]);
				}
				foreach (DynamicObject dynamicObject in this.ISSelectDynObjCol)
				{
					long materialProperty = this.GetMaterialProperty<long>(dynamicObject["ISMaterialId"] as DynamicObject, unitKey);
					decimal materialProperty2 = this.GetMaterialProperty<long>(dynamicObject["ISMaterialId"] as DynamicObject, text);
					if (dictionary.ContainsKey(materialProperty))
					{
						dictionary[materialProperty].Add(Convert.ToInt32(dynamicObject["SEQ"]));
					}
					else
					{
						dictionary[materialProperty] = new List<int>
						{
							Convert.ToInt32(dynamicObject["SEQ"])
						};
					}
				}
				// Unit id 0 means the material has no such unit. The message lists the SEQ of
				// every row affected.
				if (dictionary.ContainsKey(0L))
				{
					base.View.ShowWarnningMessage(string.Format(str, string.Join<int>(",", dictionary[0L].ToList<int>())), "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
					return false;
				}
				// With more than one distinct unit, their unit groups are read from BD_UNIT. More
				// than one group stops the allocation.
				if (dictionary.Keys.Count > 1)
				{
					QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter
					{
						FormId = "BD_UNIT",
						SelectItems = SelectorItemInfo.CreateItems(new string[]
						{
							"FUNITID",
							"FUnitGroupId"
						}),
						FilterClauseWihtKey = string.Format("FUNITID in ({0})", string.Join<long>(",", dictionary.Keys))
					};
					DynamicObjectCollection dynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryBuilderParemeter, null);
					if (dynamicObjectCollection != null && dynamicObjectCollection.Count > 0 && (from g in dynamicObjectCollection
					select Convert.ToInt64(g["FUnitGroupId"])).GroupBy((long g) => g).Count<IGrouping<long, long>>() > 1)
					{
						base.View.ShowWarnningMessage(unitGroupMessage, "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
						return false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Starts the progress bar and queues the allocation on a background worker. It does
		/// nothing when the layout has no FProgressBar, so on such a layout no allocation runs. The
		/// rate goes to 30 right after queueing, and AsyncCallback sets it to 100 when the work
		/// ends.
		/// </summary>
		private void DoTaskForAllocate()
		{
			if (base.View.LayoutInfo.GetAppearance("FProgressBar") != null)
			{
				ProgressBar control = base.View.GetControl<ProgressBar>("FProgressBar");
				if (control != null)
				{
					control.Start(5);
					control.InvokeControlMethod("SetCurrentValue", new object[]
					{
						0
					});
					control.SetFoldingStyle(true);
					control.Visible = true;
					this._processRate = 0;
					MainWorker.QuequeTask(base.Context, new Action(this.DoActionUnderNetworkControl), delegate(AsynResult result)
					{
						this.AsyncCallback(result);
					});
					this._processRate = 30;
				}
			}
		}

		/// <summary>
		/// Runs when the background allocation ends. Setting the rate to 100 makes the next
		/// progress poll hide the bar. A failure is logged and its message shown; the finally block
		/// also shows the base exception message of any failed result.
		/// </summary>
		private void AsyncCallback(AsynResult result)
		{
			try
			{
				this._processRate = 100;
				if (!result.Success && result.Exception != null)
				{
					LoggerWithContext.Error(base.Context, LogSubSystem.FIN.ToString(), ResManager.LoadKDString("采购费用分配", "003043000021033", SubSystemType.FINANCIAL, new object[0]), result.Exception);
					throw new KDException("", result.Exception.Message + result.Exception.InnerException + result.Exception.StackTrace);
				}
			}
			catch (Exception ex)
			{
				base.View.ShowErrMessage(ex.Message, "", MessageBoxType.Notice);
			}
			finally
			{
				if (result != null && !result.Success)
				{
					base.View.ShowErrMessage(result.Exception.GetBaseException().Message, "", MessageBoxType.Notice);
				}
			}
		}

		/// <summary>
		/// Each poll adds one percent up to a ceiling of 96: a rate of 95 becomes 96 and then stays
		/// there. Only AsyncCallback sets 100, which makes this poll hide the bar.
		/// </summary>
		public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
		{
			if (this._processRate <= 95)
			{
				this._processRate++;
			}
			e.Caption = string.Format(ResManager.LoadKDString("操作正在进行{0}%", "003043000009184", SubSystemType.FINANCIAL, new object[0]), this._processRate);
			e.Value = this._processRate;
			if (e.Value >= 100)
			{
				this.SetProgressBarHide();
			}
		}

		private void SetProgressBarHide()
		{
			ProgressBar control = base.View.GetControl<ProgressBar>("FProgressBar");
			if (control != null)
			{
				control.SetValue(0);
				control.Visible = false;
			}
		}

		private void HideProgressBar()
		{
			// Used at form start and after binding, so the bar only shows while an allocation is
			// running.
			if (base.View.GetControl<ProgressBar>("FProgressBar") != null)
			{
				base.View.GetControl<ProgressBar>("FProgressBar").Visible = false;
			}
		}

		/// <summary>
		/// Checks the payable rows through CheckAp and continues only if it set arg to true. Stock
		/// rows with a weight of 0 need a Yes from the user. The stock grid reload under the
		/// NOSHOWALLOCATION parameter runs right after the work is queued, while the allocation
		/// itself is still running.
		/// </summary>
		private void GotoAllocate()
		{
			DynamicObjectCollection dynamicObjectCollection = null;
			bool arg = false;
			if (this.APSelectDynObjCol.Count > 0)
			{
				this.CheckAp(ref dynamicObjectCollection, ref arg);
			}
			if (this.ISSelectDynObjCol.Count > 0 && arg)
			{
				List<int> list = (from i in this.ISSelectDynObjCol
				where Convert.ToDecimal(i["ISDistributeValue"]) == 0m
				select Convert.ToInt32(i["SEQ"])).ToList<int>();
				if (list != null && list.Count > 0)
				{
					string text = string.Format(ResManager.LoadKDString("选中的库存单据行号[{0}]分配权重值为0，将分配不到费用，请确认是否继续？", "003043000022623", SubSystemType.FINANCIAL, new object[0]), string.Join<int>(",", list));
					this.View.ShowWarnningMessage(text, "", MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
					{
						if (result == MessageBoxResult.Yes)
						{
							this.DoTaskForAllocate();
							if (this.GetGetStockBillCurNoPayBillPara(base.Context, "NOSHOWALLOCATION"))
							{
								this.GetBillData("STK_V_INSTOCK");
							}
						}
					}, MessageBoxType.Advise);
					return;
				}
				this.DoTaskForAllocate();
				if (this.GetGetStockBillCurNoPayBillPara(base.Context, "NOSHOWALLOCATION"))
				{
					this.GetBillData("STK_V_INSTOCK");
				}
			}
		}

		/// <summary>
		/// Checks each ticked payable line. Lines already hooked with hook type 3, or with no
		/// expense item, are collected by APSEQ and reported in a single message. Lines then found
		/// in HS_InterOrgAllocationResult stop the allocation too. checkAP is set to true only when
		/// all three checks pass; on the early returns it keeps the caller's value. hookObj ends up
		/// holding the lookup of the last line only.
		/// </summary>
		private void CheckAp(ref DynamicObjectCollection hookObj, ref bool checkAP)
		{
			string text = string.Empty;
			string noExpenseSeqs = string.Empty;
			foreach (DynamicObject dynamicObject in this.APSelectDynObjCol)
			{
				string apBillTypeId = dynamicObject["APBillType_Id"].ToString();
				string str = dynamicObject["APSEQ"].ToString();
				long num = Convert.ToInt64(dynamicObject["APENTRYID"].ToString());
				long expenseItemId = Convert.ToInt64(dynamicObject["APExpenseId_Id"]);
				hookObj = this.GetHookDynamicObjCol(apBillTypeId, num);
				if (hookObj != null && hookObj.Count > 0)
				{
					text = text + str + ",";
				}
				if (expenseItemId == 0L)
				{
					noExpenseSeqs = noExpenseSeqs + str + ",";
				}
			}
			if (!string.IsNullOrWhiteSpace(text))
			{
				base.View.ShowMessage(string.Format(ResManager.LoadKDString("选择的应付单中序号为{0}的记录已经进行过分配，请重新选择！", "003043000000979", SubSystemType.FINANCIAL, new object[0]), text.Remove(text.Length - 1)), MessageBoxType.Notice);
				return;
			}
			if (!string.IsNullOrWhiteSpace(noExpenseSeqs))
			{
				base.View.ShowMessage(string.Format(ResManager.LoadKDString("选择的应付单中序号为{0}的记录没有录入费用项目，请录入后再进行分配！", "003043000000982", SubSystemType.FINANCIAL, new object[0]), noExpenseSeqs.Remove(noExpenseSeqs.Length - 1)), MessageBoxType.Notice);
				return;
			}
			// Maps each entry id to its sequence number so matches can be reported by SEQ. A
			// repeated APENTRYID would make ToDictionary throw.
			Dictionary<long, int> apEntrySeqDic = this.APSelectDynObjCol.ToDictionary((DynamicObject i) => Convert.ToInt64(i["APENTRYID"]), (DynamicObject k) => Convert.ToInt32(k["APSEQ"]));
			// Builds the IN clause on one table-valued parameter holding all entry ids, so the SQL
			// text does not grow with the number of lines.
			string sqlWithCardinality = StringUtils.GetSqlWithCardinality(apEntrySeqDic.Keys.Count, "@FID", 1, true);
			QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter
			{
				FormId = "HS_InterOrgAllocationResult",
				SelectItems = SelectorItemInfo.CreateItems("FAPENTRYID"),
				FilterClauseWihtKey = string.Format(" FAPENTRYID in {0} ", sqlWithCardinality)
			};
			List<SqlParam> parameters = new List<SqlParam>
			{
				new SqlParam("@FID", KDDbType.udt_inttable, apEntrySeqDic.Keys.ToArray<long>())
			};
			DynamicObjectCollection dynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryBuilderParemeter, parameters);
			if (!ListUtils.IsEmpty<DynamicObject>(dynamicObjectCollection))
			{
				List<int> list = (from i in dynamicObjectCollection
				select apEntrySeqDic[Convert.ToInt64(i["FAPENTRYID"])]).ToList<int>();
				base.View.ShowMessage(string.Format(ResManager.LoadKDString("选择的应付单中序号为[{0}]的记录已经在“跨组织费用分配”中进行过分配，请重新选择！", "0034861000022196", SubSystemType.FINANCIAL, new object[0]), string.Join<int>(",", list)), MessageBoxType.Notice);
				checkAP = false;
				return;
			}
			checkAP = true;
		}

		/// <summary>
		/// Finds hook records of type 3 for one payable bill type and entry id. A non-empty result
		/// means the line is already allocated.
		/// </summary>
		private DynamicObjectCollection GetHookDynamicObjCol(string billTypeId, long billEntryid)
		{
			DynamicObjectCollection result = null;
			QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter
			{
				FormId = "HS_HookSearch",
				SelectItems = SelectorItemInfo.CreateItems(new string[]
				{
					"FBillTypeID",
					"FHookedBillNo"
				}),
				FilterClauseWihtKey = " FHookType=@FHookType and FBillTypeID=@FBILLTYPEID and FHookedBillEntryID=@FENTRYID  "
			};
			List<SqlParam> parameters = new List<SqlParam>
			{
				new SqlParam("@FHookType", DbType.Int32, 3),
				new SqlParam("@FBILLTYPEID", DbType.String, billTypeId),
				new SqlParam("@FENTRYID", DbType.Int64, billEntryid)
			};
			result = QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryBuilderParemeter, parameters);
			return result;
		}

		/// <summary>
		/// Runs on the background worker. It clears the previous distributed amounts of the ticked
		/// stock rows, calls WriteHookLog once per payable bill and merges the results. Types 0 and
		/// 1 also clear ISDistributeValue, because DistributeAmount rewrites it with each row's
		/// ratio; the other types keep the weights they have.
		/// </summary>
		private void AllocationAmount()
		{
			Entity entity = base.View.Model.BusinessInfo.GetEntity("FAPEntity");
			base.View.Model.GetEntityDataObject(entity);
			Entity stockGridEntity = base.View.Model.BusinessInfo.GetEntity("FISEntity");
			DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(stockGridEntity);
			string a = base.View.Model.GetValue("FDistributeType").ToString();
			if (a == "1" || a == "0")
			{
				foreach (DynamicObject dynamicObject in this.ISSelectDynObjCol)
				{
					dynamicObject["ISDistributeValue"] = 0;
					dynamicObject["ISDistributeAmt"] = 0;
				}
			}
			else
			{
				foreach (DynamicObject weightedRow in this.ISSelectDynObjCol)
				{
					weightedRow["ISDistributeAmt"] = 0;
				}
			}
			OperateResultCollection operateResultCollection = new OperateResultCollection();
			foreach (KeyValuePair<string, List<DynamicObject>> keyValuePair in this.dicAPSelectDynObjCol)
			{
				OperateResultCollection billResults = this.WriteHookLog(keyValuePair.Value, this.ISSelectDynObjCol, a);
				if (billResults != null)
				{
					foreach (OperateResult item in billResults)
					{
						operateResultCollection.Add(item);
					}
				}
			}
			// SetColValue may have made quantities and amounts negative. Every row except
			// PUR_PropertyConvert rows is turned back to absolute values once results exist. With
			// no results at all, the distributed amounts are zeroed instead.
			foreach (DynamicObject allocatedRow in this.ISSelectDynObjCol)
			{
				if (operateResultCollection == null || operateResultCollection.Count == 0)
				{
					allocatedRow["ISDistributeAmt"] = 0;
				}
				else if (Convert.ToString(allocatedRow["ISOBJECTTYPEID"]) != "PUR_PropertyConvert")
				{
					allocatedRow["ISQty"] = Math.Abs(Convert.ToDecimal(allocatedRow["ISQty"]));
					allocatedRow["ISAmount"] = Math.Abs(Convert.ToDecimal(allocatedRow["ISAmount"]));
					allocatedRow["ISDistributeAmt"] = Math.Abs(Convert.ToDecimal(allocatedRow["ISDistributeAmt"]));
				}
			}
			if (operateResultCollection == null || operateResultCollection.Count == 0)
			{
				return;
			}
			// Only the first result decides whether the grids are reloaded. All results are shown
			// either way.
			if (operateResultCollection[0].SuccessStatus)
			{
				this.RefreshAfterAllocation(entityDataObject);
			}
			base.View.ShowOperateResult(operateResultCollection, "BOS_BatchTips");
		}

		/// <summary>
		/// Refreshes the grid, empties the stock selection, reloads the stock grid when
		/// NOSHOWALLOCATION is set, reloads the payable grid and empties the payable selection. It
		/// ends by recomputing weights for rows still ticked in the reloaded stock grid.
		/// </summary>
		private void RefreshAfterAllocation(DynamicObjectCollection allISCol)
		{
			base.View.UpdateView("FISEntity");
			this.ISSelectDynObjCol.Clear();
			if (this.GetGetStockBillCurNoPayBillPara(base.Context, "NOSHOWALLOCATION"))
			{
				this.GetBillData("STK_V_INSTOCK");
			}
			this.GetBillData("AP_Payable");
			this.APSelectDynObjCol.Clear();
			this.SetSelectedDistributeValue();
		}

		/// <summary>
		/// First fixes each stock row's sign with SetColValue, then sums the columns. The totals
		/// are therefore signed, and the split runs on the column that FDistributeType selects.
		/// Types 2 to 5 split by ISDistributeValue and keep it as entered. Types 0, 1 and 6
		/// overwrite it with each row's ratio. Any other type returns an empty dictionary.
		/// </summary>
		private Dictionary<int, decimal> DistributeAmtByKey(string apBillNature, decimal apSumAmt, DynamicObjectCollection isDyoCol, int amoutForDecimal, bool addDisAmount)
		{
			Dictionary<int, decimal> dictionary = new Dictionary<int, decimal>();
			string text = this.View.Model.GetValue("FDistributeType").ToString();
			decimal num = 0;
			decimal sumAmountLc = 0;
			decimal sumDistributeValue = 0;
			decimal sumBillAmountLc = 0;
			for (int i = 0; i < isDyoCol.Count; i++)
			{
				SetColValue(apBillNature, isDyoCol, i);
				num += Convert.ToDecimal(isDyoCol[i]["ISQty"]);
				sumAmountLc += Convert.ToDecimal(isDyoCol[i]["ISAmount_LC"]);
				sumDistributeValue += Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]);
				sumBillAmountLc += Convert.ToDecimal(isDyoCol[i]["ISBILLAMOUNT_LC"]);
			}
			string distributeTypeKey = text;
			switch (distributeTypeKey)
			{
				case "0":
					dictionary = this.DistributeAmount(apSumAmt, isDyoCol, amoutForDecimal, "ISQty", num, false, addDisAmount);
					break;
				case "1":
					dictionary = this.DistributeAmount(apSumAmt, isDyoCol, amoutForDecimal, "ISAmount_LC", sumAmountLc, false, addDisAmount);
					break;
				case "2":
				case "3":
				case "4":
				case "5":
					dictionary = this.DistributeAmount(apSumAmt, isDyoCol, amoutForDecimal, "ISDistributeValue", sumDistributeValue, true, addDisAmount);
					break;
				case "6":
					dictionary = this.DistributeAmount(apSumAmt, isDyoCol, amoutForDecimal, "ISBILLAMOUNT_LC", sumBillAmountLc, false, addDisAmount);
					break;
			}
			return dictionary;
		}

		/// <summary>
		/// Splits apSumAmt over the rows in proportion to allocKey and returns each row's rounded
		/// share by index. The last row's ratio is 1 minus the earlier ratios, so the ratios sum to
		/// exactly 1. Any rounding difference left is added to the first row with the largest
		/// absolute share. A total weight of 0 throws, after clearing the stock selection when
		/// NOSHOWALLOCATION is set.
		/// </summary>
		private Dictionary<int, decimal> DistributeAmount(decimal apSumAmt, DynamicObjectCollection isDyoCol, int amoutForDecimal, string allocKey, decimal sumQty, bool isCustomer, bool addDisAmount)
		{
			if (sumQty == 0m)
			{
				if (this.GetGetStockBillCurNoPayBillPara(base.Context, "NOSHOWALLOCATION"))
				{
					this.ISSelectDynObjCol.Clear();
				}
				throw new KDException("", ResManager.LoadKDString("分配权重之和为0，不能进行分配！请更换分配标准或重新录入分配权重再进行分配！", "003043000000991", SubSystemType.FINANCIAL, new object[0]));
			}
			Dictionary<int, decimal> dictionary = new Dictionary<int, decimal>();
			decimal d = 0m;
			decimal num = 0m;
			decimal rowRatio = 0m;
			for (int i = 0; i < isDyoCol.Count; i++)
			{
				decimal rowWeight = Convert.ToDecimal(isDyoCol[i][allocKey]);
				rowRatio = rowWeight / sumQty;
				decimal rowShare = 0m;
				if (i == isDyoCol.Count - 1)
				{
					// For example, 100 over weights 1, 1, 1 with 2 decimals gives 33.33 for each
					// row and a total of 99.99. The 0.01 left over goes to row 0, which becomes
					// 33.34.
					rowRatio = 1m - num;
				}
				num += rowRatio;
				rowShare = FieldFormatterUtil.MathRound(apSumAmt * rowRatio, this.RoundTypeFor, amoutForDecimal);
				d += rowShare;
				if (!isCustomer)
				{
					isDyoCol[i]["ISDistributeValue"] = rowRatio;
				}
				// Only the no-tax call passes true. Its shares are added to ISDistributeAmt, so a
				// stock row shared by several payable lines builds up the sum of its shares.
				if (addDisAmount)
				{
					isDyoCol[i]["ISDistributeAmt"] = Convert.ToDecimal(isDyoCol[i]["ISDistributeAmt"]) + rowShare;
				}
				dictionary.Add(i, rowShare);
			}
			if (apSumAmt != d)
			{
				decimal maxAmount = dictionary.Max((KeyValuePair<int, decimal> k) => Math.Abs(k.Value));
				int key = dictionary.First((KeyValuePair<int, decimal> k) => Math.Abs(k.Value) == maxAmount).Key;
				dictionary[key] += apSumAmt - d;
				if (addDisAmount)
				{
					isDyoCol[key]["ISDistributeAmt"] = Convert.ToDecimal(isDyoCol[key]["ISDistributeAmt"]) + apSumAmt - d;
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Gives each stock row a sign that matches the payable direction. For a positive payable
		/// ("1"), forward rows keep their values and reverse rows are made negative; for a negative
		/// payable ("2") it is the other way round. Making a negative value negative again changes
		/// nothing, so repeated calls are harmless. ISAmount_LC and ISBILLAMOUNT_LC are not
		/// changed.
		/// </summary>
		private static void SetColValue(string apBillNature, DynamicObjectCollection isDyoCol, int i)
		{
			string text = isDyoCol[i]["ISOBJECTTYPEID"].ToString();
			string a;
			if ((a = apBillNature) != null)
			{
				if (!(a == "1"))
				{
					if (!(a == "2"))
					{
						return;
					}
					if (text.ToUpperInvariant() == "STK_INSTOCK" || text.ToUpperInvariant() == "PUR_PropertyConvert".ToUpperInvariant())
					{
						isDyoCol[i]["ISQty"] = ((Convert.ToDecimal(isDyoCol[i]["ISQty"]) < 0m) ? Convert.ToDecimal(isDyoCol[i]["ISQty"]) : (-Convert.ToDecimal(isDyoCol[i]["ISQty"])));
						isDyoCol[i]["ISAmount"] = ((Convert.ToDecimal(isDyoCol[i]["ISAmount"]) < 0m) ? Convert.ToDecimal(isDyoCol[i]["ISAmount"]) : (-Convert.ToDecimal(isDyoCol[i]["ISAmount"])));
						isDyoCol[i]["ISDistributeValue"] = ((Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]) < 0m) ? Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]) : (-Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"])));
						return;
					}
					isDyoCol[i]["ISQty"] = Convert.ToDecimal(isDyoCol[i]["ISQty"]);
					isDyoCol[i]["ISAmount"] = Convert.ToDecimal(isDyoCol[i]["ISAmount"]);
					isDyoCol[i]["ISDistributeValue"] = Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]);
					return;
				}
				else
				{
					if (text.ToUpperInvariant() == "STK_INSTOCK" || text.ToUpperInvariant() == "PUR_PropertyConvert".ToUpperInvariant())
					{
						isDyoCol[i]["ISQty"] = Convert.ToDecimal(isDyoCol[i]["ISQty"]);
						isDyoCol[i]["ISAmount"] = Convert.ToDecimal(isDyoCol[i]["ISAmount"]);
						isDyoCol[i]["ISDistributeValue"] = Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]);
						return;
					}
					isDyoCol[i]["ISQty"] = ((Convert.ToDecimal(isDyoCol[i]["ISQty"]) < 0m) ? Convert.ToDecimal(isDyoCol[i]["ISQty"]) : (-Convert.ToDecimal(isDyoCol[i]["ISQty"])));
					isDyoCol[i]["ISAmount"] = ((Convert.ToDecimal(isDyoCol[i]["ISAmount"]) < 0m) ? Convert.ToDecimal(isDyoCol[i]["ISAmount"]) : (-Convert.ToDecimal(isDyoCol[i]["ISAmount"])));
					isDyoCol[i]["ISDistributeValue"] = ((Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]) < 0m) ? Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]) : (-Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"])));
				}
			}
		}

		/// <summary>
		/// Builds the request for one payable bill: an Invoice for each payable line, and a
		/// StockBill for each pair of payable line and stock row with a non-zero share. It then
		/// calls HookServiceHelper.PurchaseHook. Currency, exchange rate, rounding and direction
		/// all come from the bill's first line. It returns null when a stock row's settle org
		/// differs from the payable's, and an empty collection when no share is non-zero.
		/// </summary>
		private OperateResultCollection WriteHookLog(List<DynamicObject> apSelectCol, DynamicObjectCollection isSelectCol, string distributeType)
		{
			if (apSelectCol == null || apSelectCol.Count == 0 || isSelectCol == null || isSelectCol.Count == 0)
			{
				return null;
			}
			int num = 0;
			int stockBillKey = 0;
			JSONObject jsonobject = new JSONObject();
			jsonobject.Add("HandArticulation", true);
			jsonobject.Add("HandExpenseAllocation", true);
			long apCurrencyId = Convert.ToInt64(apSelectCol[0]["APCurrencyId_Id"]);
			DynamicObject apcurrency = apSelectCol[0]["APCurrencyId"] as DynamicObject;
			long apExchangeRateType = Convert.ToInt64(apSelectCol[0]["APEXCHANGERATETYPE"]);
			decimal apExchangeRate = Convert.ToDecimal(apSelectCol[0]["APEXCHANGERATE"]);
			int currencyDecimal = CommonServiceHelper.GetCurrencyDecimal(base.Context, apCurrencyId);
			this.RoundTypeFor = CurrencyServiceHelper.GetCurrencyRoundType(base.Context, apCurrencyId);
			string text = (Convert.ToDecimal(apSelectCol[0]["APAmount"]) > 0m) ? "1" : "2";
			Dictionary<int, Invoice> dictionary = new Dictionary<int, Invoice>();
			Dictionary<int, StockBill> stockBills = new Dictionary<int, StockBill>();
			foreach (DynamicObject dynamicObject in apSelectCol)
			{
				Invoice invoice = new Invoice();
				DynamicObject apSettleOrg = (DynamicObject)dynamicObject["APSettleOrgId"];
				DynamicObject apExpense = (DynamicObject)dynamicObject["APExpenseId"];
				DynamicObject apBillType = (DynamicObject)dynamicObject["APBillType"];
				invoice.SettleOrg = Convert.ToInt64(apSettleOrg["Id"]);
				invoice.BillType = Convert.ToString(apBillType["Id"]);
				invoice.InterID = Convert.ToInt64(dynamicObject["APID"]);
				invoice.EntryID = Convert.ToInt64(dynamicObject["APENTRYID"]);
				invoice.HookQty = 0m;
				invoice.HookAmount = Convert.ToDecimal(dynamicObject["APAmount"]);
				invoice.HookAPAllAmount = Convert.ToDecimal(dynamicObject["APOtherAmount"]);
				invoice.InvoicePrice = Convert.ToDecimal(dynamicObject["APPrice"]);
				invoice.ExpenseId = Convert.ToInt64(apExpense["Id"]);
				invoice.CurrencyId = apCurrencyId;
				invoice.ExchangeRate = apExchangeRate;
				invoice.ExchangeRateType = apExchangeRateType;
				invoice.AllocationSource = ExpAllocSource.SIM;
				invoice.AllocationCriterion = (ExpAllocCriterion)Convert.ToInt32(distributeType);
				// Splits the payable line twice, once by no-tax amount and once by APOtherAmount.
				// Both calls see the same row signs and weights, so row i gets matching shares in
				// both dictionaries.
				Dictionary<int, decimal> hookAmounts = this.DistributeAmtByKey(text, invoice.HookAmount, isSelectCol, currencyDecimal, true);
				Dictionary<int, decimal> hookAllAmounts = this.DistributeAmtByKey(text, invoice.HookAPAllAmount, isSelectCol, currencyDecimal, false);
				int stockIndex = 0;
				foreach (DynamicObject isSelectRow in isSelectCol)
				{
					decimal d = 0m;
					decimal hookAllAmount = 0m;
					hookAmounts.TryGetValue(stockIndex, out d);
					hookAllAmounts.TryGetValue(stockIndex, out hookAllAmount);
					isSelectRow["APISCurrencyId"] = apcurrency;
					// Rows with a zero share get no StockBill, but stockBillKey still moves on, so
					// the keys stay tied to their position.
					if (d != 0m)
					{
						StockBill stockBill = new StockBill();
						DynamicObject isSettleOrg = (DynamicObject)isSelectRow["ISSettleOrgId"];
						DynamicObject isBillType = (DynamicObject)isSelectRow["ISBillType"];
						stockBill.ExpenseId = Convert.ToInt64(apExpense["Id"]);
						stockBill.SettleOrg = Convert.ToInt64(isSettleOrg["Id"]);
						stockBill.BillType = Convert.ToString(isBillType["Id"]);
						stockBill.InterID = Convert.ToInt64(isSelectRow["ISID"]);
						stockBill.EntryID = Convert.ToInt64(isSelectRow["ISENTRYID"]);
						stockBill.HookQty = Convert.ToDecimal(isSelectRow["ISQty"]);
						stockBill.CostFactors = string.Empty;
						stockBill.SrcExchangeRate = apExchangeRate;
						stockBill.SrcExchangeRateType = apExchangeRateType;
						stockBill.SrcCurrencyID = apCurrencyId;
						stockBill.SrcEntryID = invoice.EntryID;
						stockBill.RealAutoAllocType = Convert.ToInt64(base.View.Model.GetValue("FDistributeType"));
						if (stockBill.SettleOrg != invoice.SettleOrg)
						{
							base.View.ShowMessage(ResManager.LoadKDString("应付单的结算组织和库存单据的结算组织不一致，不能进行分配，请重新选择！", "003043000000997", SubSystemType.FINANCIAL, new object[0]), MessageBoxType.Notice);
							return null;
						}
						stockBill.SrcHookAmount = d;
						stockBill.SrcHookAPAllAmount = hookAllAmount;
						// stockBillKey keeps counting across payable lines, so each pair of a payable line
						// and a stock line gets a unique key.
						stockBills.Add(stockBillKey, stockBill);
					}
					stockBillKey++;
					stockIndex++;
				}
				dictionary.Add(num, invoice);
				num++;
			}
			if (ListUtils.IsEmpty<KeyValuePair<int, StockBill>>(stockBills))
			{
				return new OperateResultCollection();
			}
			jsonobject.Add("SelectedAPData", dictionary);
			jsonobject.Add("SelectedISData", stockBills);
			jsonobject.Add("DistributeType", base.View.Model.GetValue("FHookType").ToString());
			// The service reports two stages, hooking (bHookSucceed) and then calculation
			// (bCalSucceed). Errors from either stage become failed OperateResults named after
			// that stage.
			JSONObject hookResult = HookServiceHelper.PurchaseHook(base.Context, jsonobject);
			OperateResultCollection operateResultCollection = new OperateResultCollection();
			bool stepSucceeded = hookResult.GetBool("bHookSucceed");
			if (!stepSucceeded)
			{
				List<string> hookErrorInfos = (List<string>)hookResult.Get("HookErrorInfo");
				foreach (string message in hookErrorInfos)
				{
					OperateResult operateResult = new OperateResult();
					operateResult.Message = message;
					operateResult.MessageType = MessageType.Normal;
					operateResult.SuccessStatus = false;
					operateResult.Name = ResManager.LoadKDString("分配", "003043000000814", SubSystemType.FINANCIAL, new object[0]);
					operateResultCollection.Add(operateResult);
				}
				WriteLog(stepSucceeded);
			}
			else
			{
				stepSucceeded = hookResult.GetBool("bCalSucceed");
				// A false bCalSucceed with no HookErrorInfo goes to the else branch, which reads
				// the hook log id and number and reports success.
				if (!stepSucceeded && hookResult.Get("HookErrorInfo") != null)
				{
					List<string> hookErrorInfos = (List<string>)hookResult.Get("HookErrorInfo");
					foreach (string calErrorMessage in hookErrorInfos)
					{
						OperateResult operateResult = new OperateResult();
						operateResult.Message = calErrorMessage;
						operateResult.MessageType = MessageType.Normal;
						operateResult.SuccessStatus = false;
						operateResult.Name = ResManager.LoadKDString("核算", "003043000000751", SubSystemType.FINANCIAL, new object[0]);
						operateResultCollection.Add(operateResult);
					}
				}
				else
				{
					this.iHookLogId = hookResult.GetLong("hookLogID");
					string hookLogNo = hookResult.GetString("hookLogNumber");
					OperateResult operateResult = new OperateResult();
					operateResult.Message = string.Format(ResManager.LoadKDString("分配成功，生成分配日志{0}!", "003043000000817", SubSystemType.FINANCIAL, new object[0]), hookLogNo);
					operateResult.MessageType = MessageType.OnlyReferral;
					operateResult.SuccessStatus = true;
					operateResult.Name = ResManager.LoadKDString("分配", "003043000000814", SubSystemType.FINANCIAL, new object[0]);
					operateResultCollection.Add(operateResult);
				}
				WriteLog(stepSucceeded);
			}
			return operateResultCollection;
		}

		/// <summary>
		/// Runs on the worker thread. It takes the mutex for the allocation operation on
		/// HS_PurchaseExpenseAllocation and calls AllocationAmount only if the lock was obtained.
		/// The result is committed in finally even when acquiring it threw, in which case the
		/// default NetworkCtrlResult is committed.
		/// </summary>
		private void DoActionUnderNetworkControl()
		{
			NetworkCtrlResult networkCtrlResult = new NetworkCtrlResult();
			FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "HS_PurchaseExpenseAllocation", true);
			try
			{
				networkCtrlResult = NetControlServiceHelper.GetMutexOperationNetCtlResult(base.Context, formMetadata, this.GetOperation(), new List<FormOperation>
				{
					this.GetOperation()
				}, " ");
				if (networkCtrlResult.StartSuccess)
				{
					this.AllocationAmount();
				}
				else
				{
					base.View.ShowWarnningMessage(networkCtrlResult.Message, "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
				}
			}
			catch (Exception ex)
			{
				this.WriteLog(false);
				base.View.ShowErrMessage(ex.Message, "", MessageBoxType.Notice);
			}
			finally
			{
				NetControlServiceHelper.CommitNetCtrl(base.Context, networkCtrlResult);
			}
		}

		/// <summary>
		/// Builds a new operation object on each call with the same id, name and key, so the mutex
		/// taken and released in DoActionUnderNetworkControl uses the same operation.
		/// </summary>
		private FormOperation GetOperation()
		{
			return new FormOperation
			{
				Id = "9d54b7ce7e3f4f949f23b28fa585c60d",
				Name = this.operName,
				Operation = "Allcation",
				OperationName = new LocaleValue(this.operName, base.Context.UserLocale.LCID)
			};
		}

		/// <summary>
		/// Writes a client-side log record under HS_OTHERSTOCKCALLIST, saying the operation
		/// succeeded or failed.
		/// </summary>
		private void WriteLog(bool isSuccess)
		{
			LogObject logObject = new LogObject();
			logObject.Environment = OperatingEnvironment.Client;
			logObject.OperateName = this.operName;
			logObject.ObjectTypeId = "HS_OTHERSTOCKCALLIST";
			logObject.SubSystemId = base.View.OpenParameter.SubSystemId;
			if (isSuccess)
			{
				logObject.Description = string.Format(ResManager.LoadKDString("{0}成功!", "003043000000289", SubSystemType.FINANCIAL, new object[0]), this.operName);
			}
			else
			{
				logObject.Description = string.Format(ResManager.LoadKDString("{0}失败!", "003043000000292", SubSystemType.FINANCIAL, new object[0]), this.operName);
			}
			LogServiceHelper.WriteLog(base.Context, logObject);
		}

		/// <summary>
		/// Called after the row's checkbox has already changed. A row that is now ticked is added
		/// to the totals and an unticked one is subtracted. For example, ticking a row with
		/// quantity 5 and amount 200 raises the totals by 5 and 200, and unticking it takes them
		/// back off.
		/// </summary>
		private void SumSelectedStockQtyAmount(DynamicObject currISObj)
		{
			if (Convert.ToBoolean(currISObj["ISCheckBox"]))
			{
				this.sumStockQty += Convert.ToDecimal(currISObj["ISQty"]);
				this.sumStockAmount += Convert.ToDecimal(currISObj["ISAmount_LC"]);
			}
			else
			{
				this.sumStockQty -= Convert.ToDecimal(currISObj["ISQty"]);
				this.sumStockAmount -= Convert.ToDecimal(currISObj["ISAmount_LC"]);
			}
			this.View.Model.SetValue("FISSumQty", this.sumStockQty);
			this.View.Model.SetValue("FISSumAmount", this.sumStockAmount);
		}

        /// <summary>
        /// Resets all three stored totals and their displayed fields together, so the stored and
        /// displayed values stay equal.
        /// </summary>
        private void ClearSelectedStockQtyAmount()
        {
            this.sumStockQty = 0m;
            this.sumStockAmount = 0m;
            this.sumStockWeight = 0m;
            View.Model.SetValue("FISSumQty", this.sumStockQty);
            View.Model.SetValue("FISSumAmount", this.sumStockAmount);
            View.Model.SetValue("FISSumWeight", this.sumStockWeight);
        }

        /// <summary>
        /// Unticking removes only the clicked row and updates the totals. Ticking also ticks every
        /// row selected in the grid, except that a single grid selection is replaced by the clicked
        /// row. Rows already ticked are skipped, except the clicked row, and rows with no bill
        /// number are skipped. Rows other than the clicked one are refreshed one by one.
        /// </summary>
        private void SetMultCheck(string entryKey, int index, DynamicObjectCollection bills, bool checkValue)
		{
			if (!checkValue)
			{
				if (entryKey == "FISEntity")
				{
					this.ISSelectDynObjCol.Remove(bills[index]);
					base.View.GetFieldEditor("FISDistributeValue", index).Enabled = false;
					this.SumSelectedStockQtyAmount(bills[index]);
					this.SumSelectedStockWeight(bills[index]);
					return;
				}
				this.APSelectDynObjCol.Remove(bills[index]);
			}
			else
			{
				string a = (entryKey == "FISEntity") ? "ISBillNo" : "APBillNo";
				string a2 = (entryKey == "FISEntity") ? "ISCheckBox" : "APCheckBox";
				List<int> list = base.View.GetControl<EntryGrid>(entryKey).GetSelectedRows().ToList<int>();
				if (list.Count == 1)
				{
					// With one grid selection, the clicked row stands in for it, so only the
					// clicked row is ticked.
					list[0] = index;
				}
				if (!list.Contains(index))
				{
					list.Add(index);
				}
				for (int i = 0; i < list.Count; i++)
				{
					if (!Convert.ToBoolean(bills[list[i]][a2]) || list[i] == index)
					{
						if (bills[list[i]][a] != null)
						{
							bills[list[i]][a2] = true;
							if (entryKey == "FISEntity")
							{
								this.ISSelectDynObjCol.Add(bills[list[i]]);
								this.SetDistributeValue(list[i]);
								this.SumSelectedStockQtyAmount(bills[list[i]]);
								this.SumSelectedStockWeight(bills[index]);
							}
							else
							{
								this.APSelectDynObjCol.Add(bills[list[i]]);
							}
							if (list[i] != index)
							{
								base.View.UpdateView(entryKey, list[i]);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Ticks or unticks every row with the clicked row's ISBillNo. A row's selection, weight
		/// editor and totals change only when its tick state actually changes. ALLBILLCHECKBOX is
		/// set on all rows of the bill either way.
		/// </summary>
		private void CheckAllBillForStock(DynamicObjectCollection bills, DynamicObject currISObj, bool checkValue)
		{
			List<DynamicObject> list = (from p in from i in bills
			where Convert.ToString(i["ISBillNo"]) == Convert.ToString(currISObj["ISBillNo"])
			select i
			select p).ToList<DynamicObject>();
			foreach (DynamicObject dynamicObject in list)
			{
				int num = bills.IndexOf(dynamicObject);
				if (Convert.ToBoolean(dynamicObject["ISCHECKBOX"]) != checkValue)
				{
					dynamicObject["ISCHECKBOX"] = checkValue;
					if (checkValue)
					{
						this.ISSelectDynObjCol.Add(dynamicObject);
						this.SetDistributeValue(num);
					}
					else
					{
						this.ISSelectDynObjCol.Remove(dynamicObject);
						base.View.GetFieldEditor("FISDistributeValue", num).Enabled = false;
					}
					this.SumSelectedStockQtyAmount(dynamicObject);
					this.SumSelectedStockWeight(dynamicObject);
				}
				dynamicObject["ALLBILLCHECKBOX"] = checkValue;
				base.View.UpdateView("FISEntity", num);
			}
		}

		/// <summary>
		/// Rebuilds the weight total from every ticked row's ISDistributeValue. It is called after
		/// selection changes and weight edits, so any drift in the running weight total is
		/// corrected here.
		/// </summary>
		private void ComputeDiyWeight()
		{
			Entity entity = base.View.Model.BusinessInfo.GetEntity("FISEntity");
			DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entity);
			this.sumStockWeight = 0m;
			if (ListUtils.IsEmpty<DynamicObject>(entityDataObject))
			{
				return;
			}
			foreach (DynamicObject dynamicObject in entityDataObject)
			{
				if (Convert.ToBoolean(dynamicObject["ISCheckBox"]))
				{
					this.sumStockWeight += Convert.ToDecimal(dynamicObject["ISDistributeValue"]);
				}
			}
			base.View.Model.SetValue("FISSumWeight", this.sumStockWeight);
		}

		/// <summary>
		/// Only lowers the weight total for an unticked row. Increases come from the full recompute
		/// in ComputeDiyWeight, which DataChanged calls after ticking.
		/// </summary>
		private void SumSelectedStockWeight(DynamicObject currISObj)
		{
			if (!Convert.ToBoolean(currISObj["ISCheckBox"]))
			{
				this.sumStockWeight -= Convert.ToDecimal(currISObj["ISDistributeValue"]);
				base.View.Model.SetValue("FISSumWeight", this.sumStockWeight);
			}
		}

		/// <summary>
		/// Reads one boolean user parameter of HS_PurchaseExpenseAllocation, loading the metadata
		/// and user parameters again on each call. It returns false when the parameter form
		/// metadata cannot be loaded.
		/// </summary>
		private bool GetGetStockBillCurNoPayBillPara(Context ctx, string key)
		{
			FormMetadata formMetadata = MetaDataServiceHelper.Load(ctx, "HS_ExpenseDistributeParaSetting", true) as FormMetadata;
			bool result = false;
			if (formMetadata != null)
			{
				DynamicObject dynamicObject = UserParamterServiceHelper.Load(ctx, formMetadata.BusinessInfo, ctx.UserId, "HS_PurchaseExpenseAllocation", "UserParameter");
				result = Convert.ToBoolean(dynamicObject[key]);
			}
			return result;
		}

		/// <summary>
		/// Applies the column setting saved in the filter scheme. Each entry's F field names a
		/// field editor, and a V value of 0 hides it while any other value shows it. A null filter
		/// result or an empty setting leaves the columns unchanged.
		/// </summary>
		private void BillColumnInfo(object retValue)
		{
			FilterParameter filterParameter = (FilterParameter)retValue;
			if (filterParameter == null)
			{
				return;
			}
			SchemeEntity schemeEntity = filterParameter.SchemeEntity;
			JSONArray jsonarray = new JSONArray(schemeEntity.ColumnSetting);
			if (ObjectUtils.IsNullOrEmpty(jsonarray))
			{
				return;
			}
			foreach (object obj in ((List<object>)jsonarray))
			{
				Dictionary<string, object> dictionary = (Dictionary<string, object>)obj;
				if (Convert.ToInt32(dictionary["V"]) == 0)
				{
					base.View.GetFieldEditor(dictionary["F"].ToString(), -1).Visible = false;
				}
				else
				{
					base.View.GetFieldEditor(dictionary["F"].ToString(), -1).Visible = true;
				}
			}
		}
	}
}
