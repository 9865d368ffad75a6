/*
 * Queries the supply-and-demand state of orders and shows it as a tree of order rows (FEntity),
 * each with its reservation detail lines (FDetail). The query is filtered by organizations, object
 * types and a date range, and optionally by material, customer and salesperson. From the grids the
 * user can release reservations or open the bills behind each row. OnLoad fills the organization
 * combo and a default date range. RefreshClick validates the filter, packs it into an
 * OrderDSStateOption and runs the server query behind a loading form, and BindEntitys loads the
 * result. Parent-child links between order rows use ROWID and PARENTROWID, and several helpers
 * walk them recursively to at most 30 levels.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;


namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{

	/// <summary>
	/// 订单供需状态 - 表单
	/// </summary>
	[Description("订单供需状态 - 表单")]
	public class OrderDSStateEdit : AbstractMFGDynamicFormPlugIn
	{
		#region 事件
		/// <summary>
		/// 界面加载
		/// </summary>
		/// <param name="e"></param>
		public override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Fills and preselects the organization combo, then puts a default demand date range
			// into empty date fields; both feed the filter that RefreshClick validates.
			InitQueryOrgIds();
			InitDemandDate();
		}
		#endregion

		#region 界面操作
		/// <summary>
		/// 单据加载完成后触发
		/// </summary>
		/// <param name="e">事件参数</param>
		public override void AfterBindData(EventArgs e)
		{
			base.AfterBindData(e);
			// In the standard edition the organization selector is locked, so the query keeps the
			// organization OnLoad preselected.
			if (this.Context.IsStandardEdition())
			{
				FormUtils.StdLockField(this.View, "FOrgIds");
			}
		}
		/// <summary>
		/// 界面控制权限之前过滤
		/// </summary>
		/// <param name="e">事件参数</param>
		public override void AuthPermissionBeforeF7Select(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.AuthPermissionBeforeF7SelectEventArgs e)
		{
			base.AuthPermissionBeforeF7Select(e);
			// Organization isolation is switched off for these three pickers; BeforeF7Select
			// restricts them to the organizations chosen in FOrgIds instead.
			switch (e.FieldKey)
			{
				case "FMaterialIds":
				case "FCustomerId":
				case "FSalerId":
					e.IsIsolationOrg = false;
					break;
			}

		}

		/// <summary>
		/// 字段过滤前
		/// </summary>
		/// <param name="e"></param>
		public override void BeforeF7Select(BeforeF7SelectEventArgs e)
		{
			base.BeforeF7Select(e);
			//查询组织
			string filterOrgIds = MFGBillUtil.GetValue<string>(this.View.Model, "FOrgIds", -1, null);
			string strFilterClause = string.Empty;
			// With no query organization there is nothing to filter the picker by, so the lookup
			// is cancelled and the user is prompted.
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterOrgIds))
			{
				this.View.ShowMessage(ResManager.LoadKDString("请至少选择一个查询组织！", "015098000026982", SubSystemType.MFG));
				e.Cancel = true;
				return;
			}

			// FOrgIds holds a comma-separated id list, so it goes straight into the IN clause.
			// Materials and customers are matched on their use organization and salespersons on
			// their business organization; all three must be audited ('C') and not forbidden
			// ('A').
			switch (e.FieldKey)
			{
				case "FMaterialIds":
					strFilterClause = string.Format("FUSEORGID IN ({0}) AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ", filterOrgIds);
					StringUtils.JoinFilterString(e.ListFilterParameter.Filter, strFilterClause);
					break;
				case "FCustomerId":
					strFilterClause = string.Format("FUSEORGID IN ({0}) AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ", filterOrgIds);
					StringUtils.JoinFilterString(e.ListFilterParameter.Filter, strFilterClause);
					break;
				case "FSalerId":
					strFilterClause = string.Format("FBIZORGID IN ({0}) AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ", filterOrgIds);
					StringUtils.JoinFilterString(e.ListFilterParameter.Filter, strFilterClause);
					break;
				default:
					break;
			}
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strFilterClause))
			{
				e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, strFilterClause);
			}

		}


		/// <summary>
		/// 数据改变后
		/// </summary>
		/// <param name="e"></param>
		public override void DataChanged(DataChangedEventArgs e)
		{
			base.DataChanged(e);
			switch (e.Field.Key)
			{
				// Changing the state filter reruns the whole query, which also revalidates the
				// other filter fields.
				case "FDSStates":
					RefreshClick();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// 工具条点击后
		/// </summary>
		/// <param name="e"></param>
		public override void BarItemClick(BarItemClickEventArgs e)
		{
			base.BarItemClick(e);
			switch (e.BarItemKey)
			{
				case "tbRefresh":
					RefreshClick();
					break;
				case "tbUpdateOrderIsMrp":
					// View-only users are stopped here, before the flag of any order type is
					// touched.
					if (MFGBillUtil.IsViewOnlyUser(this.View, e))
					{
						return;
					}
					UpdateOrderIsMrp();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// 表体工具条点击后
		/// </summary>
		/// <param name="e"></param>
		public override void EntryBarItemClick(BarItemClickEventArgs e)
		{
			base.EntryBarItemClick(e);
			switch (e.BarItemKey)
			{
				// tbERLRelease releases whole selected order rows together with their descendant
				// rows; tbDRLRelease releases only the ticked detail lines of the current order
				// row.
				case "tbERLRelease":
					ERLReleaseCLick();
					break;
				case "tbDRLRelease":
					DRLReleaseCLick();
					break;
				case "tbTEExpand":
					OrderEntryExpand();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// 双击事件
		/// </summary>
		/// <param name="e"></param>
		public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
		{
			base.EntityRowDoubleClick(e);
			if (StringUtils.EqualsIgnoreCase(e.Key, "FEntity")) //供需查询结果
			{
				ShowDemandBill(e.Row);
			}
			else if (StringUtils.EqualsIgnoreCase(e.Key, "FDetail")) //供需明细
			{
				ShowSupplyBill(e.Row);
			}
		}

		/// <summary>
		/// 按钮列单击事件
		/// </summary>
		/// <param name="e"></param>
		public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
		{
			base.EntryButtonCellClick(e);
			// Button cells of both grids arrive here; ShowBizForm picks the grid and the bill to
			// open from the field key.
			ShowBizForm(e.FieldKey, e.Row);
		}
		#endregion

		#region 初始化
		/// <summary>
		/// 查询组织初始化
		/// </summary>
		protected void InitQueryOrgIds()
		{
			// Only audited organizations are offered; forbidden ones are also left out unless the
			// forbidden-organization query option is enabled.
			string filterClauseWithKey = " FDOCUMENTSTATUS='C' ";
			bool bOpenForbidOrgQuery = MFGServiceHelper.IsEnabledForbidOrgQuery(this.Context);
			if (!bOpenForbidOrgQuery)
			{
				filterClauseWithKey += "AND FFORBIDSTATUS='A'";
			}
			// An organization must carry at least one of the three listed function codes in
			// FORGFUNCTIONS.
			filterClauseWithKey += " AND (FORGFUNCTIONS LIKE '%101%' OR FORGFUNCTIONS LIKE '%104%' OR FORGFUNCTIONS LIKE '%103%') ";
			List<EnumItem> enums = GetEnumItems("BD_SupplyOrg", "FORGID", "FNAME", filterClauseWithKey);
			// Each combo item uses the organization id as both EnumId and Value, so the field
			// value is a comma-separated id list that BuildOdssOption splits back into numbers.
			var editor = this.View.GetFieldEditor<ComboFieldEditor>("FOrgIds", 0);
			editor.SetComboItems(enums);

			// The login organization is preselected only if it is in the list; otherwise FOrgIds
			// stays empty and a refresh reports the missing organization.
			foreach (EnumItem e in enums)
			{
				if (e.EnumId.ToString().Trim() == this.Context.CurrentOrganizationInfo.ID.ToString().Trim())
				{
					this.View.Model.SetValue("FOrgIds", e.Value.ToString());
					break;
				}
			}
		}

		/// <summary>
		/// 需求日期设置初始化
		/// </summary>
		protected virtual void InitDemandDate()
		{
			DateTime dtNow = MFGServiceHelper.GetSysDate(this.Context);
			// Goes back to the first of the month using today's day-of-month, then three months
			// back; the end date is three months ahead, minus one day. For a date in month M this
			// gives the first day of M-3 through the last day of M+2.
			DateTime bDate = dtNow.AddDays(1 - DateTime.Today.Day).AddMonths(-3);
			DateTime eDate = dtNow.AddDays(1 - DateTime.Today.Day).AddMonths(3).AddDays(-1);
			// Dates that are already filled are kept; only empty fields receive the defaults.
			if (ObjectUtils.IsNullOrEmpty(this.View.Model.GetValue("FBeginDate")))
			{
				this.View.Model.SetValue("FBeginDate", bDate);
			}
			if (ObjectUtils.IsNullOrEmpty(this.View.Model.GetValue("FEndDate")))
			{
				this.View.Model.SetValue("FEndDate", eDate);
			}
		}
		#endregion

		#region 界面工具条操作
		/// <summary>
		/// 刷新点击
		/// </summary>
		private void RefreshClick()
		{
			string errMsg = string.Empty;
			// Stops before any server call when a required filter is missing or the dates are
			// reversed; all problems are shown together.
			bool bValid = ValidateFilterData(ref errMsg);
			if (!bValid)
			{
				this.View.ShowErrMessage(errMsg);
				return;
			}

			OrderDSStateOption odssOption = BuildOdssOption();
			// The task calls the server query by class and method name, and its parameters are
			// passed positionally in this order: context, option, then the task id.
			var dsTask = new TaskProxyItem();
			dsTask.Parameters = new List<object>()
					{
						 this.Context,
						 odssOption,
						 dsTask.TaskId
					}.ToArray();
			dsTask.ClassName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.OrderDSStateService,IxbeNo.MFG.PLN.App.Core";
			dsTask.MethodName = "GetOrderDSState";
			// The callback runs when the loading form finishes. A missing or empty result is bound
			// as an empty list, so the grids are cleared instead of keeping old rows.
			FormUtils.ShowLoadingForm(this.View, dsTask, null, true, (result) =>
			{
				List<DynamicObject> infos = result.FuncResult as List<DynamicObject>;
				if (ListUtils.IsEmpty(infos))
				{
					infos = new List<DynamicObject>();
				}
				BindEntitys(infos);
			});
		}


		/// <summary>
		/// 预留行释放
		/// </summary>
		private void ERLReleaseCLick()
		{
			var entrys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
			var selEntrys = entrys.Where(w => w.GetDynamicValue<bool>("Selected", false)).ToList();
			if (ListUtils.IsEmpty(selEntrys))
			{
				this.View.ShowMessage(ResManager.LoadKDString("请至少选择一行查询结果！", "0151515151796000021596", SubSystemType.MFG));
				return;
			}

			//预留或预留完工、预含到预含完工，流水号为1，Parent字段为上一级流水号
			var rlchs = entrys.Where(w => !string.IsNullOrWhiteSpace(w.GetDynamicValue<string>("PARENTROWID")))
							   .GroupBy(g => g.GetDynamicValue<string>("PARENTROWID")).ToDictionary(d => d.Key, v => v.ToList());
			// Each selected row is followed by every row below it in the PARENTROWID tree, so
			// descendants are released with their parent.
			var newEntrys = new List<DynamicObject>();
			foreach (var entry in selEntrys)
			{
				newEntrys.Add(entry);
				RecursionGetChEntrys(entry, rlchs, newEntrys);
			}

			// Selecting both a parent and its child adds the child twice, once directly and once
			// through the parent; Distinct keeps one copy of each row object.
			newEntrys = newEntrys.Distinct().ToList();
			List<long> rlIds = newEntrys.Select(s => s.GetDynamicValue<long>("ReserveLinkId")).Distinct().ToList();
			// If any row has DSState "1" (the prompt calls these balanced supply and demand), a
			// Yes/No confirmation is shown first; otherwise the release runs at once.
			if (!newEntrys.Any(w => w.GetDynamicValue<string>("DSState") == "1"))
			{
				ReleaseReservelinkById(newEntrys, rlIds);
				return;
			}
			this.View.ShowMessage(ResManager.LoadKDString("选中了供需平衡数据，是否继续？", "0151515151796000021597", SubSystemType.MFG),
				Kingdee.BOS.Core.DynamicForm.MessageBoxOptions.YesNo, (result) =>
				{
					if (result == MessageBoxResult.Yes)
					{
						ReleaseReservelinkById(newEntrys, rlIds);
					}
				});
		}

		/// <summary>
		/// 预留明细释放
		/// </summary>
		private void DRLReleaseCLick()
		{
			// Works on the current order row only; if there is none, the button does nothing.
			if (!this.View.Model.TryGetEntryCurrentRow("FEntity", out var entry, out int row))
			{
				return;
			}
			DynamicObjectCollection details = entry.GetDynamicValue<DynamicObjectCollection>("Detail");
			var selDetails = details.Where(w => w.GetDynamicValue<bool>("DSelected")).ToList();
			if (ListUtils.IsEmpty(selDetails))
			{
				this.View.ShowMessage(ResManager.LoadKDString("请至少选择一行预留明细！", "0151515151796000021598", SubSystemType.MFG));
				return;
			}

			List<ReleaseRowInfo> releaseRows = new List<ReleaseRowInfo>();
			foreach (var item in selDetails)
			{
				// Each detail line is released as an entry of its reservation link. The header id
				// comes from the owning order row (the detail's Parent) and the entry id from the
				// detail itself.
				ReleaseRowInfo release = new ReleaseRowInfo()
				{
					FormID = "PLN_RESERVELINK",
					InterID = (item.Parent as DynamicObject).GetDynamicValue<string>("ReserveLinkId"),
					EntryID = item.GetDynamicValue<string>("ReserveLinkEntryId")
				};
				releaseRows.Add(release);
			}
			var args = new ReserveArgs<ReleaseRowInfo>();
			args.SelectRows = releaseRows;
			ReserveOperationResult optResult = ReserveLinkServiceHelper.ReleaseReserveLinkAndCleanLinkLog(this.Context, args, OperateOption.Create());
			if (optResult.IsSuccess)
			{
				// On success the released lines are removed from the loaded data. If no line is
				// left, the whole order row goes; otherwise the details are renumbered and the
				// totals recomputed.
				selDetails.ForEach(item => details.Remove(item));
				if (ListUtils.IsEmpty(details))
				{
					RemoveValidEntrys(new List<DynamicObject>() { entry });
				}
				else
				{
					// The detail focus row is read after the removal and then clamped. With three
					// lines, focus on index 2 and two lines released, one line remains and focus
					// moves to index 0.
					this.View.Model.TryGetEntryCurrentRow("FDetail", out DynamicObject curDetail, out int curDRow);
					RefreshDetailSeq(details);
					this.View.UpdateView("FDetail");
					int fRow = curDRow >= details.Count ? details.Count - 1 : curDRow;
					this.View.SetEntityFocusRow("FDetail", fRow);
					// Recomputes the supply totals of this order row and asks the server for its
					// new state.
					UpdateEntityAndQueryDatas(new List<DynamicObject>() { entry });
				}
				this.View.ShowMessage(ResManager.LoadKDString("预留释放成功", "0151515151796000021599", SubSystemType.MFG));
				return;
			}

			// The failure text is shown only when the result carries any message; if there is
			// none, the form stays silent.
			var rseMsg = GetOptResultMsg(optResult);
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(rseMsg))
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendLine(ResManager.LoadKDString("预留释放失败", "0151515151796000021600", SubSystemType.MFG));
				sb.Append(rseMsg);

				this.View.ShowErrMessage(sb.ToString());
			}
		}

		/// <summary>
		/// 双击查询数据行打开原始单据
		/// </summary>
		/// <param name="rowIndex"></param>
		private void ShowDemandBill(int rowIndex)
		{
			// The index argument is overwritten, so the bill opened is the one on the model's
			// current FEntity row.
			if (!this.View.Model.TryGetEntryCurrentRow("FEntity", out DynamicObject entry, out rowIndex))
			{
				return;
			}
			// A demand bill opens with the order row's object type, bill id and organization;
			// ShowBizBill checks view permission for that organization.
			string formId = entry.GetDynamicValue<string>("ObjectTypeId_Id", null);
			string interId = entry.GetDynamicValue<string>("BillId", null);
			long demandOrgId = entry.GetDynamicValue<long>("OrgId_Id", 0);
			ShowBizBill(formId, interId, demandOrgId);

		}

		/// <summary>
		/// 双击预留明细打开原始单据
		/// </summary>
		/// <param name="rowIndex"></param>
		private void ShowSupplyBill(int rowIndex)
		{
			if (!this.View.Model.TryGetEntryCurrentRow("FDetail", out DynamicObject entry, out rowIndex))
			{
				return;
			}
			// Same as ShowDemandBill, but reads the supply-side fields prefixed with D from the
			// current detail row.
			string formId = entry.GetDynamicValue<string>("DObjectTypeId_Id", null);
			string interId = entry.GetDynamicValue<string>("DBillId", null);
			long demandOrgId = entry.GetDynamicValue<long>("DOrgId_Id", 0);
			ShowBizBill(formId, interId, demandOrgId);
		}

		/// <summary>
		/// 权限校验
		/// </summary>
		/// <param name="formId"></param>
		/// <param name="orgId"></param>
		private bool PermissionFromId(string formId, long orgId)
		{
			bool res = true;
			var obd = new Kingdee.BOS.Core.Permission.BusinessObject() { Id = formId };
			var permissionOrg = PermissionServiceHelper.GetPermissionOrg(View.Context, obd, "6e44119a58cb4a8e86f6c385e14a17ad");
			// Denies viewing when the user has no permitted organization for the form at all, or
			// when a positive orgId is outside that set; with orgId 0 any non-empty set is enough.
			if (ListUtils.IsEmpty(permissionOrg) ||
				(orgId > 0 && !permissionOrg.Contains(orgId)))
			{
				this.View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有此单据的查看权限！", "015098000002859", SubSystemType.MFG), "");
				res = false;
			}
			return res;
		}

		/// <summary>
		/// 更新预留标识
		/// </summary>
		private void UpdateOrderIsMrp()
		{
			// Refreshes the reserved flag of six order types one after another, each with a null
			// second argument; the success message appears only after every call has returned.
			OrderUpdateIsMrpServiceHelper.UpdateSalOrderIsMrp(this.Context, null);
			OrderUpdateIsMrpServiceHelper.UpdateForeOrderIsMrp(this.Context, null);
			OrderUpdateIsMrpServiceHelper.UpdateReqOrderIsMrp(this.Context, null);
			OrderUpdateIsMrpServiceHelper.UpdatePlanOrderIsMrp(this.Context, null);
			OrderUpdateIsMrpServiceHelper.UpdateMOIsMrp(this.Context, null);
			OrderUpdateIsMrpServiceHelper.UpdateROIsMrp(this.Context, null);
			this.View.ShowMessage(ResManager.LoadKDString("更新订单已预留标识成功", "015099000027031", SubSystemType.MFG));
		}

		/// <summary>
		/// 展开订单行
		/// </summary>
		protected virtual void OrderEntryExpand()
		{
			TreeEntryGrid entryCtrl = this.View.GetControl<TreeEntryGrid>("FEntity");
			Entity entrys = this.View.BusinessInfo.GetEntity("FEntity");
			DynamicObjectCollection dyEntrys = this.View.Model.GetEntityDataObject(entrys);
			if (ListUtils.IsEmpty(dyEntrys))
			{
				return;
			}

			//预留或预留完工、预含到预含完工，流水号为1，Parent字段为上一级流水号
			var orderEntryParentGroups = dyEntrys.GroupBy(g => g.GetDynamicValue<string>("RowId"))
											    .ToDictionary(d => d.Key, v => v);
			var orderEntryGroups = dyEntrys.Where(w => !string.IsNullOrWhiteSpace(w.GetDynamicValue<string>("ParentRowId")))
											    .GroupBy(g => g.GetDynamicValue<string>("ParentRowId"))
												.ToDictionary(d => d.Key, d => d);

			// Expansion starts at the current FEntity row, and focus is set back to that row
			// afterwards.
			int curIndex = this.View.Model.GetEntryCurrentRowIndex("FEntity");
			DynamicObject curEntry = this.View.Model.GetEntityDataObject(entrys, curIndex);
			var curRowId = curEntry["RowId"].ToString();

			// The second argument maps a parent RowId to its child rows and the third maps each
			// RowId to its own rows. Inside the method the former finds the children to expand,
			// and the latter decides which children to descend into.
			ExpandedOrCollapsedRowAllRows(curIndex, curRowId, orderEntryGroups, orderEntryParentGroups, entryCtrl, 0);
			this.View.SetEntityFocusRow("FEntity", curIndex);
		}

		#region 展开与折叠所有行
		/// <summary>
		/// 展开折叠所有行
		/// </summary>
		/// <param name="curRowIndex">当前行</param>
		/// <param name="curRowId">当前行RowId</param>
		/// <param name="orderEntryParentGroups">展开处理行基础数据 </param>
		/// <param name="orderEntryGroups">展开处理行基础数据 </param>
		/// <param name="treeEntryGrid">操作网格</param>
		/// <param name="opType">操作类型 0：展开、其他折叠 </param>
		/// <param name="level">层级封顶</param>
		private void ExpandedOrCollapsedRowAllRows(int curRowIndex,
													string curRowId,
													Dictionary<string, IGrouping<string, DynamicObject>> orderEntryParentGroups,
													Dictionary<string, IGrouping<string, DynamicObject>> orderEntryGroups,
													TreeEntryGrid treeEntryGrid,
													int opType,
													int level = 0)
		{
			// Stops after 30 levels, so a cycle in the parent links cannot recurse without end.
			if (level > 29)
			{
				return;
			}
			level += 1;
			IGrouping<string, DynamicObject> childEntries = null;
			// A row without children returns before any expand or collapse, so leaf rows are left
			// as they are.
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(curRowId) && !orderEntryParentGroups.TryGetValue(curRowId, out childEntries))
			{
				return;
			}
			Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
			DynamicObjectCollection orderEntrys = this.View.Model.GetEntityDataObject(entryEntity);
			var orderEntryList = childEntries.ToList();
			if (!ListUtils.IsEmpty(orderEntryList))
			{
				if (opType == 0)
				{
					// opType 0 expands and any other value collapses. The current row is toggled
					// before its children, and each child is then visited at its index in the full
					// collection.
					treeEntryGrid.ExpandedRow(curRowIndex);
				}
				else
				{
					treeEntryGrid.CollapsedRow(curRowIndex);
				}
				foreach (var item in orderEntryList)
				{
					string rowId = item.GetDynamicValue<string>("RowId");
					IGrouping<string, DynamicObject> childEntries2 = null;
					if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(rowId) && orderEntryGroups.TryGetValue(rowId, out childEntries2))
					{
						int curIndex = orderEntrys.IndexOf(item);
						ExpandedOrCollapsedRowAllRows(curIndex, rowId, orderEntryParentGroups, orderEntryGroups, treeEntryGrid, opType, level);
					}

				}
			}
		}
		#endregion

		/// <summary>
		/// 根据指定条件获取枚举项
		/// </summary>
		/// <param name="formId">表单ID</param>
		/// <param name="filter">过滤条件</param>
		/// <returns></returns>
		protected virtual List<EnumItem> GetEnumItems(string formId, string idField, string nameField, string filter = "")
		{
			// Queries the given form for just the id and name fields. Each row becomes one combo
			// item whose EnumId and Value are the id text and whose caption is the name in the
			// user's locale.
			var enums = new List<EnumItem>();
			var filedBaseCurr = new List<SelectorItemInfo>();
			filedBaseCurr.Add(new SelectorItemInfo(idField));
			filedBaseCurr.Add(new SelectorItemInfo(nameField));
			QueryBuilderParemeter para = new QueryBuilderParemeter()
			{
				FormId = formId,
				SelectItems = filedBaseCurr,
				FilterClauseWihtKey = filter
			};

			DynamicObjectCollection objCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, para);
			foreach (var item in objCollection)
			{
				EnumItem enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
				enumItem.EnumId = Convert.ToString(item[idField]);
				enumItem.Value = Convert.ToString(item[idField]);
				enumItem.Caption = new LocaleValue(Convert.ToString(item[nameField]), this.Context.UserLocale.LCID);
				enums.Add(enumItem);
			}

			return enums;
		}

		/// <summary>
		/// 校验过滤条件
		/// </summary>
		/// <param name="errMsg"></param>
		/// <returns></returns>
		protected virtual bool ValidateFilterData(ref string errMsg)
		{
			// Every check runs and appends its own message, so the user sees all missing filters
			// at once; the result is false if any check failed.
			bool result = true;
			StringBuilder sb = new StringBuilder();

			//查询组织
			string filterOrgIds = MFGBillUtil.GetValue<string>(this.View.Model, "FOrgIds", -1, null);
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterOrgIds))
			{
				sb.AppendLine(ResManager.LoadKDString("请至少选择一个查询组织！", "015098000026982", SubSystemType.MFG));
				result = false;
			}

			//查询对象类型
			string filterObjectTypeIds = MFGBillUtil.GetValue<string>(this.View.Model, "FObjectTypeIds", -1, null);
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterObjectTypeIds))
			{
				sb.AppendLine(ResManager.LoadKDString("请至少选择一个查询对象！", "0151515151796000021601", SubSystemType.MFG));
				result = false;
			}

			//需求起止日期
			object beginDt = MFGBillUtil.GetValue<object>(this.View.Model, "FBeginDate", -1, null);
			object endDt = MFGBillUtil.GetValue<object>(this.View.Model, "FEndDate", -1, null);
			if (beginDt == null || endDt == null)
			{
				sb.AppendLine(ResManager.LoadKDString("请选择需求起止日期！", "0151515151796000021602", SubSystemType.MFG));
				result = false;
			}
			else
			{
				try
				{
					// Only the date parts are compared, so equal start and end days pass. A value
					// that cannot be converted goes to the catch and is reported as wrongly
					// entered.
					DateTime filterBDate = Convert.ToDateTime(beginDt).Date;
					DateTime filterEDate = Convert.ToDateTime(endDt).Date;
					if (DateTime.Compare(filterBDate, filterEDate) > 0)
					{
						sb.AppendLine(ResManager.LoadKDString("起始日期必须小于或等于结束日期。", "015098000026976", SubSystemType.MFG));
						result = false;
					}
				}
				catch
				{
					sb.AppendLine(ResManager.LoadKDString("请正确录入需求起止日期！", "0151515151796000021603", SubSystemType.MFG));
					result = false;
				}

			}
			errMsg = sb.ToString();
			return result;
		}
		#endregion

		#region 数据操作
		/// <summary>
		/// 获取查询参数
		/// </summary>
		/// <returns></returns>
		protected virtual OrderDSStateOption BuildOdssOption()
		{
			OrderDSStateOption odssOption = new OrderDSStateOption();
			//查询组织
			string filterOrgIds = MFGBillUtil.GetValue<string>(this.View.Model, "FOrgIds", -1, null);
			// Each comma-separated organization id is parsed as a long. An empty value would fail
			// here, and ValidateFilterData rejects it first.
			filterOrgIds.Split(',').ToList().ForEach(i => odssOption.OrgIds.Add(Convert.ToInt64(i)));
			//查询对象类型
			string filterObjTypeIds = MFGBillUtil.GetValue<string>(this.View.Model, "FObjectTypeIds", -1, null);
			odssOption.ObjectTypeIds = filterObjTypeIds.Split(',').ToList();

			//供需状态
			string filterDsStates = MFGBillUtil.GetValue<string>(this.View.Model, "FDSStates", -1, null);
			// The state filter is optional; each listed code is cast to Enu_DSStates.
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterDsStates))
			{
				filterDsStates.Split(',').ToList().
					ForEach(i => odssOption.DSStates.Add((IxbeNo.Core.MFG.EnumConst.Enums.Enu_DSStates)Convert.ToInt32(i)));
			}

			//需求起始日期、需求截止日期
			odssOption.BeginDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FBeginDate", -1, default(DateTime)).Date;
			// The end date is formatted with a fixed 23:59:59 time and converted back, so the
			// range covers the whole end day.
			odssOption.EndDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FEndDate", -1, default(DateTime)).ToString("yyyy-MM-dd 23:59:59").ConvertTo<DateTime>();

			//查询物料
			DynamicObjectCollection filterMtrls = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MaterialIds", null);
			if (!ListUtils.IsEmpty(filterMtrls))
			{
				foreach (DynamicObject item in filterMtrls)
				{
					// Materials and the customer are sent to the query by their msterID value;
					// empty material rows are skipped.
					DynamicObject mtrl = item.GetDynamicValue<DynamicObject>("MaterialIds", null);
					if (mtrl != null)
					{
						odssOption.MtrlMasterIds.Add(mtrl.GetDynamicValue<long>("msterID", 0));
					}

				}
			}

			//客户
			DynamicObject custOrg = this.View.Model.DataObject.GetDynamicValue<DynamicObject>("CustomerId", null);
			if (custOrg != null)
			{
				odssOption.CustMasterId = custOrg.GetDynamicValue<long>("msterID", 0);
			}

			//业务员
			odssOption.SalerId = this.View.Model.DataObject.GetDynamicValue<long>("SalerId_Id", 0);
			odssOption.DisTreeOrder = this.View.Model.DataObject.GetDynamicObjectItemValue<bool>("DisTreeOrder", false);
			odssOption.SelBillObjs = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SelEntity", null);
			return odssOption;
		}

		/// <summary>
		/// 绑定查询结果
		/// </summary>
		/// <param name="infos"></param>
		protected virtual void BindEntitys(List<DynamicObject> infos)
		{
			// Rows are first numbered and ordered so that each parent comes before its
			// descendants, then the FEntity collection is rebuilt from scratch.
			infos = RefreshInfoSeq(infos);
			Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
			Entity detailEntity = this.View.BusinessInfo.GetEntity("FDetail");
			string formDsStates = MFGBillUtil.GetValue<string>(this.View.Model, "FDSStates", -1, null);
			DynamicObjectCollection orderEntrys = this.View.Model.GetEntityDataObject(entryEntity);
			orderEntrys.Clear();
			// Rows are added between BeginIniti and EndIniti. LoadReferenceObject then fills the
			// referenced objects of the added rows before the views are refreshed.
			this.Model.BeginIniti();
			foreach (var item in infos)
			{
				string dsState = item.GetDynamicValue<string>("DSState");
				// Rows are kept when FDSStates is empty or their DSState text occurs anywhere in
				// the FDSStates string. This is a substring test.
				if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formDsStates) || formDsStates.IndexOf(dsState) >= 0)
				{
					orderEntrys.Add(item);
				}

			}

			Kingdee.BOS.ServiceHelper.DBServiceHelper.LoadReferenceObject(this.Context, orderEntrys.ToArray(), entryEntity.DynamicObjectType, false);
			this.Model.EndIniti();
			// Extra order fields are loaded once the rows are in the model, because
			// LoadEntityOrderProperty works on the form's data object.
			LoadEntityOrderProperty();
			this.View.UpdateView("FEntity");
			this.View.UpdateView("FDetail");
			if (ListUtils.IsEmpty(orderEntrys))
			{
				return;
			}

			//默认折叠，可手动展开
			for (int i = 0; i < orderEntrys.Count; i++)
			{
				// Each order row's detail lines are numbered 1..n.
				var details = orderEntrys[i].GetDynamicValue<DynamicObjectCollection>("Detail");
				RefreshDetailSeq(details);
			}

			// Colors are set after the views are refreshed, so they land on the rebuilt grid.
			RefreshBGColor(orderEntrys);
			this.View.SetEntityFocusRow("FEntity", 0);
		}

		/// <summary>
		/// 刷新订单列表流水号
		/// </summary>
		/// <param name="infos"></param>
		private List<DynamicObject> RefreshInfoSeq(List<DynamicObject> infos)
		{
			List<DynamicObject> newInfos = new List<DynamicObject>();
			if (ListUtils.IsEmpty(infos))
			{
				return newInfos;
			}

			//预留或预留完工、预含到预含完工，流水号为1，Parent字段为上一级流水号
			var rlchs = infos.Where(w => !string.IsNullOrWhiteSpace(w.GetDynamicValue<string>("PARENTROWID")))
							   .GroupBy(g => g.GetDynamicValue<string>("PARENTROWID")).ToDictionary(d => d.Key, v => v.ToList());
			int seq = 1;
			// A top-level row (Level 0 or less) takes the next number, then its descendants are
			// numbered depth-first before the next top-level row. Example: root A with children B
			// and C, and D under B, gives A=1, B=2, D=3, C=4. A row with positive Level that no
			// root reaches keeps its existing Seq, or 0.
			foreach (var info in infos)
			{
				int level = info.GetDynamicValue<int>("Level", 0);
				if (level <= 0)
				{
					info.SetDynamicObjectItemValue("Seq", seq++);
					if (!ListUtils.IsEmpty(rlchs))
					{
						RefreshChInfoSeq(info, rlchs, ref seq);
					}
				}
			}
			// OrderBy is stable, so rows with equal Seq keep their input order.
			newInfos = infos.OrderBy(o => o.GetDynamicValue<int>("Seq", 0)).ToList();
			return newInfos;
		}
		private void RefreshChInfoSeq(DynamicObject info, Dictionary<string, List<DynamicObject>> parentRowIdInfos, ref int seq, int level = 0)
		{
			// seq is shared by reference, so numbering carries on across siblings and subtrees;
			// depth stops after 30 levels.
			if (level > 29)
			{
				return;
			}
			level += 1;
			string rowId = info.GetDynamicValue<string>("ROWID");
			List<DynamicObject> children;
			if (!parentRowIdInfos.TryGetValue(rowId, out children))
			{
				return;
			}
			foreach (var child in children)
			{
				child.SetDynamicObjectItemValue("Seq", seq++);
				RefreshChInfoSeq(child, parentRowIdInfos, ref seq, level);
			}
		}

		/// <summary>
		/// Appends descendants depth-first without checking what is already in the list;
		/// ERLReleaseCLick removes the duplicates with Distinct.
		/// </summary>
		private void RecursionGetChEntrys(DynamicObject entry, Dictionary<string, List<DynamicObject>> parentRowIdInfos, List<DynamicObject> newEntrys, int level = 0)
		{
			if (level > 29)
			{
				return;
			}
			level += 1;
			string rowId = entry.GetDynamicValue<string>("ROWID");
			List<DynamicObject> children;
			if (!parentRowIdInfos.TryGetValue(rowId, out children))
			{
				return;
			}
			foreach (var child in children)
			{
				newEntrys.Add(child);
				RecursionGetChEntrys(child, parentRowIdInfos, newEntrys, level);
			}
		}

		/// <summary>
		/// 根据供需状态设置行字体颜色
		/// </summary>
		/// <param name="refreshEntrys"></param>
		private void RefreshBGColor(IEnumerable<DynamicObject> refreshEntrys)
		{

			// Indexes come from the full Entity collection, so each color pair addresses the right
			// grid row even when only some rows are refreshed.
			DynamicObjectCollection orderEntrys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
			List<KeyValuePair<int, string>> dsStateImgList = new List<KeyValuePair<int, string>>();
			foreach (var item in refreshEntrys)
			{
				int index = orderEntrys.IndexOf(item);
				string dsState = item.GetDynamicValue<string>("DSState");
				// States 2, 3 and 4 get orange, red and grey text; other states get no color pair.
				// The FDSState field update service still runs for every row.
				if (dsState == "2") //供大于需
				{
					var palete = new KeyValuePair<int, string>(index, "#FFA500");
					dsStateImgList.Add(palete);
				}
				else if (dsState == "3") //供不应 
				{
					var palete = new KeyValuePair<int, string>(index, "#FF0000");
					dsStateImgList.Add(palete);
				}
				else if (dsState == "4") //缺料
				{
					var palete = new KeyValuePair<int, string>(index, "#CCCCCC");
					dsStateImgList.Add(palete);
				}
				this.View.InvokeFieldUpdateService("FDSState", index);
			}
			// The colors for all affected cells are sent in one call.
			if (!ListUtils.IsEmpty(dsStateImgList))
			{
				var entryGrid = this.View.GetControl<EntryGrid>("FEntity");
				entryGrid.SetCellsForecolor("FDSState", dsStateImgList);
			}
		}

		/// <summary>
		/// 释放预留
		/// </summary>
		/// <param name="validEntrys"></param>
		/// <param name="rlIds"></param>
		private void ReleaseReservelinkById(List<DynamicObject> validEntrys, List<long> rlIds)
		{
			// Unlike detail release, each order row is released as a demand bill line, identified
			// by its object type, bill id and bill entry id.
			List<ReleaseRowInfo> releaseRows = new List<ReleaseRowInfo>();
			foreach (var item in validEntrys)
			{
				ReleaseRowInfo release = new ReleaseRowInfo()
				{
					FormID = item.GetDynamicValue<string>("ObjectTypeId_Id", null),
					InterID = item.GetDynamicValue<string>("BillId", null),
					EntryID = item.GetDynamicValue<string>("BillEId", null)
				};
				releaseRows.Add(release);
			}

			var args = new ReserveArgs<ReleaseRowInfo>();
			args.SelectRows = releaseRows;
			ReserveOperationResult optResult = ReserveLinkServiceHelper.ReleaseReserveLinkAndCleanLinkLog(this.Context, args, OperateOption.Create());
			if (optResult.IsSuccess)
			{
				// On success the rows are only removed from the loaded result; no new query is
				// run.
				RemoveValidEntrys(validEntrys);
				this.View.ShowMessage(ResManager.LoadKDString("预留释放成功", "0151515151796000021599", SubSystemType.MFG));
				return;
			}

			//释放失败展示失败单据以及状态
			var rseMsg = GetOptResultMsg(optResult);
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(rseMsg))
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendLine(ResManager.LoadKDString("预留释放失败", "0151515151796000021600", SubSystemType.MFG));
				sb.Append(rseMsg);

				this.View.ShowErrMessage(sb.ToString());
			}
		}

		/// <summary>
		/// 释放或预留后更新查询结果 与 更新供需明细流水号
		/// </summary>
		/// <param name="validEntrys"></param>
		/// <param name="isInit"></param>
		private void UpdateEntityAndQueryDatas(List<DynamicObject> validEntrys, bool isInit = false)
		{
			if (ListUtils.IsEmpty(validEntrys))
			{
				return;
			}
			Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
			DynamicObjectCollection orderEntrys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
			int row = 0;
			// Walks backwards so that RemoveAt on validEntrys does not shift entries still to be
			// visited. Rows with no detail left are dropped from both the grid data and the list;
			// the rest get their supply totals recomputed.
			for (int i = validEntrys.Count - 1; i >= 0; i--)
			{
				row = orderEntrys.IndexOf(validEntrys[i]);
				DynamicObjectCollection details = validEntrys[i].GetDynamicValue<DynamicObjectCollection>("Detail");
				if (ListUtils.IsEmpty(details))
				{
					orderEntrys.RemoveAt(row);
					validEntrys.RemoveAt(i);
					continue;
				}

				//供应单据统计
				var supplyFormQtys = GetSupplyFormQtys(orderEntrys[row], isInit);

				//更新供需明显总数
				UpdateSupplyQty(entryEntity, supplyFormQtys, orderEntrys[row], row);
			}

			// Only rows still present are sent to the server for a new supply-demand state, and
			// then their state cells and colors are refreshed.
			if (!ListUtils.IsEmpty(validEntrys))
			{
				OrderDSStateServiceHelper.UpdateODSState(this.Context, validEntrys);
				foreach (var entry in validEntrys)
				{
					int curRow = orderEntrys.IndexOf(entry);
					this.View.UpdateView("FDSState", curRow);
				}
				RefreshBGColor(validEntrys);
			}
		}

		/// <summary>
		/// 获取供应单据统计
		/// </summary>
		/// <param name="entry"></param>
		/// <returns></returns>
		private Dictionary<string, decimal> GetSupplyFormQtys(DynamicObject entry, bool isInit)
		{
			DynamicObjectCollection details = entry.GetDynamicValue<DynamicObjectCollection>("Detail");
			Dictionary<string, decimal> supplyFormQtys = new Dictionary<string, decimal>();
			decimal sumSupplyQty = 0;
			// Reserved quantities are summed per supply object type under the key "<type>_Qty",
			// plus a grand total. Example: lines of type A with 5 and 3 and type B with 2 give
			// A_Qty 8, B_Qty 2 and SumSupply_Qty 10.
			foreach (var item in details)
			{
				string objId = item.GetDynamicValue<string>("DObjectTypeId_Id", null);
				objId = $"{objId}_Qty";
				decimal formRsvQty = item.GetDynamicValue<decimal>("ReserveQty", 0);
				sumSupplyQty += formRsvQty; //汇总预留数量
				if (supplyFormQtys.Keys.Contains(objId))
				{
					supplyFormQtys[objId] += formRsvQty;
				}
				else
				{
					supplyFormQtys.Add(objId, formRsvQty);
				}
			}
			decimal needQty = entry.GetDynamicValue<decimal>("NeedQty", 0);
			long reserveLinkId = entry.GetDynamicValue<long>("ReserveLinkId", 0);
			// isInit forces the same zeroing as an empty detail list.
			if (isInit || ListUtils.IsEmpty(details)) //如果预留明细为空表示同时释放需求和供应
			{
				needQty = 0;
				reserveLinkId = 0;
			}
			// ReserveLinkId and NeedQty are kept as decimals in the same dictionary, and
			// UpdateSupplyQty writes them to the properties of the same names.
			supplyFormQtys.Add("ReserveLinkId", reserveLinkId);
			supplyFormQtys.Add("NeedQty", needQty);
			supplyFormQtys.Add("SumSupply_Qty", sumSupplyQty);
			return supplyFormQtys;
		}

		/// <summary>
		/// 刷新供应列总数
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="supplyFormQtys"></param>
		private void UpdateSupplyQty(Entity entity, Dictionary<string, decimal> supplyFormQtys, DynamicObject entry, int row)
		{
			// Each property of the order row type is checked. A name found in the dictionary gets
			// its value; any other name ending in _Qty, except Other_Qty, gets 0, because oldqty
			// stays 0 after a failed lookup. Example: if only A_Qty 8 was computed, a B_Qty column
			// drops from 2 to 0.
			foreach (DynamicProperty cur in entity.DynamicObjectType.Properties)
			{
				decimal oldqty = 0;
				if (supplyFormQtys.TryGetValue(cur.Name, out oldqty) || //需求行供应数量
					(cur.Name.EndsWith("_Qty") && !StringUtils.EqualsIgnoreCase(cur.Name, "Other_Qty"))) //供应汇总行
				{
					entry.SetDynamicObjectItemValue(cur.Name, oldqty);
					if (row >= 0)
					{
						// Grid field keys are the property names with an F prefix.
						string key = $"F{cur.Name}";
						this.View.UpdateView(key, row);
					}
				}
			}
			// Other_Qty is recalculated by the service helper from the row after the other
			// quantities have been set.
			OrderDSStateServiceHelper.UpdateOtherQty(this.Context, new List<DynamicObject>() { entry });
			if (row >= 0)
			{
				this.View.UpdateView("FOther_Qty", row);
			}
		}

		/// <summary>
		/// 刷新订单行流水号
		/// </summary>
		/// <param name="entrys"></param>
		private void RefreshEntrySeq(DynamicObjectCollection entrys)
		{
			EntityAppearance entryAppearance = this.View.LayoutInfo.GetEntityAppearance("FEntity");
			// Skipped when the grid hides its sequence column; if no appearance is found, it still
			// runs.
			if (!ObjectUtils.IsNullOrEmpty(entryAppearance) && !entryAppearance.IsShowSeq)
			{
				return;
			}
			int seq = 1;
			string seqCtrlKey = "FEntity_FSeq";

			//预留或预留完工、预含到预含完工，流水号为1，Parent字段为上一级流水号
			var parentRowIdEntryGroups = entrys.Where(w => !string.IsNullOrWhiteSpace(w.GetDynamicValue<string>("PARENTROWID")))
												.GroupBy(g => g.GetDynamicValue<string>("PARENTROWID"), g => g)
												.ToDictionary(d => d.Key, v => v.ToList());
			// Unlike RefreshInfoSeq, each top-level row takes the next number and every descendant
			// gets the same number as its root, so root A with children B and C gives 1, 1, 1.
			foreach (var entry in entrys)
			{
				int level = entry.GetDynamicValue<int>("Level", 0);
				if (level <= 0)
				{
					int index = entrys.IndexOf(entry);
					entry.SetDynamicObjectItemValue("Seq", seq);
					string rowId = entry.GetDynamicValue<string>("ROWID");
					RefreshTreeSeq(rowId, seq, parentRowIdEntryGroups);
					this.View.UpdateView(seqCtrlKey, index);
					seq++;
				}
			}
		}
		/// <summary>
		/// Copies parentSeq to all descendants depth-first, stopping after 30 levels; only the
		/// root's sequence cell is refreshed by the caller.
		/// </summary>
		private void RefreshTreeSeq(string prrentRowId, long parentSeq, Dictionary<string, List<DynamicObject>> parentRowIdEntryGroups, int level = 0)
		{
			if (level > 29)
			{
				return;
			}
			level += 1;
			if (parentRowIdEntryGroups.TryGetValue(prrentRowId, out List<DynamicObject> childEntries))
			{
				foreach (var child in childEntries)
				{
					child.SetDynamicObjectItemValue("Seq", parentSeq);
					string curRowId = child.GetDynamicValue<string>("ROWID");
					RefreshTreeSeq(curRowId, parentSeq, parentRowIdEntryGroups, level);
				}
			}
		}

		/// <summary>
		/// 刷新供应明细流水号
		/// </summary>
		/// <param name="details"></param>
		private void RefreshDetailSeq(DynamicObjectCollection details)
		{
			int seq = 1;
			string seqCtrlKey = "FDetail_FSeq";
			for (int i = 0; i < details.Count; i++)
			{
				DynamicObject entry = details[i];
				entry.SetDynamicObjectItemValue("Seq", seq);
				this.View.UpdateView(seqCtrlKey, i);
				seq++;
			}
		}

		/// <summary>
		/// 装载订单自定义字段
		/// </summary>
		protected virtual void LoadEntityOrderProperty()
		{
			if (ObjectUtils.IsNullOrEmpty(this.View) || ListUtils.IsEmpty(this.View.BusinessInfo.GetForm().FormOperations))
			{
				return;
			}
			// Custom order fields are mapped only when the form defines an ExtOrderFieldMaps
			// operation. The options name the order grid and the fields that hold each row's bill
			// form, id and entry id.
			FormOperation fo = this.View.BusinessInfo.GetForm().FormOperations.Where(
					w => StringUtils.EqualsIgnoreCase(w.Operation, "ExtOrderFieldMaps")).FirstOrDefault();
			if (ObjectUtils.IsNullOrEmpty(fo))
			{
				return;
			}
			var efParam = new ExtFieldMapOption()
			{
				FormId = "PLN_OrderDSState",
				EntryKey = "FEntity",
				EntryProp = "Entity",
				OperationNumber = "ExtOrderFieldMaps",
				BillFormIdKey = "FObjectTypeId",
				BillInterIdKey = "FBillId",
				BillEntryIdKey = "FBillEId",
				Data = this.View.Model.DataObject
			};
			SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.View.Context, efParam);
		}

		/// <summary>
		/// 删除有效行
		/// </summary>
		/// <param name="validEntrys"></param>
		private void RemoveValidEntrys(List<DynamicObject> validEntrys)
		{
			if (ListUtils.IsEmpty(validEntrys))
			{
				return;
			}
			int row = 0;
			this.View.Model.TryGetEntryCurrentRow("FEntity", out DynamicObject entry, out row);
			DynamicObjectCollection orderEntrys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
			// row is overwritten in this loop, so afterwards it holds the former position of
			// validEntrys[0].
			for (int i = validEntrys.Count - 1; i >= 0; i--)
			{
				row = orderEntrys.IndexOf(validEntrys[i]);
				orderEntrys.RemoveAt(row);
			}

			//刷新序列
			var refreshOrderEntrys = RefreshInfoSeq(orderEntrys.ToList());
			orderEntrys.Clear();
			foreach (var newEntry in refreshOrderEntrys)
			{
				orderEntrys.Add(newEntry);
			}
			this.View.UpdateView("FEntity");
			this.View.UpdateView("FDetail");
			// Focus is clamped to the new last row. Removing rows at indexes 3 and 4 of five
			// leaves row at 3 and a count of 3, so focus goes to index 2; if every row is gone, it
			// becomes -1.
			int newRow = row >= orderEntrys.Count ? orderEntrys.Count - 1 : row;
			this.View.SetEntityFocusRow("FEntity", newRow);
			RefreshBGColor(orderEntrys);
		}
		#endregion

		#region 单据查看与跳转
		/// <summary>
		/// 查看单据
		/// </summary>
		/// <param name="fieldKey"></param>
		/// <param name="row"></param>
		private void ShowBizForm(string fieldKey, int row)
		{
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey))
			{
				return;
			}
			Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
			Entity detailEntity = this.View.BusinessInfo.GetEntity("FDetail");
			DynamicObject entry;
			int dRow = 0;
			this.View.Model.TryGetEntryCurrentRow("FEntity", out entry, out dRow);
			string formId = string.Empty;
			string interId = string.Empty;
			long orgId = 0;
			long rlId = 0;
			long rlDetailId = 0;
			Tuple<string, string> rlBillKeys = null;
			// The upper-cased field key picks the bill. FBILLNO and FDBILLNO open the demand or
			// supply bill itself; the parent and source columns look up the bill recorded on the
			// reservation link. Demand columns read the FEntity row at the clicked index, supply
			// columns the FDetail row.
			switch (fieldKey.ToUpperInvariant())
			{
				case "FBILLNO": // 需求：显示对象类型+单据内码
					entry = this.View.Model.GetEntityDataObject(entryEntity, row);
					formId = entry.GetDynamicValue<string>("ObjectTypeId_Id", null);
					interId = entry.GetDynamicValue<string>("BillId", null);
					orgId = entry.GetDynamicValue<long>("OrgId_Id", 0L);
					ShowBizBill(formId, interId, orgId);
					break;
				case "FEPARENTBILLNO": // 需求：显示父预留关系单据
					entry = this.View.Model.GetEntityDataObject(entryEntity, row);
					rlId = entry.GetDynamicValue<long>("ReserveLinkId", 0);
					rlBillKeys = new Tuple<string, string>("FPARENTFORMID", "FPARENTINTERID");
					// The parent bill is read from the reservation link header matched by
					// ReserveLinkId.
					GetRLBillInfo(rlId, rlBillKeys, true, out formId, out interId);
					orgId = entry.GetDynamicValue<long>("OrgId_Id", 0L);
					ShowBizBill(formId, interId, orgId);
					break;
				case "FESRCBILLNO": // 需求：显示源预留关系单据
					entry = this.View.Model.GetEntityDataObject(entryEntity, row);
					rlId = entry.GetDynamicValue<long>("ReserveLinkId", 0);
					rlBillKeys = new Tuple<string, string>("FSRCFORMID", "FSRCINTERID");
					GetRLBillInfo(rlId, rlBillKeys, true, out formId, out interId);
					orgId = entry.GetDynamicValue<long>("OrgId_Id", 0L);
					ShowBizBill(formId, interId, orgId);
					break;
				case "FDBILLNO": // 供应：显示对象类型+单据内码
					entry = this.View.Model.GetEntityDataObject(detailEntity, row);
					formId = entry.GetDynamicValue<string>("DObjectTypeId_Id", null);
					interId = entry.GetDynamicValue<string>("DBillId", null);
					orgId = entry.GetDynamicValue<long>("DOrgId_Id", 0L);
					ShowBizBill(formId, interId, orgId);
					break;
				case "FDSRCBILLNO": // 供应：显示源预留关系单据
					entry = this.View.Model.GetEntityDataObject(detailEntity, row);
					rlDetailId = entry.GetDynamicValue<long>("ReserveLinkEntryId", 0);
					rlBillKeys = new Tuple<string, string>("FSRCFORMID", "FSRCINTERID");
					// The supply source is matched on the reservation link entry id, so the
					// entry-level query is used (isRlHead false).
					GetRLBillInfo(rlDetailId, rlBillKeys, false, out formId, out interId);
					orgId = entry.GetDynamicValue<long>("DOrgId_Id", 0L);
					ShowBizBill(formId, interId, orgId);
					break;
			}
		}
		private void GetRLBillInfo(long rlId, Tuple<string, string> rlBillKeys, bool isRlHead, out string formId, out string billId)
		{
			formId = string.Empty;
			billId = string.Empty;
			if (rlId <= 0)
			{
				return;
			}
			// isRlHead chooses whether rlId is matched against the header id or the entry id, and
			// the value is passed as a parameter. Only the first matching row is used; a
			// non-positive id or no match leaves both outputs empty, and ShowBizBill then does
			// nothing.
			string filds = isRlHead ? "FID" : "FEntity_FEntryId";
			var qBuilder = new QueryBuilderParemeter()
			{
				FormId = "PLN_RESERVELINK",
				FilterClauseWihtKey = $"{filds}=@RLId ",
				SelectItems = SelectorItemInfo.CreateItems(rlBillKeys.Item1, rlBillKeys.Item2)
			};
			qBuilder.SqlParams.Add(new SqlParam("@RLId", Kingdee.BOS.KDDbType.Int64, rlId));
			DynamicObjectCollection rlInfos = QueryServiceHelper.GetDynamicObjectCollection(this.Context, qBuilder);
			if (!ListUtils.IsEmpty(rlInfos))
			{
				var info = rlInfos.First();
				formId = info.GetDynamicValue<string>(rlBillKeys.Item1, null);
				billId = info.GetDynamicValue<string>(rlBillKeys.Item2, null);
			}
		}

		private string GetBillIdBybillNo(string formId, string billNo)
		{
			string id = string.Empty;
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billNo) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId))
			{
				return id;
			}
			// Looks up a bill's primary key from its bill number: the form metadata gives the key
			// field and the bill-number field, and the number is passed as a parameter. Empty
			// input, a form without a bill-number field, or no match returns an empty string.
			var fm = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(this.Context, formId, true) as FormMetadata;
			string pkFileName = fm.BusinessInfo.GetForm().PkFieldName;
			Field Field = fm.BusinessInfo.GetBillNoField();
			if (ObjectUtils.IsNullOrEmpty(Field))
			{
				return id;
			}
			
			var qBuilder = new QueryBuilderParemeter()
			{
				FormId = formId,
				FilterClauseWihtKey = $"{Field.Key}=@BillNo ",
				SelectItems = SelectorItemInfo.CreateItems(pkFileName)
			};
			qBuilder.SqlParams.Add(new SqlParam("@BillNo", Kingdee.BOS.KDDbType.String, billNo));
			DynamicObjectCollection dys = QueryServiceHelper.GetDynamicObjectCollection(this.Context, qBuilder);
			if (!ListUtils.IsEmpty(dys))
			{
				id = dys.First().GetDynamicValue<string>(pkFileName, null);
			}

			return id;
		}

		/// <summary>
		/// 打开单据
		/// </summary>
		/// <param name="formId"></param>
		/// <param name="billId"></param>
		protected virtual void ShowBizBill(string formId, string billId, long orgId)
		{
			// Nothing opens when the form id or bill id is missing; permission is checked only for
			// a positive organization id.
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(billId))
			{
				return;
			}
			if (orgId > 0)
			{
				bool permissionRes = PermissionFromId(formId, orgId);
				if (!permissionRes)
				{
					return;
				}
			}
			BillShowParameter showParam = new BillShowParameter();
			showParam.FormId = formId;
			showParam.PKey = billId;
			// The bill opens read-only, as a child of this page.
			showParam.Status = OperationStatus.VIEW;
			showParam.ParentPageId = this.View.PageId;
			this.View.ShowForm(showParam);
		}

		/// <summary>
		/// 规避PLNServiceHelper.GetOptResultMsg(result) 取出的行号不正确，并且无法获取主从错误logKey
		/// </summary>
		/// <returns>返回消息</returns>
		private string GetOptResultMsg(IOperationResult result)
		{
			if (ObjectUtils.IsNullOrEmpty(result))
			{
				return string.Empty;
			}
			StringBuilder sb = new StringBuilder();
			// Validation errors come first, then operation results, with one message per line.
			if (!ListUtils.IsEmpty(result.ValidationErrors))
			{
				foreach (ValidationErrorInfo item in result.ValidationErrors)
				{
					sb.AppendLine(item.Message);
				}
			}
			if (!ListUtils.IsEmpty(result.OperateResult))
			{
				foreach (OperateResult item in result.OperateResult)
				{
					sb.AppendLine(item.Message);
				}
			}

			return sb.ToString();
		}
		#endregion
	}

}
