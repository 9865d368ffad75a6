/*
 * A list plug-in for the same bill type. It limits the list to rows with FENTRUSTRETSTOCKID = 0
 * unless a user or open parameter lifts that limit. It also opens the backflush workbench from the
 * selected rows after a permission check that is cached once per instance. Entry and bill ids come
 * from the list selection, and the bills are then loaded to test their backflush flags.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	[Description("生产退库单列表插件维护")]
	public class ReStockList : BaseControlList
	{
		/// <summary>
		/// Cached permission result. It stays null until BackFlushPermissionAuth is first read, and
		/// is reused after that.
		/// </summary>
		private PermissionAuthResult backFlushPermissionAuth;

		private PermissionAuthResult BackFlushPermissionAuth
		{
			get
			{
				if (this.backFlushPermissionAuth == null)
				{
					this.backFlushPermissionAuth = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, new BusinessObject
					{
						Id = "PRD_BackFlush"
					}, "6e44119a58cb4a8e86f6c385e14a17ad");
				}
				return this.backFlushPermissionAuth;
			}
		}

		public override void BarItemClick(BarItemClickEventArgs e)
		{
			base.BarItemClick(e);
			// The key is compared in upper case, so "tbBackFlush" in any casing matches.
			string key = e.BarItemKey.ToUpperInvariant();
			if (key != null && key == "TBBACKFLUSH")
			{
				this.ShowBackFlush();
			}
		}

		public override void PrepareFilterParameter(FilterArgs e)
		{
			base.PrepareFilterParameter(e);
			FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PRD_RETSTOCK_BILLPARAM", true);
			DynamicObject dynamicObject = UserParamterServiceHelper.Load(base.Context, formMetadata.BusinessInfo, base.Context.UserId, this.View.BillBusinessInfo.GetForm().Id, "UserParameter");
			bool showIosBill = false;
			if (dynamicObject != null)
			{
				showIosBill = (dynamicObject["ShowIosBill"] != null && Convert.ToBoolean(dynamicObject["ShowIosBill"]));
			}
			// The extra condition is added only when all three hold: the list is not a
			// BillDynamicList, custom parameter OverOrgView is not "1", and ShowIosBill is off.
			if (this.ListView.OpenParameter.ListType != ListType.BillDynamicList && "1" != this.ListView.OpenParameter.GetCustomParameter("OverOrgView").ConvertTo("") && !showIosBill)
			{
				// AND is prefixed only when a filter already exists. For example, an existing
				// filter "A" becomes "A AND FENTRUSTRETSTOCKID=0 ", and an empty one becomes "
				// FENTRUSTRETSTOCKID=0 ".
				e.FilterString += ((!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.FilterString)) ? " AND FENTRUSTRETSTOCKID=0 " : " FENTRUSTRETSTOCKID=0 ");
			}
		}

		private void ShowBackFlush()
		{
			if (!this.BackFlushPermissionAuth.Passed)
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("当前用户没有生产倒冲工作台的查看权限！", "015078000025214", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
				return;
			}
			ListSelectedRowCollection selectedRowsInfo = this.ListView.SelectedRowsInfo;
			List<string> list = new List<string>();
			List<string> billIds = new List<string>();
			// Each selected row gives its bill id and may give an entry id. Several rows of one
			// bill repeat the bill id, which Distinct removes before loading.
			foreach (ListSelectedRow selectedRow in selectedRowsInfo)
			{
				if (!string.IsNullOrWhiteSpace(selectedRow.EntryPrimaryKeyValue))
				{
					list.Add(selectedRow.EntryPrimaryKeyValue);
				}
				if (!string.IsNullOrWhiteSpace(selectedRow.PrimaryKeyValue))
				{
					billIds.Add(selectedRow.PrimaryKeyValue);
				}
			}
			if (list.Count <= 0 && billIds.Count <= 0)
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要查看的数据！", "015078000002340", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
				return;
			}
			DynamicObject[] source = BusinessDataServiceHelper.Load(base.Context, billIds.Distinct().ToArray(), this.View.BillBusinessInfo.GetDynamicObjectType());
			List<DynamicObject> backflushBills = source.ToList();
			if (list.Count > 0)
			{
				// An entry id survives only when a loaded bill has an entry with that Id whose
				// ProductType is "1" or whose ISBACKFLUSH is true.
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
				if (list.Count <= 0)
				{
					this.View.ShowErrMessage(ResManager.LoadKDString("当前选择分录【倒冲退料】为否，无法下推倒冲退料单！", "015078000025215", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
					return;
				}
			}
			else
			{
				// With no entry ids, a bill survives if any of its rows is flagged. If none
				// survive, nothing opens and no message is shown.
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
			// In bill mode, only the ids of bills left after the filter are sent, read from each
			// loaded object's Id. For example, bills 7 and 9 with only 9 flagged give "b,9".
			string arg = (list.Count <= 0) ? ("b," + string.Join(",", backflushBills.Select(o => o["Id"].ToString()))) : ("e," + string.Join(",", list));
			DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
			dynamicFormShowParameter.FormId = "PRD_BackFlush";
			dynamicFormShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
			dynamicFormShowParameter.CustomParams.Add("ids", arg);
			this.View.ShowForm(dynamicFormShowParameter);
		}
	}
}
