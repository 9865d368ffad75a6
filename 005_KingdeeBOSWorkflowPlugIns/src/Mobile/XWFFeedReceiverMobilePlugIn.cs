/*
 * Lets a mobile user filter and pick the receivers of an approval feedback notice, then hands the
 * whole receiver list back to the parent form. OnInitialize takes the full list and the per-row
 * image formats from the open parameters. SetEntryEntityValue copies each visible object into the
 * FReceiverEntity list grid and records the mapping from grid row to source FRowIndex in
 * _rowIndexMap. The search fields, the check-all box and the FSelectedInfo F7 button set FVisible
 * or FIsSelected on the source objects and rebuild the grid. Row clicks write the grid selection
 * back through the map, so the returned list carries every selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
	/// <summary>
	/// 业务审批反馈接收通知人移动插件
	/// </summary>
	[Description("业务审批反馈接收通知人移动插件"), HotUpdate]
	public class XWFFeedReceiverMobilePlugIn : AbstractMobilePlugin
	{
		/// <summary>
		/// 接收通知人全部数据
		/// </summary>
		private List<DynamicObject> _receiverAllObjs;
		/// <summary>
		/// 当前显示数据
		/// </summary>
		private List<DynamicObject> _currReceiverObjs;
		/// <summary>
		/// 分录实体
		/// </summary>
		private Entity _entryEntity;
		/// <summary>
		/// 行号对应
		/// </summary>
		private Dictionary<int, int> _rowIndexMap;
		/// <summary>
		/// 接收通知人数据行格式
		/// </summary>
		private List<MobileFormatCondition> _formatData;
		/// <summary>
		/// 接收通知人总数
		/// </summary>
		private int _allCount = 0;
		/// <summary>
		/// 选择或不选员工，0表示不选择，1表示选择
		/// </summary>
		private int _selectedOrNo = 0;

		/// <summary>
		/// 初始化
		/// </summary>
		public override void OnInitialize(InitializeEventArgs e)
		{
			base.OnInitialize(e);
			_receiverAllObjs = View.OpenParameter.GetCustomParameter("MOB_FeedReciver", true) as List<DynamicObject>;
			_formatData = View.OpenParameter.GetCustomParameter("MOB_FeedReciver_FmtData", true) as List<MobileFormatCondition>;
			// Starts as the same list instance as the full list. The first
			// SetEntryEntityValue(false) in AfterBindData replaces it with a new list holding only
			// the visible objects.
			_currReceiverObjs = _receiverAllObjs;
			// Fixed here and used as the denominator of the FSelectedInfo text, so later filtering
			// never changes it.
			_allCount = _receiverAllObjs.Count;
			_entryEntity = this.View.BillBusinessInfo.GetEntity("FReceiverEntity");
		}

		/// <summary>
		/// 绑定数据后
		/// </summary>
		public override void AfterBindData(System.EventArgs e)
		{
			base.AfterBindData(e);
			if (_receiverAllObjs != null)
			{
				// Passing false rebuilds the grid from the full list, so only objects whose
				// FVisible is true at bind time are shown.
				this.SetEntryEntityValue(false);
				this.LoadHtmlTemplate();
			}
		}


		/// <summary>
		/// 分录行单击事件
		/// </summary>
		public override void EntityRowClick(EntityRowClickEventArgs e)
		{
			base.EntityRowClick(e);
			// Single and double clicks both sync the grid's selected rows back into FIsSelected on
			// the source objects.
			this.UpdateAllObjBySelectedRow();
		}

		/// <summary>
		/// 分录行双击事件
		/// </summary>
		public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
		{
			base.EntityRowDoubleClick(e);
			this.UpdateAllObjBySelectedRow();
		}

		/// <summary>
		/// 按钮单击事件
		/// </summary>
		public override void ButtonClick(ButtonClickEventArgs e)
		{
			base.ButtonClick(e);
			// Only FOK returns the full list, hidden rows included, with their FIsSelected values.
			// Every other button just closes the view without a result.
			if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(e.Key, "FOK"))
			{
				View.ReturnToParentWindow(_receiverAllObjs);
			}
			View.Close();
		}

		/// <summary>
		/// 数据变化事件
		/// </summary>
		public override void DataChanged(DataChangedEventArgs e)
		{
			base.DataChanged(e);
			if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(e.Field.Key, "FSearchName")
				|| Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(e.Field.Key, "FSearchType"))
			{
				string searchTypeText = Kingdee.BOS.Util.ObjectUtils.Object2String(this.Model.GetValue("FSearchType"));
				string nameValue = Kingdee.BOS.Util.ObjectUtils.Object2String(this.Model.GetValue("FSearchName"));
				int searchType = Kingdee.BOS.Util.ObjectUtils.Object2Int(searchTypeText, 0);
				// A blank or negative type turns off the status filter, and a blank name turns off
				// the name filter; the four branches combine the two. Example: name "an" with a
				// blank type shows rows whose FNAME contains "an", while type 2 with a blank name
				// shows rows whose FDEALSTATUS is 2.
				bool typeVisible = string.IsNullOrWhiteSpace(searchTypeText) || searchType < 0;
				bool nameVisible = string.IsNullOrWhiteSpace(nameValue);
				_receiverAllObjs.ForEach(x =>
				{
					if (typeVisible && nameVisible == true) //都没有输
					{
						x["FVisible"] = true;
					}
					else if (typeVisible && nameVisible == false) //类型没输
					{
						string username = Kingdee.BOS.Util.ObjectUtils.Object2String(x["FNAME"]);
						// string.Contains matches ordinally and is case-sensitive.
						x["FVisible"] = username.Contains(nameValue) ? true : false; ;
					}
					else if (!typeVisible && nameVisible == true) //姓名没输
					{
						int dealstatus = ObjectUtils.Object2Int(x["FDEALSTATUS"], 0);
						x["FVisible"] = dealstatus == searchType;
					}
					else
					{
						string username = Kingdee.BOS.Util.ObjectUtils.Object2String(x["FNAME"]);
						int dealstatus = ObjectUtils.Object2Int(x["FDEALSTATUS"], 0);
						x["FVisible"] = username.Contains(nameValue) && dealstatus == searchType ? true : false;
					}
					// After the loop, the last rebuild has seen every FVisible value, which leaves
					// _currReceiverObjs holding exactly the objects that pass both filters.
					this.SetEntryEntityValue(false);
				});

			}
			else if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(e.Field.Key, "FCheckAll"))
			{
				bool isCheckAll = Kingdee.BOS.Util.ObjectUtils.Object2Bool(e.NewValue, false);
				int isSelected = isCheckAll ? 1 : 0;
				// Check-all only touches objects in the current list that are visible, so rows
				// hidden by the F7 toggle keep their selection. The rebuild with true leaves the
				// current list as it is.
				this._currReceiverObjs.ForEach(x =>
				{
					if (ObjectUtils.Object2Bool(x["FVisible"], false))
					{
						x["FIsSelected"] = isSelected;
					}
				});
				this.SetEntryEntityValue(true);
			}
			// Any data change restarts the F7 toggle cycle at 0.
			this._selectedOrNo = 0;
		}

		/// <summary>
		/// F7查询前事件
		/// </summary>
		public override void BeforeF7Select(BeforeF7SelectEventArgs e)
		{
			base.BeforeF7Select(e);
			if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(e.FieldKey,"FSelectedInfo"))
			{
				foreach (DynamicObject vobj in this._currReceiverObjs)
				{
					// With _selectedOrNo 0, rows whose FIsSelected is 0 are hidden, so only
					// selected rows show. With 1, selected rows are hidden, so only unselected
					// rows show. With 2, every row in the current list is shown.
					vobj["FVisible"] = _selectedOrNo == 2 ? true : Kingdee.BOS.Util.ObjectUtils.Object2Int(vobj["FIsSelected"], 0) == this._selectedOrNo ? false : true;
				}
				this.SetEntryEntityValue(true);
				// The state then advances 0, 1, 2, 0, so successive clicks on FSelectedInfo cycle
				// through selected, unselected and all.
				this._selectedOrNo = (this._selectedOrNo + 1) % 3;
				
			}
		}

		#region 自定义方法
		/// <summary>
		/// 设置分录实体值
		/// </summary>
		private void SetEntryEntityValue(bool isUserCurrObj)
		{
			// With isUserCurrObj true, the current list is displayed unchanged apart from FVisible
			// filtering. With false, the current list is rebuilt from the full list and keeps only
			// visible objects.
			List<DynamicObject> objs = _currReceiverObjs;
			if (!isUserCurrObj)
			{
				_currReceiverObjs = new List<DynamicObject>();
				objs = _receiverAllObjs;
			}
			DynamicObjectCollection dataEntities = this.Model.GetEntityDataObject(_entryEntity);
			dataEntities.Clear();
			// Rebuilt on every call. Keys are 0-based grid rows and values are the source
			// FRowIndex. Example: if only the objects with FRowIndex 3 and 7 are visible, the map
			// is {0:3, 1:7}.
			this._rowIndexMap = new Dictionary<int, int>();
			int gridRowIndex = 0;
			List<int> selectedRows = new List<int>();
			foreach (DynamicObject rowObj in objs)
			{
				bool visible = ObjectUtils.Object2Bool(rowObj["FVisible"], false);
				if (visible)
				{
					DynamicObject entryObj = new DynamicObject(_entryEntity.DynamicObjectType);
					entryObj["FUserName"] = rowObj["FNAME"];
					entryObj["FUserAccount"] = rowObj["FUSERACCOUNT"];
					entryObj["FWFGroup"] = GetGroupName(ObjectUtils.Object2Int(rowObj["FDEALSTATUS"], 0));
					dataEntities.Add(entryObj);

					int realRowIndex = ObjectUtils.Object2Int(rowObj["FRowIndex"], 0);
					this._rowIndexMap.Add(gridRowIndex, realRowIndex);
					bool isSelected = ObjectUtils.Object2Int(rowObj["FIsSelected"], 0) == 1;
					if (isSelected)
					{
						selectedRows.Add(gridRowIndex);
					}
					if (!isUserCurrObj)
					{
						this._currReceiverObjs.Add(rowObj);
					}
					gridRowIndex++;
				}
			}
			// When nothing is visible, the list control calls are skipped, but the select info and
			// view update below still run.
			if (this._rowIndexMap.Any())
			{
				MobileListViewControl listView = View.GetControl<MobileListViewControl>(_entryEntity.Key);
				listView.SetSelectRows(selectedRows.ToArray());

				if (this._formatData != null)
				{
					List<MobileFormatCondition> entryFormatData = new List<MobileFormatCondition>();
					foreach (var vOne in this._rowIndexMap)
					{
						// Format conditions use 1-based rows. The image for grid row 1 (map key 0)
						// comes from the entry whose Row is FRowIndex+1, for example 4 when
						// FRowIndex is 3. First throws if _formatData has no such entry.
						MobileFormatCondition oneFormatCondition = this._formatData.First(x => x.Row == vOne.Value + 1);
						entryFormatData.Add(new MobileFormatCondition() { Key = "FHeadImg", Value = oneFormatCondition.Value, Row = vOne.Key + 1 });
					}
					this.View.GetControl<MobileListViewControl>(this._entryEntity.Key).setFormat(entryFormatData);
				}
			}
			this.UpdateSelectInfo();
			this.View.UpdateView(this._entryEntity.Key);
		}

		/// <summary>
		/// 根据选择行更多所有值
		/// </summary>
		private void UpdateAllObjBySelectedRow()
		{
			// Selected rows come back as 0-based grid positions, and positions missing from
			// _rowIndexMap are ignored.
			EntryGrid listView = View.GetControl<MobileListViewControl>(_entryEntity.Key) as EntryGrid;
			int[] gridAllRows = listView.GetSelectedRows();
			List<int> realRowIndexs = new List<int>();
			foreach (int row in gridAllRows)
			{
				if (_rowIndexMap.ContainsKey(row))
				{
					realRowIndexs.Add(_rowIndexMap[row]);
				}
			}
			_receiverAllObjs.ForEach(x =>
			{
				int rowIndex = ObjectUtils.Object2Int(x["FRowIndex"], 0);
				// Only objects currently shown in the grid are updated, so selections on rows now
				// filtered out are kept. Example: with map {0:3, 1:7} and grid row 1 selected,
				// FRowIndex 7 becomes 1, FRowIndex 3 becomes 0, and all other objects are
				// untouched.
				if (_rowIndexMap.ContainsValue(rowIndex))
				{
					x["FIsSelected"] = realRowIndexs.Contains(rowIndex) ? 1 : 0;
				}
			});

			this.UpdateSelectInfo();
			this._selectedOrNo = 0;
		}

		/// <summary>
		/// 更新选择区信息
		/// </summary>
		private void UpdateSelectInfo()
		{
			// 当前全查后，个数一致，说明全查了
			int currSelectdCount = _currReceiverObjs.Where(x => ObjectUtils.Object2Bool(x["FIsSelected"], false)).Count();
			int currAllCount = _currReceiverObjs.Count;
			int originalSelectCount = _receiverAllObjs.Where(x=>ObjectUtils.Object2Bool(x["FIsSelected"],false)).Count();
			// FCheckAll is ticked when every object in the current list is selected, which also
			// holds for an empty list. FSelectedInfo shows the selected count over the total
			// across the full list, for example 2/10.
			this.Model.DataObject["FCheckAll"] = currSelectdCount == currAllCount;
			this.Model.SetValue("FSelectedInfo", $"{originalSelectCount}/{_allCount}");
			this.View.UpdateView("FCheckAll");
			this.View.UpdateView("FSelectedInfo");
		}

		/// <summary>
		/// 加载html头部
		/// </summary>
		private void LoadHtmlTemplate()
		{
			// Applies the page and bottom-menu CSS classes, then loads the batch edit HTML
			// template into the page.
			this.View.SetActivePageClassName("kd-mob-xwf-feedback-wrap");
			View.SetControlCustomProperty("FMENU", "className", "kd-mob-xwf-bottom-menu-wrap approval");
			this.View.AddHtmlFragments("../mobile/template/wf/xwfBatchEditTpl.html", "");
		}

		/// <summary>
		/// 获取分组名称
		/// </summary>
		private string GetGroupName(int groupId)
		{
			// Status codes 0, 1 and 2 map to localized labels, and any other code yields an empty
			// group name.
			switch (groupId)
			{
				case 0:
					return ResManager.LoadKDString("发起人", "002406030017863", SubSystemType.BOS, new object[0]);
				case 1:
					return ResManager.LoadKDString("已处理", "00215573030040840", SubSystemType.BOS, new object[0]);
				case 2:
					return ResManager.LoadKDString("待处理", "002406030037428", SubSystemType.BOS, new object[0]);
				default:
					return "";
			}
		}
		#endregion

	}
}
