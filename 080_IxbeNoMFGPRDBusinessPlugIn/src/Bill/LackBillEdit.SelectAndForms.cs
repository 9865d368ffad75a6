/*
 * Lack-analysis bill plug-in logic for its entry rows. When a material is picked it narrows list
 * and number lookups by the row's order type and the material's production or subcontract flags,
 * and it recomputes a row's default BOM. It also opens the trace-material report, the lack
 * template form, and a template picker whose selection is copied into the bill. When the FTAB_P2
 * tab is selected, it shows the production BOM list for the rows chosen under the FEntityShowType
 * user parameter, keeping a key of the last shown set in lastlySelectedMoIds so an unchanged
 * selection does not refresh again.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.ENG;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	public partial class LackBillEdit : AbstractBillPlugIn
	{
		/// <summary>
		/// Looks up the default BOM for a row whose auxiliary property changed. It stops early when
		/// both values are null, when the row has no material, or when none of the material's
		/// auxiliary properties has IsEnable1 set. The default is then compared with the row's
		/// FBomId, and FOrderBomId is written only when the two differ.
		/// </summary>
		private void SetBOMByAuxPropChange(DataChangedEventArgs e)
		{
			if (e.NewValue == null && e.OldValue == null)
			{
				return;
			}
			DynamicObject dynamicObject = this.Model.GetValue("FMaterialId", e.Row) as DynamicObject;
			if (dynamicObject == null)
			{
				return;
			}
			DynamicObjectCollection dynamicObjectCollection = dynamicObject["MaterialAuxPty"] as DynamicObjectCollection;
			DynamicObject enabledAuxPty = dynamicObjectCollection.FirstOrDefault((DynamicObject x) => x.GetDynamicValue("IsEnable1", false));
			if (enabledAuxPty == null)
			{
				return;
			}
			DynamicObjectCollection entryRows = base.View.Model.DataObject["Entity"] as DynamicObjectCollection;
			DynamicObject rowAuxProp = entryRows[e.Row]["AuxPropId"] as DynamicObject;
			long dynamicValue = dynamicObject.GetDynamicValue("Id", 0L);
			long value = this.Model.GetValue<long>("FPrdOrgId", 0, 0L, null);
			long[] materialMasterAndUserOrgId = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(base.Context, dynamicValue);
			string text = this.Model.GetValue("FSelOrderType", e.Row).ConvertTo<string>(null);
			// Order type "A" asks for the ZZBOM use; every other value, including null, falls to
			// WWBOM.
			Enums.Enu_BOMUse enu_BOMUse = (text == "A") ? Enums.Enu_BOMUse.ZZBOM : Enums.Enu_BOMUse.WWBOM;
			// Passes the first element of the array returned for the material, the header
			// production org and the row's auxiliary property object.
			long defaultBomKey = BOGaldeRoHelper.GetDefaultBomKey(base.View.Context, materialMasterAndUserOrgId[0], value, rowAuxProp, enu_BOMUse);
			long currentBomId = base.View.Model.GetValue<long>("FBomId", e.Row, 0L, null);
			if (defaultBomKey != currentBomId)
			{
				this.SetValueIgnoreChange("FOrderBomId", defaultBomKey, e.Row);
			}
		}

		/// <summary>
		/// Wraps the write in BeginIniti/EndIniti so that the assignment does not run the field's
		/// change handling, and then refreshes that cell explicitly.
		/// </summary>
		private void SetValueIgnoreChange(string fieldKey, object value, int rowIndex)
		{
			this.Model.BeginIniti();
			base.View.Model.SetValue(fieldKey, value, rowIndex);
			this.Model.EndIniti();
			base.View.UpdateView(fieldKey, rowIndex);
		}

		/// <summary>
		/// Adds conditions to the list filter before an F7 lookup opens. Material and order-BOM
		/// filters apply only when FRowType is "1". The supply bill type filter applies to every
		/// row.
		/// </summary>
		public override void BeforeF7Select(BeforeF7SelectEventArgs e)
		{
			string text = this.Model.GetValue("FRowType", e.Row).ConvertTo<string>(null);
			if (text == "1")
			{
				switch (e.FieldKey.ToUpperInvariant())
				{
					case "FMATERIALID":
						// The helper receives the current filter only to decide whether to prefix
						// "And"; its result is appended to that same filter.
						e.ListFilterParameter.Filter += this.GetMtrlFilter(e.Row, e.ListFilterParameter.Filter);
						break;
					case "FORDERBOMID":
						e.ListFilterParameter.Filter += this.GetBOMFilter(e.Row, e.ListFilterParameter.Filter);
						break;
				}
			}
			string a2;
			if ((a2 = e.FieldKey.ToUpperInvariant()) != null)
			{
				if (a2 != "FSUPPLYBILLTYPEID")
				{
					return;
				}
				// Limits supply bill types to five bill forms, and adds "AND" only when a filter
				// is already present.
				e.ListFilterParameter.Filter += (e.ListFilterParameter.Filter.IsNullOrEmptyOrWhiteSpace() ? " FBILLFORMID IN ('PRD_MO','SUB_SUBREQORDER','PUR_PurchaseOrder','PUR_Requisition','PUR_ReceiveBill') " : " AND FBILLFORMID IN ('PRD_MO','SUB_SUBREQORDER','PUR_PurchaseOrder','PUR_Requisition','PUR_ReceiveBill') ");
			}
		}

		/// <summary>
		/// Adds the same conditions as the F7 handler for values typed by number, so that typing
		/// cannot get past the restriction the lookup list enforces.
		/// </summary>
		public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
		{
			string text = this.Model.GetValue("FRowType", e.Row).ConvertTo<string>(null);
			if (text == "1")
			{
				switch (e.BaseDataFieldKey.ToUpperInvariant())
				{
					case "FMATERIALID":
						e.Filter += this.GetMtrlFilter(e.Row, e.Filter);
						break;
					case "FORDERBOMID":
						e.Filter += this.GetBOMFilter(e.Row, e.Filter);
						break;
				}
			}
			string a2;
			if ((a2 = e.BaseDataFieldKey.ToUpperInvariant()) != null)
			{
				if (a2 != "FSUPPLYBILLTYPEID")
				{
					return;
				}
				e.Filter += (e.Filter.IsNullOrEmptyOrWhiteSpace() ? " FBILLFORMID IN ('PRD_MO','SUB_SUBREQORDER','PUR_PurchaseOrder','PUR_Requisition','PUR_ReceiveBill') " : " AND FBILLFORMID IN ('PRD_MO','SUB_SUBREQORDER','PUR_PurchaseOrder','PUR_Requisition','PUR_ReceiveBill') ");
			}
		}

		/// <summary>
		/// Handles a multi-row material pick itself; e.Cancel stops the default single-value fill.
		/// For example, picking three materials on row 4 puts the first on row 4, then inserts rows
		/// 5 and 6, copying row 4's order type into each before setting its material.
		/// </summary>
		public override void AfterF7Select(AfterF7SelectEventArgs e)
		{
			string a;
			if ((a = e.FieldKey.ToUpperInvariant()) != null && a == "FMATERIALID")
			{
				e.Cancel = true;
				string text = this.Model.GetValue("FSelOrderType", e.Row).ConvertTo<string>(null);
				this.Model.SetValue("FMaterialId", e.SelectRows[0].PrimaryKeyValue, e.Row);
				for (int i = e.Row + 1; i <= e.Row + e.SelectRows.Count - 1; i++)
				{
					this.Model.InsertEntryRow("FEntity", i);
					// The order type is set before the material, so any handling triggered by the
					// material change sees the new row's order type.
					this.Model.SetValue("FSelOrderType", text, i);
					this.Model.SetValue("FMaterialId", e.SelectRows[i - e.Row].PrimaryKeyValue, i);
				}
			}
		}

		/// <summary>
		/// Builds the material condition. When the SetOrderTypeByErpCls parameter is on, it accepts
		/// produced or subcontracted materials. Otherwise it goes by the row's order type: with an
		/// empty filter and type "A" the result is " FIsProduce='1' ", and with a non-empty filter
		/// and any other type it is " And FIsSubContract='1' ".
		/// </summary>
		private string GetMtrlFilter(int row, string listFilter)
		{
			string result = "";
			if (this.Model.ParameterData.GetDynamicObjectItemValue("SetOrderTypeByErpCls", false))
			{
				result = string.Format(" {0}{1} ", listFilter.IsNullOrEmptyOrWhiteSpace() ? string.Empty : "And ", "(FIsProduce='1' OR FIsSubContract='1')");
			}
			else
			{
				string text = this.Model.GetValue("FSelOrderType", row).ConvertTo<string>(null);
				result = string.Format(" {0}{1} ", listFilter.IsNullOrEmptyOrWhiteSpace() ? string.Empty : "And ", (text == "A") ? "FIsProduce='1'" : "FIsSubContract='1'");
			}
			return result;
		}

		/// <summary>
		/// Builds a BOM-use condition from the row material's first MaterialBase entry. "99" is
		/// always included, "2" is added when IsProduce is set and "3" when IsSubContract is set. A
		/// produced-only material therefore gives FBOMUSE IN('99','2'). With no material the result
		/// is empty.
		/// </summary>
		private string GetBOMFilter(int row, string listFilter)
		{
			DynamicObject dynamicObject = this.Model.GetValue("FMaterialId", row) as DynamicObject;
			string result = "";
			if (dynamicObject != null)
			{
				DynamicObjectCollection dynamicObjectCollection = dynamicObject["MaterialBase"] as DynamicObjectCollection;
				DynamicObject obj = dynamicObjectCollection[0];
				List<string> list = new List<string>
				{
					"99"
				};
				if (obj.GetDynamicValue("IsProduce", false))
				{
					list.Add("2");
				}
				if (obj.GetDynamicValue("IsSubContract", false))
				{
					list.Add("3");
				}
				result = string.Format(" {0}{1} ", listFilter.IsNullOrEmptyOrWhiteSpace() ? string.Empty : "And ", string.Format("FBOMUSE IN('{0}')", string.Join("','", list)));
			}
			return result;
		}

		/// <summary>
		/// Refreshes the entry grid only when the save succeeded.
		/// </summary>
		public override void AfterSave(AfterSaveEventArgs e)
		{
			if (e.OperationResult.IsSuccess)
			{
				base.View.UpdateView("FEntity");
			}
		}

		/// <summary>
		/// Dispatches the toolbar buttons by upper-cased key. The reload button calls ReloadOrCheck
		/// in reload mode, and its out message is not used here.
		/// </summary>
		public override void BarItemClick(BarItemClickEventArgs e)
		{
			base.BarItemClick(e);
			string a;
			if ((a = e.BarItemKey.ToUpperInvariant()) != null)
			{
				if (a == "TBTRACEMTRLQUERY")
				{
					this.ShowFormByTraceMtrlQuery(e, "PRD_TraceMaterialQuery");
					return;
				}
				if (a == "TBSETTEMPLATE")
				{
					this.ShowTemplateBillEdit(e, "PRD_LackTemplate");
					return;
				}
				if (a == "TBRELOAD")
				{
					string text;
					this.ReloadOrCheck(true, out text);
				}
			}
		}

		public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
		{
			base.TabItemSelectedChange(e);
			string tabKey;
			if ((tabKey = e.TabKey) != null && tabKey == "FTAB_P2")
			{
				this.TabSelectChangeShowPMPPBom();
			}
		}

		/// <summary>
		/// Gathers the MoEntryId and MoBillNo of every entry row whose Selected flag is set. Each
		/// list is sorted on its own, so index i in one need not match index i in the other. An
		/// empty entry returns two empty lists.
		/// </summary>
		private Tuple<List<long>, List<string>> GetSelectEntryMoIdAndBillNos()
		{
			List<long> list = new List<long>();
			List<string> selectedMoBillNos = new List<string>();
			DynamicObjectCollection dynamicObjectCollection = base.View.Model.DataObject["Entity"] as DynamicObjectCollection;
			if (ListUtils.IsEmpty<DynamicObject>(dynamicObjectCollection))
			{
				return new Tuple<List<long>, List<string>>(list, selectedMoBillNos);
			}
			foreach (DynamicObject dynamicObject in dynamicObjectCollection)
			{
				if (dynamicObject.GetDynamicValue("Selected", false))
				{
					list.Add(dynamicObject.GetDynamicValue("MoEntryId", 0L));
					selectedMoBillNos.Add(dynamicObject.GetDynamicValue<string>("MoBillNo", null));
				}
			}
			if (list.Count<long>() != 0)
			{
				list.Sort();
				selectedMoBillNos.Sort();
			}
			return new Tuple<List<long>, List<string>>(list, selectedMoBillNos);
		}

		/// <summary>
		/// Decides which rows' BOMs to show from FEntityShowType. "0" shows none and clears the
		/// stored key; it returns at once if the key is already empty. "1" takes the first selected
		/// grid row. "2" takes every row checked by Selected.
		/// </summary>
		private void TabSelectChangeShowPMPPBom()
		{
			List<long> list = new List<long>();
			List<string> shownMoBillNos = new List<string>();
			string value = base.View.GetUserParam<string>("FEntityShowType", "0");
			if (value == "0")
			{
				if (this.lastlySelectedMoIds.Length == 0)
				{
					return;
				}
				this.lastlySelectedMoIds.Clear();
			}
			else if (value == "1")
			{
				DynamicObject dynamicObject = base.View.GetSelectedRowDatas("FEntity").FirstOrDefault<DynamicObject>();
				if (dynamicObject != null)
				{
					long dynamicValue = dynamicObject.GetDynamicValue("MoEntryId", 0L);
					string moBillNo = dynamicObject.GetDynamicValue<string>("MoBillNo", null);
					list.Add(dynamicValue);
					shownMoBillNos.Add(moBillNo);
				}
			}
			else if (value == "2")
			{
				Tuple<List<long>, List<string>> selectEntryMoIdAndBillNos = this.GetSelectEntryMoIdAndBillNos();
				if (!ListUtils.IsEmpty<long>(selectEntryMoIdAndBillNos.Item1))
				{
					list.AddRange(selectEntryMoIdAndBillNos.Item1);
				}
				if (!ListUtils.IsEmpty<string>(selectEntryMoIdAndBillNos.Item2))
				{
					shownMoBillNos.AddRange(selectEntryMoIdAndBillNos.Item2);
				}
			}
			// The key is the ids joined by commas followed directly by the bill numbers, so ids
			// 5,7 and bills MO1,MO2 give "5,7MO1,MO2". A key equal to the stored one skips the
			// refresh.
			string text = string.Join<long>(",", list);
			text += string.Join(",", shownMoBillNos);
			if (this.lastlySelectedMoIds.Length != 0 && this.lastlySelectedMoIds.ToString() == text)
			{
				return;
			}
			if (text.Length != 0)
			{
				// An empty key is not stored, but the list is still shown (empty in that case).
				this.lastlySelectedMoIds.Clear().Append(text);
			}
			this.ShowPMPPBomList(list, shownMoBillNos);
		}

		/// <summary>
		/// Runs three checks in order before opening the trace report: view permission on the form,
		/// FReserved equal to "3", and then the two in-transit options. The first two show a notice
		/// and cancel the click. The third asks Yes/No, and only Yes opens the report.
		/// </summary>
		private void ShowFormByTraceMtrlQuery(BarItemClickEventArgs e, string formId)
		{
			if (!this.VaildateIsHavePermission(formId))
			{
				base.View.ShowMessage(ResManager.LoadKDString("没有“追料报告”的“查看”权限！", "015078000012791", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
				e.Cancel = true;
				return;
			}
			string text = this.Model.GetValue("FReserved").ConvertTo<string>(null);
			if (text != "3")
			{
				base.View.ShowMessage(ResManager.LoadKDString("使用追料报告进行追料分析，缺料分析建议将参数【考虑预留】设置为【仅考虑库存强预留】.", "015078000012840", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
				e.Cancel = true;
				return;
			}
			if (this.Model.GetValue("FMatchReceive").ConvertTo(false) || this.Model.GetValue("FPurSupplyed").ConvertTo(false))
			{
				base.View.ShowMessage(ResManager.LoadKDString("追料场景，缺料分析参数建议不勾选考虑在途,是否继续查看追料报告？", "015078000021079", SubSystemType.MFG, new object[0]), MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
				{
					if (result == MessageBoxResult.Yes)
					{
						this.ShowTraceMtrlQuery(formId);
					}
				}, "", MessageBoxType.Notice);
				return;
			}
			this.ShowTraceMtrlQuery(formId);
		}

		/// <summary>
		/// Opens the report in a new main tab and passes the header production org and bill number
		/// as custom parameters.
		/// </summary>
		private void ShowTraceMtrlQuery(string formId)
		{
			long value = this.Model.GetValue<long>("FPrdOrgId", -1, 0L, null);
			string lackBillNo = base.View.Model.GetValue<string>("FBillNo", -1, null, null);
			DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
			dynamicFormShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
			dynamicFormShowParameter.FormId = formId;
			dynamicFormShowParameter.CustomComplexParams.Add("PrdOrgId", value);
			dynamicFormShowParameter.CustomComplexParams.Add("BillNo", lackBillNo);
			base.View.ShowForm(dynamicFormShowParameter);
		}

		/// <summary>
		/// Opens the template form as a modal child of this page.
		/// </summary>
		private void ShowTemplateBillEdit(BarItemClickEventArgs e, string formId)
		{
			DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
			dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Modal;
			dynamicFormShowParameter.FormId = formId;
			dynamicFormShowParameter.ParentPageId = base.View.PageId;
			base.View.ShowForm(dynamicFormShowParameter);
		}

		/// <summary>
		/// Opens a single-select, modal list of lack templates limited to the current production
		/// org. If a row comes back, that template is loaded and copied onto this bill. Closing
		/// without a selection calls InitData instead. The view is refreshed in both cases.
		/// </summary>
		private void ShowTemplateBillList()
		{
			ListSelBillShowParameter listSelBillShowParameter = new ListSelBillShowParameter();
			listSelBillShowParameter.FormId = "PRD_LackTemplate";
			listSelBillShowParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
			listSelBillShowParameter.OpenStyle.ShowType = ShowType.Modal;
			listSelBillShowParameter.ParentPageId = base.View.PageId;
			listSelBillShowParameter.MultiSelect = false;
			listSelBillShowParameter.IsShowApproved = true;
			listSelBillShowParameter.IsShowUsed = true;
			listSelBillShowParameter.ListFilterParameter = new ListRegularFilterParameter();
			listSelBillShowParameter.ListFilterParameter.Filter = string.Format("FUSEORGID={0} ", this.Model.GetValue<long>("FPrdOrgId", -1, 0L, null));
			base.View.ShowForm(listSelBillShowParameter, delegate(FormResult t)
			{
				if (t.ReturnData != null && t.ReturnData is ListSelectedRowCollection)
				{
					string primaryKeyValue = ((ListSelectedRowCollection)t.ReturnData).First<ListSelectedRow>().PrimaryKeyValue;
					FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PRD_LackTemplate", true);
					DynamicObject[] array = BusinessDataServiceHelper.Load(base.Context, new object[]
					{
						primaryKeyValue
					}, formMetadata.BusinessInfo.GetDynamicObjectType());
					if (array.Length > 0)
					{
						DynamicObject source = array.First<DynamicObject>();
						// Copies the header properties through GetFieldValueCallback, then loads
						// the BillTypeEntity and LKScopeEntity collections from the template's
						// copies.
						this.Model.DataObject.CopyAllPropertyValues(source, new Func<GetFieldValueCallbackParam, object>(this.GetFieldValueCallback), null);
						DynamicObjectCollection dynamicValue = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("BillTypeEntity", null);
						dynamicValue.FromDataSource(source.GetDynamicValue<DynamicObjectCollection>("BillTypeEntity", null), true, null, null, null);
						DynamicObjectCollection lkScopeRows = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("LKScopeEntity", null);
						lkScopeRows.FromDataSource(source.GetDynamicValue<DynamicObjectCollection>("LKScopeEntity", null), true, null, null, null);
					}
				}
				else
				{
					this.InitData();
				}
				base.View.UpdateView();
			});
		}

		/// <summary>
		/// Marks properties listed in ignorePropertyOnCopy as cancelled, but still returns the
		/// source value whenever both source property and entity are present; otherwise it returns
		/// null.
		/// </summary>
		private object GetFieldValueCallback(GetFieldValueCallbackParam param)
		{
			string name = param.TargetProperty.Name;
			if (this.ignorePropertyOnCopy.Contains(name))
			{
				param.IsCancel = true;
			}
			if (param.SourceProperty != null && param.SourceDataEntity != null)
			{
				return param.SourceProperty.GetValue(param.SourceDataEntity);
			}
			return null;
		}

		/// <summary>
		/// Builds a business object from the given form id and this model's subsystem id, asks the
		/// function-permission service about a fixed permission item, and returns whether the check
		/// passed.
		/// </summary>
		private bool VaildateIsHavePermission(string perItemId)
		{
			Context context = this.Context;
			BusinessObject businessObject = new BusinessObject();
			businessObject.Id = perItemId;
			businessObject.SubSystemId = this.View.Model.SubSytemId;
			PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(context, businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");
			return permissionAuthResult.Passed;
		}
	}
}
