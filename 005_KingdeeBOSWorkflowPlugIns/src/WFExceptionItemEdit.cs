/*
 * Shows one exception message passed in from the list form and lets the user resend it.
 * OnInitialize takes the message from the open parameter. AfterCreateNewData copies its fields
 * into the header and its resend history into FReSendEntity. The toolbar then resends it using the
 * same eligibility rules as the list.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Workflow.PlugIns
{
	[Description("业务审批异常消息处理-详情")]
	public class WFExceptionItemEdit : AbstractDynamicFormPlugIn
	{
		/// <summary>
		/// Starts as an empty message so the form still opens without a parameter; the `as` cast
		/// can set it to null if the parameter has another type, which AfterCreateNewData checks
		/// for.
		/// </summary>
		private WFExceptionMessage _message = new WFExceptionMessage();

		public override void OnInitialize(InitializeEventArgs e)
		{
			if (e.Paramter.GetCustomParameter("wfExceptionMessage") != null)
			{
				_message = (e.Paramter.GetCustomParameter("wfExceptionMessage") as WFExceptionMessage);
			}
		}

		public override void AfterCreateNewData(EventArgs e)
		{
			if (_message == null)
			{
				return;
			}
			Model.SetValue("FQuavovanMsgId", _message.QuavovanMsgId);
			Model.SetValue("FAssignId", _message.AssignId);
			Model.SetValue("FReceiverNames", _message.ReceiverNames);
			Model.SetValue("FTitle", _message.AssignTitle);
			Model.SetValue("FContent", _message.AssignContent);
			Model.SetValue("FObjectTypeId", _message.ObjectTypeId);
			Model.SetValue("FObjectNumber", _message.ObjectNumber);
			Model.SetValue("FProcDefId", _message.ProcDefId);
			Model.SetValue("FProcNumber", _message.ProcNumber);
			Model.SetValue("FMsgType", (int)_message.msgType);
			Model.SetValue("FMsgStatus", _message.isSuccess ? 1 : 0);
			Model.SetValue("FMsgTime", _message.msgtime);
			Model.SetValue("FMsgSummary", _message.msgSummary);
			Model.SetValue("FMsgBody", _message.msgBody);
			Model.SetValue("FMsgErrorInfo", _message.errorInfo);
			ReSendList();
		}

		public override void BarItemClick(BarItemClickEventArgs e)
		{
			if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbRepeatSend"))
			{
				if (_message.msgType != XTMsgType.ToDoToDone)
				{
					base.View.ShowMessage(ResManager.LoadKDString("目前仅支持重新发送待办转已办类型的消息！", "00215573030033546", SubSystemType.WF), MessageBoxType.Notice);
				}
				else if (_message.msgType == XTMsgType.ToDoToDone && _message.IsDelete == "0" && !_message.isSuccess && _message.AssignStatus == 1)
				{
					XTSendResult xTSendResult = MobileServiceHelper.RepeatSendExceptionMessage(base.Context, new ErrorLogMessage
					{
						id = _message.id,
						msgSource = _message.msgSource + "-" + ResManager.LoadKDString("手工补偿", "00215573030033630", SubSystemType.WF),
						msgSummary = _message.msgSummary,
						msgBody = _message.msgBody
					});
					// Unlike the list form, the result of this single send is checked, and the
					// service's own message is shown on failure.
					if (!xTSendResult.IsSuccess)
					{
						base.View.ShowMessage(xTSendResult.Msg, MessageBoxType.Notice);
					}
					else
					{
						base.View.ShowMessage(ResManager.LoadKDString("重新发送请求已提交！", "00215573030033550", SubSystemType.WF));
					}
				}
				else
				{
					base.View.ShowMessage(ResManager.LoadKDString("当前异常消息不符合重新发送条件！", "00215573030033551", SubSystemType.WF), MessageBoxType.Notice);
				}
			}
			if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbClose"))
			{
				base.View.Close();
			}
		}

		private void ReSendList()
		{
			// A null history leaves the grid as the form created it, while an empty history clears
			// it.
			if (_message.ResendList == null)
			{
				return;
			}
			Model.DeleteEntryData("FReSendEntity");
			foreach (XTLogMsgEntity item in _message.ResendList)
			{
				// The count is read before the row is created, so it equals the new row's index.
				int entryRowCount = Model.GetEntryRowCount("FReSendEntity");
				Model.CreateNewEntryRow("FReSendEntity");
				Model.SetValue("FTime", item.Time, entryRowCount);
				Model.SetValue("FStatus", item.Status, entryRowCount);
				Model.SetValue("FErrorInfo", item.ErrorInfo, entryRowCount);
			}
			base.View.UpdateView("FReSendEntity");
		}
	}
}
