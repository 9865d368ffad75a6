/*
 * Lists workflow exception messages so a user can inspect them and resend them. Data from
 * MobileServiceHelper.GetExceptionMessageList goes into _wflist, is narrowed by in-memory filters,
 * and is then copied row by row into the FExceptionEntity grid. _wflist stays the source for
 * double-click details and for resending. New data loads a default query, Search rebuilds the
 * query from the header fields, and Reset restores the defaults. Resending first syncs the checked
 * rows into _quavovanMsgIdList, then sends each eligible message after the user confirms.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns
{
	[Description("业务审批异常消息处理-列表")]
	public class WFExceptionEdit : AbstractDynamicFormPlugIn
	{
		/// <summary>
		/// Messages behind the current grid, written in the same order; lookups go by
		/// QuavovanMsgId, not by row index.
		/// </summary>
		private List<WFExceptionMessage> _wflist = new List<WFExceptionMessage>();

		/// <summary>
		/// Ids of checked rows, kept across toolbar clicks; GetSelectData adds checked ids and
		/// removes unchecked ones found in the grid, and leaves ids of rows no longer shown in
		/// place.
		/// </summary>
		private List<string> _quavovanMsgIdList = new List<string>();

		public override void OnInitialize(InitializeEventArgs e)
		{
		}

		public override void AfterCreateNewData(EventArgs e)
		{
			InitWfList();
		}

		public override void AfterBindData(EventArgs e)
		{
			base.AfterBindData(e);
		}

		private void InitWfList()
		{
			// Clearing these filters matters on Reset, since the default query below applies no
			// in-memory filtering.
			Model.SetValue("FObjectTypeIdSearch", null);
			Model.SetValue("FObjectNumberSearch", null);
			Model.SetValue("FContentSearch", null);
			Model.SetValue("FReceiverNamesSearch", null);
			XTLogMsgParam xTLogMsgParam = new XTLogMsgParam();
			// Default window is the 30 days up to now, for to-do-to-done messages with IsSuccess
			// "0"; writing the values back to the header lets a later Search repeat this query
			// unless the user edits them.
			xTLogMsgParam.BeginTime = DateTime.Now.AddDays(-30.0);
			xTLogMsgParam.EndTime = DateTime.Now;
			xTLogMsgParam.msgType = XTMsgType.ToDoToDone;
			xTLogMsgParam.IsSuccess = "0";
			Model.SetValue("FBeginTime", xTLogMsgParam.BeginTime);
			Model.SetValue("FEndTime", xTLogMsgParam.EndTime);
			Model.SetValue("FMsgTypeSearch", (int)xTLogMsgParam.msgType);
			Model.SetValue("FMsgStatusSearch", xTLogMsgParam.IsSuccess);
			_wflist = MobileServiceHelper.GetExceptionMessageList(base.Context, xTLogMsgParam);
			ExceptionMessageList();
		}

		public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
		{
			string text = string.Empty;
			text = Convert.ToString(Model.GetValue("FQuavovanMsgId", e.Row));
			if (!string.IsNullOrWhiteSpace(text))
			{
				ShowMessageForm(text);
			}
		}

		public override void BarItemClick(BarItemClickEventArgs e)
		{
			if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbRepeatSend"))
			{
				XTMsgType xTMsgType = (Model.GetValue("FMsgTypeSearch") != null) ? ((XTMsgType)Enum.Parse(typeof(XTMsgType), Model.GetValue("FMsgTypeSearch").ToString())) : XTMsgType.ToDoToDone;
				if (xTMsgType != XTMsgType.ToDoToDone)
				{
					base.View.ShowMessage(ResManager.LoadKDString("目前仅支持重新发送待办转已办类型的消息！", "00215573030033546", SubSystemType.WF), MessageBoxType.Notice);
					return;
				}
				// Must run before the query below so the id list reflects the current checkboxes.
				GetSelectData();
				List<WFExceptionMessage> sourceItems = (from x in _wflist
				where _quavovanMsgIdList.Contains(x.QuavovanMsgId) && x.msgType == XTMsgType.ToDoToDone && x.IsDelete == "0" && !x.isSuccess && x.AssignStatus == 1
				select x).ToList();
				if (sourceItems.Count == 0)
				{
					base.View.ShowMessage(ResManager.LoadKDString("所选消息均不符合重新发送条件！", "00215573030033547", SubSystemType.WF), MessageBoxType.Notice);
					return;
				}
				// The count is of qualifying messages only, e.g. 5 checked with 2 already
				// successful gives 3.
				string content = string.Format(ResManager.LoadKDString("待办转已办失败的消息，符合重新发送条件的有{0}条，确认进行重新发送吗？", "00215573030033548", SubSystemType.WF), sourceItems.Count);
				base.View.ShowMessage(content, MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
				{
					if (result == MessageBoxResult.Yes)
					{
						// Sends in the order the ids were checked; results are not inspected here,
						// so the final notice only says the requests were submitted.
						foreach (string quavovanMsgId in _quavovanMsgIdList)
						{
							WFExceptionMessage wFExceptionMessage = sourceItems.FirstOrDefault((WFExceptionMessage x) => x.QuavovanMsgId == quavovanMsgId);
							if (wFExceptionMessage != null)
							{
								// The source gets a "-" and a localized manual-compensation label
								// appended, so "X" becomes "X-" plus that label.
								MobileServiceHelper.RepeatSendExceptionMessage(base.Context, new ErrorLogMessage
								{
									id = wFExceptionMessage.id,
									msgSource = wFExceptionMessage.msgSource + "-" + ResManager.LoadKDString("手工补偿", "00215573030033630", SubSystemType.WF),
									msgSummary = wFExceptionMessage.msgSummary,
									msgBody = wFExceptionMessage.msgBody
								});
							}
						}
						base.View.ShowMessage(ResManager.LoadKDString("重新发送请求已提交，详见上机操作日志！", "00215573030033549", SubSystemType.WF));
					}
				});
			}
			if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbClose"))
			{
				base.View.Close();
			}
		}

		public override void AfterButtonClick(AfterButtonClickEventArgs e)
		{
			base.AfterButtonClick(e);
			if (StringUtils.EqualsIgnoreCase(e.Key, "FSearch"))
			{
				XTLogMsgParam xTLogMsgParam = new XTLogMsgParam();
				// Empty dates fall back to DateTime.MinValue and an empty status to an empty
				// string.
				xTLogMsgParam.BeginTime = ((Model.GetValue("FBeginTime") != null) ? Convert.ToDateTime(Model.GetValue("FBeginTime")) : DateTime.MinValue);
				xTLogMsgParam.EndTime = ((Model.GetValue("FEndTime") != null) ? Convert.ToDateTime(Model.GetValue("FEndTime")) : DateTime.MinValue);
				xTLogMsgParam.msgType = ((Model.GetValue("FMsgTypeSearch") != null) ? ((XTMsgType)Enum.Parse(typeof(XTMsgType), Model.GetValue("FMsgTypeSearch").ToString())) : XTMsgType.ToDoToDone);
				xTLogMsgParam.IsSuccess = ((Model.GetValue("FMsgStatusSearch") != null) ? Model.GetValue("FMsgStatusSearch").ToString() : "");
				// The fetch replaces _wflist; each filter below then narrows the previous result.
				_wflist = MobileServiceHelper.GetExceptionMessageList(base.Context, xTLogMsgParam);
				DynamicObject objectType = (DynamicObject)Model.GetValue("FObjectTypeIdSearch");
				string number = (Model.GetValue("FObjectNumberSearch") != null) ? Model.GetValue("FObjectNumberSearch").ToString() : string.Empty;
				string content = (Model.GetValue("FContentSearch") != null) ? Model.GetValue("FContentSearch").ToString() : string.Empty;
				string receiverNames = (Model.GetValue("FReceiverNamesSearch") != null) ? Model.GetValue("FReceiverNamesSearch").ToString() : string.Empty;
				if (objectType != null)
				{
					_wflist = (from x in _wflist
					where x.ObjectTypeId.Contains(objectType["Id"].ToString())
					select x).ToList();
				}
				// The object number search field is matched against ObjectNumber.
				if (number.Length > 0)
				{
					_wflist = (from x in _wflist
					where x.ObjectNumber.Contains(number)
					select x).ToList();
				}
				// Filters are case-sensitive substring matches, so "01" matches both "A01" and
				// "0123".
				if (content.Length > 0)
				{
					_wflist = (from x in _wflist
					where x.AssignContent.Contains(content)
					select x).ToList();
				}
				if (receiverNames.Length > 0)
				{
					_wflist = (from x in _wflist
					where x.ReceiverNames.Contains(receiverNames)
					select x).ToList();
				}
				ExceptionMessageList();
			}
			if (StringUtils.EqualsIgnoreCase(e.Key, "FReset"))
			{
				// Reset reruns the default query, so both _wflist and the grid return to the
				// 30-day default.
				InitWfList();
			}
		}

		private void ExceptionMessageList()
		{
			// The grid is cleared and rebuilt wholesale to mirror _wflist.
			Model.DeleteEntryData("FExceptionEntity");
			foreach (WFExceptionMessage item in _wflist)
			{
				// The count is read before the row is created, so it equals the new row's index: 0
				// for the first item, 1 for the second.
				int entryRowCount = Model.GetEntryRowCount("FExceptionEntity");
				Model.CreateNewEntryRow("FExceptionEntity");
				Model.SetValue("FQuavovanMsgId", item.QuavovanMsgId, entryRowCount);
				Model.SetValue("FAssignId", item.AssignId, entryRowCount);
				Model.SetValue("FReceiverNames", item.ReceiverNames, entryRowCount);
				Model.SetValue("FSendTime", item.SendTime, entryRowCount);
				Model.SetValue("FAssginStatus", item.AssignStatus, entryRowCount);
				Model.SetValue("FContent", item.AssignContent, entryRowCount);
				Model.SetValue("FObjectTypeId", item.ObjectTypeId, entryRowCount);
				Model.SetValue("FObjectNumber", item.ObjectNumber, entryRowCount);
				Model.SetValue("FProcDefId", item.ProcDefId, entryRowCount);
				Model.SetValue("FProcNumber", item.ProcNumber, entryRowCount);
				Model.SetValue("FMsgUserNames", string.Join(",", item.UserNames), entryRowCount);
				Model.SetValue("FMsgSummary", item.msgSummary, entryRowCount);
				Model.SetValue("FMsgTime", item.msgtime, entryRowCount);
				Model.SetValue("FMsgType", (int)item.msgType, entryRowCount);
				// Only the string "1" maps to 1; any other value, including null, shows as 0.
				Model.SetValue("FMsgIsDelete", (item.IsDelete == "1") ? 1 : 0, entryRowCount);
				Model.SetValue("FMsgStatus", item.isSuccess ? 1 : 0, entryRowCount);
				Model.SetValue("FMsgErrorInfo", item.errorInfo, entryRowCount);
			}
			base.View.UpdateView("FExceptionEntity");
		}

		private void ShowMessageForm(string messageId)
		{
			if (StringUtils.IsEmpty(messageId))
			{
				return;
			}
			// The lookup uses _wflist rather than grid cells because the detail form needs fields
			// such as msgBody and ResendList that the grid does not hold.
			WFExceptionMessage wFExceptionMessage = _wflist.FirstOrDefault((WFExceptionMessage x) => x.QuavovanMsgId == messageId);
			if (wFExceptionMessage == null)
			{
				return;
			}
			DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
			dynamicFormShowParameter.FormId = WFBillConst.MOB_WFExceptionItemEdit;
			dynamicFormShowParameter.PageId = Guid.NewGuid().ToString();
			dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Floating;
			// The whole message object is passed under "wfExceptionMessage", the key the detail
			// plug-in reads in OnInitialize.
			dynamicFormShowParameter.CustomComplexParams.Add("wfExceptionMessage", wFExceptionMessage);
			base.View.ShowForm(dynamicFormShowParameter);
		}

		private void GetSelectData()
		{
			int entryRowCount = Model.GetEntryRowCount("FExceptionEntity");
			for (int i = 0; i < entryRowCount; i++)
			{
				// FIsSelect is read through its text form, so Convert.ToBoolean expects "True" or
				// "False".
				bool flag = Convert.ToBoolean(Model.GetValue("FIsSelect", i).ToString());
				string item = Model.GetValue("FQuavovanMsgId", i).ToString();
				if (flag)
				{
					if (!_quavovanMsgIdList.Contains(item))
					{
						_quavovanMsgIdList.Add(item);
					}
				}
				else if (_quavovanMsgIdList.Contains(item))
				{
					_quavovanMsgIdList.Remove(item);
				}
			}
		}
	}
}
