/*
 * An edit-form plug-in for the bill being edited. After data binds, it applies field locks when
 * detail rows exist and fills a default stocker on new bills. F7 lookups and typed-number entry
 * are filtered or blocked through one shared helper. The pull buttons require both organizations,
 * and saving may strip zero-quantity rows. A toolbar button opens the backflush workbench for the
 * bill's qualifying entries or bills, after a permission check that is cached once per plug-in
 * instance.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	public class ReStockEdit : BaseControlEdit
	{
		/// <summary>
		/// Cached result of the function permission check. It stays null until
		/// BackFlushPermissionAuth is first read.
		/// </summary>
		private PermissionAuthResult backFlushPermissionAuth;

		private PermissionAuthResult BackFlushPermissionAuth
		{
			get
			{
				if (this.backFlushPermissionAuth == null)
				{
					// Checks the current user against business object PRD_BackFlush with a fixed
					// permission item id. This runs only on first access, so later clicks reuse
					// the same answer for the life of this instance.
					this.backFlushPermissionAuth = PermissionServiceHelper.FuncPermissionAuth(base.View.Context, new BusinessObject
					{
						Id = "PRD_BackFlush"
					}, "6e44119a58cb4a8e86f6c385e14a17ad");
				}
				return this.backFlushPermissionAuth;
			}
		}

		/// <summary>
		/// Runs after each data bind: field locks first, then the stocker default.
		/// </summary>
		public override void AfterBindData(EventArgs e)
		{
			this.LockedFieldAfterDraw();
			this.SetStockerId();
		}

		public override void BeforeF7Select(BeforeF7SelectEventArgs e)
		{
			base.BeforeF7Select(e);
			string filter = e.ListFilterParameter.Filter;
			string f7Filter;
			// A true return means the lookup must not open. For FPrdOrgId the helper has already
			// shown the reason.
			bool cancel = this.GetF7AndSetNumberEvent(e.FieldKey, e.Row, out f7Filter);
			if (cancel)
			{
				e.Cancel = true;
			}
			else if (!string.IsNullOrWhiteSpace(f7Filter))
			{
				// The helper's condition is joined with AND, so the platform's own filter still
				// applies.
				e.ListFilterParameter.Filter = base.SqlAppendAnd(e.ListFilterParameter.Filter, f7Filter);
			}
		}

		public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
		{
			base.BeforeSetItemValueByNumber(e);
			string text = e.Filter;
			// The return value is ignored here. A blocked field instead gets the filter " 1 = 0 ",
			// which matches no rows, so a typed number cannot resolve.
			this.GetF7AndSetNumberEvent(e.BaseDataFieldKey, e.Row, out text);
			if (!string.IsNullOrWhiteSpace(text))
			{
				e.Filter = base.SqlAppendAnd(e.Filter, text);
			}
		}

		public override void BarItemClick(BarItemClickEventArgs e)
		{
			base.BarItemClick(e);
			string barItemKey = e.BarItemKey;
			if (barItemKey != null)
			{
				// Both pull buttons are cancelled when ValidatePush fails, so no pull starts
				// without stock and production organizations.
				if (barItemKey == "tbSplitPull" || barItemKey == "tbPull")
				{
					if (!this.ValidatePush())
					{
						e.Cancel = true;
					}
				}
				else if (barItemKey == "tbBackFlush")
				{
					this.ShowBackFlush();
				}
			}
		}

		public override void BeforeSave(BeforeSaveEventArgs e)
		{
			base.BeforeSave(e);
			if (!this.ClearZeroRow())
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Returns false to cancel the save. It acts only when the bill parameter IsClearZeroRow is
		/// non-zero (stored as int). In that case, detail rows whose RealQty is exactly zero are
		/// removed. An empty detail entity, before or after removal, blocks the save with the same
		/// required-entry message.
		/// </summary>
		private bool ClearZeroRow()
		{
			DynamicObject parameterData = this.Model.ParameterData;
			if (parameterData != null && OtherExtend.ConvertTo<bool>(DataEntityExtend.GetDynamicObjectItemValue<int>(parameterData, "IsClearZeroRow", 0), false))
			{
				DynamicObjectCollection dynamicValue = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
				if (ListUtils.IsEmpty(dynamicValue))
				{
					base.View.ShowErrMessage("", ResManager.LoadKDString("分录“明细”是必填项。", "015078000010987", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
					return false;
				}
				bool zeroRowRemoved = false;
				// Iterates backwards so RemoveAt does not shift rows that are not yet checked. For
				// example, with quantities [5, 0, 0], indexes 2 and then 1 are removed and [5]
				// remains.
				for (int i = dynamicValue.Count - 1; i >= 0; i--)
				{
					decimal rowRealQty = dynamicValue[i].GetDynamicValue<decimal>("RealQty", 0m);
					if (!(rowRealQty != 0m))
					{
						dynamicValue.RemoveAt(i);
						zeroRowRemoved = true;
					}
				}
				if (zeroRowRemoved)
				{
					// Refreshes the grid and renumbers the row sequence, but only after at least
					// one removal.
					MFGBillUtil.UpdateViewAndSeq(base.View, "FEntity", "Entity", true);
				}
				if (dynamicValue.Count == 0)
				{
					base.View.ShowErrMessage("", ResManager.LoadKDString("分录“明细”是必填项。", "015078000010987", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Shared by the F7 and number-entry handlers. FPrdOrgId is blocked until a stock
		/// organization id above 0 exists. FOwnerId0 gets its filter from the base owner helper,
		/// using FPrdOrgId and the value 109. Any other key returns false with a null filter.
		/// </summary>
		private bool GetF7AndSetNumberEvent(string fieldKey, int eRow, out string filter)
		{
			bool result = false;
			filter = null;
			string text = fieldKey;
			if (text != null)
			{
				switch (text)
				{
				case "FPrdOrgId":
				{
					long value = MFGBillUtil.GetValue<long>(this.Model, "FStockOrgId", -1, 0L, null);
					if (value <= 0L)
					{
						result = true;
						base.View.ShowMessage(ResManager.LoadKDString("请先录入库存组织", "015078000012340", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
					}
					break;
				}
				case "FOwnerId0":
					result = base.GetOwnerFilterStr("FOwnerId0", "FPrdOrgId", 109L, out filter, false, -1);
					break;
				}
			}
			if (result)
			{
				// When blocked, this replaces any filter the owner helper produced.
				filter = " 1 = 0 ";
			}
			return result;
		}

		private void SetStockerId()
		{
			// Acts only on a new bill whose stocker id is 0 or less. It looks up the current
			// user's operator id in the bill's stock organization and writes it to FSTOCKERID.
			if (base.View.OpenParameter.Status == OperationStatus.ADDNEW)
			{
				long num = base.View.Model.DataObject.GetDynamicValue<long>("FSTOCKERID_Id", 0L);
				if (num <= 0L)
				{
					long dynamicValue = base.View.Model.DataObject.GetDynamicValue<long>("StockOrgId_Id", 0L);
					num = StaffServiceHelper.GetUserOperatorId(base.Context, base.Context.UserId, dynamicValue, "WHY");
					base.View.Model.SetValue("FSTOCKERID", num);
				}
			}
		}

		private void LockedFieldAfterDraw()
		{
			DynamicObjectCollection dynamicObjectCollection = base.View.Model.DataObject["Entity"] as DynamicObjectCollection;
			// LockField is called with false on both organization fields only when the detail
			// entity has rows. With no rows, the fields are left as drawn.
			if (!ListUtils.IsEmpty(dynamicObjectCollection))
			{
				base.View.LockField("FStockOrgId", false);
				base.View.LockField("FPrdOrgId", false);
			}
		}

		public override void DataChanged(DataChangedEventArgs e)
		{
			// An unchanged value returns early, skipping both base handling and the dirty tag.
			if (e.OldValue == e.NewValue)
			{
				return;
			}
			base.DataChanged(e);
			this.RecordEntityDataDirtyTag(e.Field, e.Row);
		}

		/// <summary>
		/// Checks the stock organization first, then the production organization. The first one
		/// with an id of 0 or less is reported and stops the pull.
		/// </summary>
		private bool ValidatePush()
		{
			long value = MFGBillUtil.GetValue<long>(this.Model, "FStockOrgId", -1, 0L, null);
			if (value <= 0L)
			{
				base.View.ShowErrMessage(ResManager.LoadKDString("请先录入库存组织的内容！", "015078000012341", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
				return false;
			}
			long headPrdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0L, null);
			if (headPrdOrgId <= 0L)
			{
				base.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织的内容！", "015078000002330", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Opens the backflush workbench in a new main tab. It collects the entry ids of detail
		/// rows and each row's parent bill id, then reloads those bills. It keeps only entries, or
		/// bills when there are no entry ids, that have a row with ProductType "1" or ISBACKFLUSH
		/// true.
		/// </summary>
		private void ShowBackFlush()
		{
			if (!this.BackFlushPermissionAuth.Passed)
			{
				base.View.ShowErrMessage(ResManager.LoadKDString("当前用户没有生产倒冲工作台的查看权限！", "015078000025214", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
				return;
			}
			Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
			DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entity);
			List<string> list = new List<string>();
			List<string> billIds = new List<string>();
			foreach (DynamicObject entryObject in entityDataObject)
			{
				// A row with a blank id adds no entry id, but its parent bill id is still
				// collected below.
				if (!string.IsNullOrWhiteSpace(entryObject.GetDynamicValue<string>("id", null)))
				{
					list.Add(OrmUtils.GetPrimaryKeyValue(entryObject, true).ToString());
				}
				// billIds gets one copy per row. Distinct removes the repeats before loading.
				string text = OrmUtils.GetPrimaryKeyValue(OtherExtend.ConvertTo<DynamicObject>(entryObject.Parent, null), true).ToString();
				if (!string.IsNullOrWhiteSpace(text))
				{
					billIds.Add(text);
				}
			}
			if (list.Count <= 0 && billIds.Count <= 0)
			{
				base.View.ShowErrMessage(ResManager.LoadKDString("请选择需要查看的数据！", "015078000002340", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
				return;
			}
			DynamicObject[] source = BusinessDataServiceHelper.Load(base.Context, billIds.Distinct().ToArray(), base.View.BillBusinessInfo.GetDynamicObjectType());
			List<DynamicObject> backflushBills = source.ToList();
			if (list.Count > 0)
			{
				// An entry id is kept only if some loaded bill has an entry with that Id whose
				// ProductType is "1" or whose ISBACKFLUSH converts to true. For example, ids 101
				// and 102 with only 102 flagged leave [102].
				list.RemoveAll(delegate(string e)
				{
					DynamicObject[] array = source;
					foreach (DynamicObject dynamicObject in array)
					{
						DynamicObjectCollection billEntryRows = dynamicObject["Entity"] as DynamicObjectCollection;
						DynamicObject matchedEntry = billEntryRows.Where(delegate(DynamicObject o)
						{
							return o["Id"].ToString().Equals(e);
						}).FirstOrDefault();
						if (matchedEntry != null)
						{
							if (matchedEntry["ProductType"].ToString().Equals("1") || Convert.ToBoolean(matchedEntry["ISBACKFLUSH"].ToString()))
							{
								return false;
							}
						}
					}
					return true;
				});
				// Entry ids were given but none qualify, so the user is told and nothing opens.
				if (list.Count <= 0)
				{
					base.View.ShowErrMessage(ResManager.LoadKDString("当前选择分录【倒冲退料】为否，无法下推倒冲退料单！", "015078000025215", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
					return;
				}
			}
			else
			{
				// Without entry ids, a bill stays if any of its rows is flagged. If no bill stays,
				// the method returns without a message.
				backflushBills.RemoveAll(delegate(DynamicObject e)
				{
					DynamicObjectCollection entryRows = e["Entity"] as DynamicObjectCollection;
					foreach (DynamicObject dynamicObject in entryRows)
					{
						if (dynamicObject["ProductType"].ToString().Equals("1") || Convert.ToBoolean(dynamicObject["ISBACKFLUSH"].ToString()))
						{
							return false;
						}
					}
					return true;
				});
				if (backflushBills.Count <= 0)
				{
					return;
				}
			}
			// The "e," prefix passes entry ids and "b," passes bill ids. For example, entries 101
			// and 102 give "e,101,102". Note that in the bill-id case all of billIds is sent, not
			// only the filtered backflushBills.
			string arg = (list.Count <= 0) ? ("b," + string.Join(",", billIds)) : ("e," + string.Join(",", list));
			DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
			dynamicFormShowParameter.FormId = "PRD_BackFlush";
			dynamicFormShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
			// The workbench receives its selection only through the custom parameter "ids".
			dynamicFormShowParameter.CustomParams.Add("ids", arg);
			base.View.ShowForm(dynamicFormShowParameter);
		}
	}
}
