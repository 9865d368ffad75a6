/*
 * Event handlers for the production order edit form. They reject some field edits, open linked
 * documents from entry button cells, adjust view parameters when a field label is clicked, and
 * guard toolbar navigation. BeforeUpdateValue cancels an edit by checking row state: schedule
 * sequence validity, a product-type rule and existing schedule rows. EntryButtonCellClick turns a
 * stored bill number into a form id and internal id, checks permission, then opens that document.
 * BarItemClick blocks moving to another record while edits are unsaved. The private helpers filter
 * the bill type drop-down and strip generated product rows from an entry.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.SCM;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.QM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	/// <summary>
	/// 任务单编辑插件维护
	/// </summary>
	public partial class MOBillEdit : BaseControlEdit
	{
		/// <summary>
		/// 值更新前事件，用于用户在前台编辑了某个字段的值，提交到后台之前，触发本事件
		/// </summary>
		/// <param name="e"></param>
		public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
		{
			base.BeforeUpdateValue(e);
			// The key is upper-cased so it can be compared with the upper-case literals below
			// whatever casing the metadata uses.
			string text = e.Key.ToUpperInvariant();
			string key = text;
			if (key != null)
			{
				if (key == "FSCHEDULESEQ")
				{
					// ValidateScheduleSeq receives the proposed value as a decimal together with
					// the edited row; when it returns false the edit is cancelled and the old
					// value stays.
					if (!this.ValidateScheduleSeq(Convert.ToDecimal(e.Value), e.Row))
					{
						e.Cancel = true;
					}
				}
				else
				{
					if (key == "FPRODUCTTYPE")
					{
						// FIsNewLc is read as an int that defaults to 0; only rows where it is 1
						// refuse product type 1, with the notice that joint or by-product rows
						// cannot be the main product.
						int value = MFGBillUtil.GetValue(base.View.Model, "FIsNewLc", e.Row, 0, null);
						if (value == 1 && Convert.ToInt32(e.Value) == 1)
						{
							base.View.ShowErrMessage(ResManager.LoadKDString("联副产品的产品类型不能为主产品！", "015078000025181", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
							e.Cancel = true;
						}
					}
					else if (key == "FWORKSHOPID")
					{
						// The entry is identified by the current FTreeEntity row, not by e.Row,
						// and its primary key is then matched against MOENTRYID in
						// ScheduledEntity.
						int num = base.View.Model.GetEntryCurrentRowIndex("FTreeEntity");
						long moentryid = base.View.Model.GetEntryPKValue("FTreeEntity", num).ConvertTo(0L);
						List<DynamicObject> list = (from x in this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("ScheduledEntity", null)
						where x.GetDynamicObjectItemValue("MOENTRYID", 0L) == moentryid
						select x).ToList<DynamicObject>();
						// A single matching schedule row is enough to block the workshop change.
						if (!list.IsEmpty<DynamicObject>())
						{
							base.View.ShowErrMessage(ResManager.LoadKDString("该分录已存在排产明细不允许修改生产车间！", "015078000012873", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
							e.Cancel = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// 分录按钮单元格单击
		/// </summary>
		/// <param name="e"></param>
		public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
		{
			base.EntryButtonCellClick(e);
			string text = e.FieldKey;
			string key = text;
			if (key != null)
			{
				if (key == "FSRCSPLITBILLNO")
				{
					DynamicObjectCollection dynamicValue = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("TreeEntity", null);
					// An empty tree entity gives no row to read, so the click is ignored.
					if (dynamicValue.IsEmpty<DynamicObject>())
					{
						return;
					}
					DynamicObject dynamicObject = dynamicValue[e.Row];
					string dynamicObjectItemValue = dynamicObject.GetDynamicObjectItemValue<string>("SRCSPLITBILLNO", null);
					long srcSplitEntryId = dynamicObject.GetDynamicObjectItemValue<long>("SRCSPLITENTRYID", 0L);
					// Rows without a source split bill number have nothing to open.
					if (dynamicObjectItemValue.IsNullOrEmptyOrWhiteSpace())
					{
						return;
					}
					// The service resolves the form from the bill number plus entry id; if no form
					// id comes back, nothing is opened.
					string srcSplitBillFormId = MFGServiceHelper.GetSrcSplitBillFormId(base.Context, dynamicObjectItemValue, srcSplitEntryId);
					if (srcSplitBillFormId.IsNullOrEmptyOrWhiteSpace())
					{
						return;
					}
					// The target is opened through the row's SRCSPLITID value on TreeEntity.
					MFGBillUtil.ShowBillFormByNumber(base.View, e.Row, "TreeEntity", "SRCSPLITID", srcSplitBillFormId, "");
				}
				else if (key == "FSALEORDERNO")
				{
					// A row index of -1 means no entry row was clicked, so the row values cannot
					// be read.
					if (e.Row == -1)
					{
						return;
					}
					string value = MFGBillUtil.GetValue<string>(base.View.Model, "FSaleOrderNo", e.Row, null, null);
					// FReqSrc selects the source form: "1" sales order, "2" forecast, "3"
					// inter-organization requirement. Any other value leaves srcFormId empty, and
					// the lookup below is skipped.
					string rowReqSrc = MFGBillUtil.GetValue<string>(base.View.Model, "FReqSrc", e.Row, null, null);
					QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
					queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo("FID"));
					// Only FID is selected, filtered by bill number through a parameter rather
					// than by joining the number into the SQL text.
					queryBuilderParemeter.FilterClauseWihtKey = " FBillNo = @BillNo ";
					List<SqlParam> sqlParams = new List<SqlParam>
					{
						new SqlParam("@BillNo", KDDbType.String, value)
					};
					string srcFormId = string.Empty;
					string srcFormName = string.Empty;
					if (rowReqSrc == "1")
					{
						srcFormId = "SAL_SaleOrder";
						srcFormName = ResManager.LoadKDString("销售订单", "015078000038959", SubSystemType.MFG, new object[0]);
					}
					else if (rowReqSrc == "2")
					{
						srcFormId = "PLN_FORECAST";
						srcFormName = ResManager.LoadKDString("预测单", "015078000038960", SubSystemType.MFG, new object[0]);
					}
					else if (rowReqSrc == "3")
					{
						srcFormId = "PLN_REQUIREMENTORDER";
						srcFormName = ResManager.LoadKDString("组织间需求单", "015078000038961", SubSystemType.MFG, new object[0]);
					}
					queryBuilderParemeter.FormId = srcFormId;
					if (!srcFormId.IsNullOrEmptyOrWhiteSpace())
					{
						DynamicObjectCollection dynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryBuilderParemeter, sqlParams);
						if (dynamicObjectCollection != null && dynamicObjectCollection.Count > 0)
						{
							// If several bills share the number, the first row's FID is used.
							long id = Convert.ToInt64(dynamicObjectCollection[0][0]);
							PermissionAuthResult permissionAuthResult = null;
							BusinessObject businessObject = new BusinessObject();
							businessObject.Id = srcFormId;
							// The function permission check on the source form uses a fixed
							// permission item id; if it fails, a message naming the form is shown
							// and the bill is not opened.
							permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(base.View.Context, businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");
							if (!permissionAuthResult.Passed)
							{
								base.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“查看”权限！", "015078000038962", SubSystemType.MFG, new object[0]), srcFormName), MessageBoxType.Notice);
								return;
							}
							MFGBillUtil.ShowBillForm(base.View, srcFormId, id, OperationStatus.VIEW);
						}
					}
				}
			}
		}

		/// <summary>
		/// 字段标签单击
		/// </summary>
		/// <param name="e"></param>
		public override void FieldLabelClick(FieldLabelClickArgs e)
		{
			base.FieldLabelClick(e);
			// Only the FPREMWORKSHOPID label is handled; other labels fall through to the base
			// behaviour.
			if (e.Key.ToString() == "FPREMWORKSHOPID")
			{
				Dictionary<string, object> customParameters = this.View.OpenParameter.GetCustomParameters();
				// Bill type parameters are loaded for the header's current FBillType; nothing is
				// changed unless FlexibleProduce is true.
				DynamicObject dynamicObject = BusinessDataServiceHelper.LoadBillTypePara(base.View.Context, base.View.BusinessInfo.GetForm().BillTypePara, MFGBillUtil.GetValue<string>(this.Model, "FBillType", -1, null, null), true);
				if (Convert.ToBoolean(dynamicObject["FlexibleProduce"]))
				{
					if (customParameters.Keys.Contains("WorkCenterType"))
					{
						// Existing keys are overwritten and missing ones are added, so the
						// dictionary ends with WorkCenterType "D" and the fixed layout id.
						customParameters["WorkCenterType"] = "D";
					}
					else
					{
						customParameters.Add("WorkCenterType", "D");
					}
					if (customParameters.Keys.Contains("LayoutId"))
					{
						customParameters["LayoutId"] = "a40c32c9-c663-4389-aedd-99bbe73792a0";
					}
					else
					{
						customParameters.Add("LayoutId", "a40c32c9-c663-4389-aedd-99bbe73792a0");
					}
					// An IsChangeView entry that is already present keeps its value; true is added
					// only when the key is absent.
					if (customParameters.Keys.Contains("IsChangeView"))
					{
						return;
					}
					customParameters.Add("IsChangeView", true);
				}
			}
		}

		/// <summary>
		/// 界面菜单项点击
		/// </summary>
		/// <param name="e"></param>
		public override void BarItemClick(BarItemClickEventArgs e)
		{
			base.BarItemClick(e);
			string text = e.BarItemKey.ToUpperInvariant();
			string key = text;
			if (key != null)
			{
				string upperBarItemKey = key;
				// Record navigation is cancelled while DataChanged is set, so unsaved edits are
				// not dropped by loading another bill.
				if (upperBarItemKey == "TBSPLITPREVIOUS" || upperBarItemKey == "TBPREVIOUS" || upperBarItemKey == "TBFIRST" || upperBarItemKey == "TBSPLITNEXT" || upperBarItemKey == "TBNEXT" || upperBarItemKey == "TBLAST")
				{
					if (this.Model.DataChanged)
					{
						base.View.ShowMessage(ResManager.LoadKDString("界面数据发生了改变,请先保存单据！", "015078000028454", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
						e.Cancel = true;
						return;
					}
				}
				else if (upperBarItemKey == "TBDIRECTSENDING")
				{
					this.MenuMoSendClick();
				}
			}
		}

		/// <summary>
		/// 设置单据类型可选项
		/// </summary>
		private void SetBillType()
		{
			// When the CloseBillType production parameter is true, the combo keeps its default
			// items.
			if (Convert.ToBoolean(SystemParameterServiceHelper.GetParamter(base.Context, 0L, 0L, "MFG_ProducutonParameter", "CloseBillType", 0L)))
			{
				return;
			}
			// User-level bill type settings for PRD_MO are compared with the form's own
			// BillTypeEntity parameter rows.
			DynamicObjectCollection billTypeUserParam = PRDSystemParaServiceHelper.GetBillTypeUserParam(base.View.Context, "PRD_MO");
			DynamicObjectCollection dynamicObjectItemValue = this.Model.ParameterData.GetDynamicObjectItemValue<DynamicObjectCollection>("BillTypeEntity", null);
			List<string> list = (from s in billTypeUserParam
			select s.GetDynamicValue<string>("billtypeid", null)).ToList<string>();
			List<string> formBillTypeIds = (from s in dynamicObjectItemValue
			select s.GetDynamicValue<string>("billtypeid", null)).ToList<string>();
			// These are the user-level ids that have no row in the form parameters; their
			// user-level rows are appended to the offered list below.
			List<string> missingBillTypeIds = list.Except(formBillTypeIds).ToList<string>();
			if (!dynamicObjectItemValue.IsNullOrEmptyOrWhiteSpace())
			{
				BillTypeField field = ((IDynamicFormView)View).BusinessInfo.GetField("FBillType") as BillTypeField;
				// Form parameter rows are offered only when NUMBER is non-blank and ISHIDDEN is
				// false.
				List<DynamicObject> offeredBillTypes = (from w in dynamicObjectItemValue
				where !w.GetDynamicValue<string>("NUMBER", null).IsNullOrEmptyOrWhiteSpace() && !w.GetDynamicValue<bool>("ISHIDDEN", false)
				select w).ToList<DynamicObject>();
				using (List<string>.Enumerator enumerator = missingBillTypeIds.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						string item = enumerator.Current;
						// First() throws if no match exists, but every id in missingBillTypeIds comes from
						// billTypeUserParam, so a match is always found.
						offeredBillTypes.Add((from s in billTypeUserParam
						where s.GetDynamicValue<string>("billtypeid", null) == item
						select s).First<DynamicObject>());
					}
				}
				if (!offeredBillTypes.IsEmpty<DynamicObject>())
				{
					// The document's current bill type is added so the selected value stays in the
					// list. For example, offered {A, B} with a document on C gives {A, B, C}.
					List<string> docBillTypeIds = (from s in offeredBillTypes
					select s.GetDynamicValue<string>("BILLTYPEID", null)).ToList<string>();
					string dynamicValue = this.Model.DataObject.GetDynamicValue<string>("BillType_Id", null);
					if (!dynamicValue.IsNullOrEmptyOrWhiteSpace() && !docBillTypeIds.Contains(dynamicValue))
					{
						docBillTypeIds.Add(dynamicValue);
					}
					// BillTypeInfo is narrowed only for a moment, to ids in the list whose
					// DocumentStatus is "C" and ForbidStatus is "A".
					List<DynamicObject> billTypeInfo = field.BillTypeInfo;
					field.BillTypeInfo = (from w in field.BillTypeInfo
					where docBillTypeIds.Contains(w["Id"]) && w.GetDynamicObjectItemValue<string>("DocumentStatus", null) == "C" && w.GetDynamicObjectItemValue<string>("ForbidStatus", null) == "A"
					select w).ToList<DynamicObject>();
					ComboFieldEditor fieldEditor = ((IDynamicFormView)View).GetFieldEditor<ComboFieldEditor>(field.Key, -1);
					List<EnumItem> billTypeItems = new List<EnumItem>();
					// The enum items are built from the narrowed list, and the original
					// BillTypeInfo is put back before the editor gets them, so only the combo
					// items show the filter.
					billTypeItems = field.BuildEnumList(true);
					field.BillTypeInfo = billTypeInfo;
					fieldEditor.SetComboItems(billTypeItems);
				}
			}
		}

		/// <summary>
		/// 删除产品类型大于1且非复制生成的分录行
		/// </summary>
		/// <param name="entryEntity"></param>
		private void RemoveRowEntity(EntryEntity entryEntity)
		{
			// Matching rows are collected first and removed afterwards, because removing from the
			// collection inside its own foreach would break the enumeration.
			DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(entryEntity);
			List<DynamicObject> list = new List<DynamicObject>();
			foreach (DynamicObject dynamicObject in entityDataObject)
			{
				// A row is removed when ProductType is above 1 and CopyEntryId reads "0". For
				// example, type 2 with id 0 is removed, type 1 is kept, and type 3 with a non-zero
				// id is kept.
				if (Convert.ToInt32(dynamicObject["ProductType"]) > 1 && Convert.ToString(dynamicObject["CopyEntryId"]) == "0")
				{
					list.Add(dynamicObject);
				}
			}
			if (list.Count > 0)
			{
				list.ForEach(delegate(DynamicObject d)
				{
					entityDataObject.Remove(d);
				});
			}
			// The view is refreshed even when no row was removed.
			base.View.UpdateView();
		}
	}
}
