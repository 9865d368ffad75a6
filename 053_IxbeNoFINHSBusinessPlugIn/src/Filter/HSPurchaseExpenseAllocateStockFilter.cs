/*
 * Drives the field show/hide tab of a purchase-expense allocation stock filter from saved filter
 * schemes. Clicking a scheme node stores its id and loads that scheme's column settings through a
 * FilterModel. The FilterModel is built on the HS_PurchaseExpenseAllocationFilter metadata with
 * form id STK_V_INSTOCK. Every column marked not visible is collected, and the column list is
 * rebuilt from a fixed set of stock-bill columns with the collected ones hidden. The resulting
 * JSON is pushed to the show/hide control, cached, and replayed whenever FENTITYSELECT is about to
 * change. OnInitializeService must have run before any node click, because scheme loading uses the
 * service provider it captures.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System.ComponentModel;
using Kingdee.BOS.Model.CommonFilter;
using IxbeNo.FIN.Business.PlugIn.Filter;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
	[Description("采购费用分配库存单据过滤")]
	public class HSPurchaseExpenseAllocateStockFilter : AbstractCostFilter
	{
		private Dictionary<string, ColumnField> savedSchemaColumnDict;

		/// <summary>
		/// Last column list built by AddShowHide and replayed by BeforeUpdateValue; until a scheme
		/// has been processed it still holds its default null.
		/// </summary>
		private JSONArray showHideFieldsJson;

		/// <summary>
		/// Id of the scheme tree node last clicked; ControlShowHide does nothing while it is null
		/// or empty.
		/// </summary>
		private string schemeId;

		/// <summary>
		/// Captured in OnInitializeService and handed to the FilterModel in LoadSehemeBySchemeId,
		/// so scheme loading depends on that event having fired.
		/// </summary>
		private IResourceServiceProvider serviceProvider;

		public override void TreeNodeClick(TreeNodeArgs e)
		{
			schemeId = e.NodeId;
			ControlShowHide();
		}

		public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
		{
			base.BeforeUpdateValue(e);
			// Before FENTITYSELECT takes a new value, the cached column list is pushed back into
			// the show/hide control.
			if (e.Key == "FENTITYSELECT")
			{
				FieldShowHide control = View.GetControl<FieldShowHide>(CommonFilterConst.ControlKey_FieldShowHide);
				control.SetShowHideFields(showHideFieldsJson);
			}
		}

		public override void OnInitializeService(InitializeServiceEventArgs e)
		{
			base.OnInitializeService(e);
			serviceProvider = e.ServiceProvider;
		}

		private void AddShowHide(Dictionary<string, bool> schemeShowHideDic)
		{
			FieldShowHide control = View.GetControl<FieldShowHide>(CommonFilterConst.ControlKey_FieldShowHide);
			// Without a show/hide control on the form there is nothing to update, and the cached
			// list is left unchanged.
			if (control == null)
			{
				return;
			}

			ICommonFilterModelService commonFilterModelService = (ICommonFilterModelService)Model;
			List<ColumnField> list = new List<ColumnField>();
			AddDecimalFields(list, schemeShowHideDic);
			// The model's column object is cleared first, so each call starts from an empty column
			// set instead of adding to columns from a previously clicked scheme.
			commonFilterModelService.ColumnObject.ClearAll();
			list.ForEach(delegate (ColumnField columnfield)
			{
				// Each column's field name is set to its key and its entity key to the show/hide
				// control key before it is added.
				columnfield.FieldName = columnfield.Key;
				columnfield.EntityKey = CommonFilterConst.ControlKey_FieldShowHide;
				commonFilterModelService.ColumnObject.AddField(columnfield);
			});
			// The full field list becomes the active list, then is read back as JSON with the flag
			// true, cached in showHideFieldsJson and sent to the control.
			commonFilterModelService.ColumnObject.SetFieldList(commonFilterModelService.ColumnObject.AllFieldList);
			showHideFieldsJson = commonFilterModelService.ColumnObject.GetAllFieldList(true);
			control.SetShowHideFields(showHideFieldsJson);
		}

		private void AddDecimalFields(List<ColumnField> columnFields, Dictionary<string, bool> schemeShowHideDic)
		{
			// Indexes run from 1 upward in call order, so the 24 columns below get indexes 1 to 24
			// and moving a line changes the indexes of the columns after it.
			int colIndex = 1;
			// Because ControlShowHide only stores false entries, a key present in the dictionary
			// (for example FISLOT) gives false for both the visible and default-visible flags, and
			// an absent key gives true for both.
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("物料编码", "003043000010690", SubSystemType.FI)), "FISMaterialId", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISMaterialId"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("物料名称", "003043000010691", SubSystemType.FI)), "FISMaterialName", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISMaterialName"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("规格型号", "003043000010692", SubSystemType.FI)), "FSpecification", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FSpecification"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("库存单号", "0034861000027623", SubSystemType.FI)), "FISBillNo", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISBillNo"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("库存序号", "0034861000027624", SubSystemType.FI)), "FISSEQ", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISSEQ"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("数量", "0034861000027977", SubSystemType.FI)), "FISQty", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISQty"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("总成本", "0034861000027626", SubSystemType.FI)), "FISAmount", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISAmount"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("总成本（本位币）", "0034861000027627", SubSystemType.FI)), "FISAmount_LC", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISAmount_LC"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("金额（本位币）", "0034861000027628", SubSystemType.FI)), "FISBILLAMOUNT_LC", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISBILLAMOUNT_LC"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("本次分配金额", "0034861000027620", SubSystemType.FI)), "FISDistributeAmt", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISDistributeAmt"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("累计分配金额", "0034861000027629", SubSystemType.FI)), "FISAllDistributeAmt", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISAllDistributeAmt"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("分配权重", "003043000010738", SubSystemType.FI)), "FISDistributeValue", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISDistributeValue"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("币别（原币）", "0034861000027621", SubSystemType.FI)), "FISCurrencyId", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISCurrencyId"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("基本单位", "003043000010695", SubSystemType.FI)), "FISUNITID", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISUNITID"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("单价", "003043000010697", SubSystemType.FI)), "FISPrice", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISPrice"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("业务日期", "003043000010702", SubSystemType.FI)), "FISBusinessDate", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISBusinessDate"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("结算组织", "0034861000027622", SubSystemType.FI)), "FISSettleOrgId", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISSettleOrgId"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("供应商", "003043000022610", SubSystemType.FI)), "FISSupplierId", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISSupplierId"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("库存组织", "003043000000367", SubSystemType.FI)), "FISSTOCKORGID", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISSTOCKORGID"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("批号", "003043000010693", SubSystemType.FI)), "FISLOT", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISLOT"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("仓库", "003043000000370", SubSystemType.FI)), "FISSTOCKID", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISSTOCKID"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("单据名称", "0034861000027630", SubSystemType.FI)), "FISBillType", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FISBillType"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("订单单号", "0034861000027631", SubSystemType.FI)), "FPOORDERNO", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FPOORDERNO"));
			AddColumnField(columnFields, new LocaleValue(ResManager.LoadKDString("备注", "003043000023825", SubSystemType.FI)), "FIsNote", colIndex++, schemeShowHideDic, IsShow(schemeShowHideDic, "FIsNote"));
		}

		private bool IsShow(Dictionary<string, bool> schemeShowHideDic, string fieldName)
		{
			// Only the presence of the key matters: any entry yields false whatever value it
			// stores, and a missing key yields true.
			bool value = true;
			if (schemeShowHideDic.TryGetValue(fieldName, out value))
			{
				return false;
			}

			return true;
		}

		public void AddColumnField(List<ColumnField> columnFields, LocaleValue caption, string fieldName, int colIndex, Dictionary<string, bool> schemeShowHideDic, bool defaultVisible = false)
		{
			// Decimal length and width are fixed at 100 for every column; when defaultVisible is
			// omitted it is false.
			int decmailLength = 100;
			int width = 100;
			// A field listed in the scheme dictionary takes its visibility from the dictionary
			// value; any other field is visible.
			if (schemeShowHideDic.ContainsKey(fieldName))
			{
				columnFields.Add(new ColumnField(caption, fieldName, colIndex, decmailLength, width, schemeShowHideDic[fieldName], defaultVisible));
			}
			else
			{
				columnFields.Add(new ColumnField(caption, fieldName, colIndex, decmailLength, width, true, defaultVisible));
			}
		}

		private JSONArray GetFilterHideShowJson(string fSchemeId)
		{
			// The scheme's ColumnSetting string is parsed into an array of entries;
			// ControlShowHide reads each entry's F member as the field key and V as its
			// visibility.
			SchemeEntity schemeEntity = LoadSehemeBySchemeId(fSchemeId);
			return new JSONArray(schemeEntity.ColumnSetting);
		}

		private void ControlShowHide()
		{
			if (ObjectUtils.IsNullOrEmpty(schemeId))
			{
				return;
			}

			JSONArray filterHideShowJson = GetFilterHideShowJson(schemeId);
			// An empty column setting returns early and leaves the current show/hide list as it
			// is.
			if (ObjectUtils.IsNullOrEmpty(filterHideShowJson))
			{
				return;
			}

			Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
			foreach (Dictionary<string, object> item in (List<object>)filterHideShowJson)
			{
				// Only entries whose V converts to false are recorded, each as F mapped to false;
				// a repeated F would make Dictionary.Add throw.
				if (!Convert.ToBoolean(item["V"]))
				{
					dictionary.Add(item["F"].ToString(), value: false);
				}
			}

			// The dictionary may be empty, in which case every column is rebuilt as visible.
			AddShowHide(dictionary);
		}

		private SchemeEntity LoadSehemeBySchemeId(string fSchemeId)
		{
			FilterModel filterModel = new FilterModel();
			// Metadata comes from HS_PurchaseExpenseAllocationFilter, while the scheme list is
			// queried under form id STK_V_INSTOCK set on the model below.
			FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "HS_PurchaseExpenseAllocationFilter", true);
			BusinessInfo businessInfo = formMetadata.BusinessInfo;
			filterModel.SetContext(base.Context, businessInfo, serviceProvider);
			filterModel.FormId = "STK_V_INSTOCK";
			List<FilterScheme> schemeList = filterModel.GetSchemeList();
			// With no scheme list the caller receives a fresh SchemeEntity instead of a loaded
			// one.
			if (schemeList == null)
			{
				return new SchemeEntity();
			}

			// The requested scheme is loaded into the model, which then exposes it through
			// SchemeEntity.
			filterModel.LoadSchemeByOpenParam(fSchemeId);
			return filterModel.SchemeEntity;
		}
	}
}
