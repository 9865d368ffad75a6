/*
 * Shows a workflow pass-round message in a bill form and wires its toolbar actions. OnInitialize
 * reads two optional custom form parameters, and AfterBindData uses them to hide the reply and
 * continue buttons and to decide whether to set the message's status to 1. AfterBindData then
 * loads the message's long content into FCONTENT. Every toolbar action treats the bill's primary
 * key as the message id. ViewProcess follows that id from pass round to approval item to
 * assignment to reach the process version it charts.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [System.ComponentModel.Description("查看传阅消息")]
    public class PassRoundMsgEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// Stays 0 when "msgtype" is absent; only the value 1 changes the toolbar.
        /// </summary>
        private int _msgType;

        /// <summary>
        /// Defaults to true, so the status update runs unless the caller passes a value that
        /// Convert.ToBoolean reads as false, such as "false".
        /// </summary>
        private bool _updateStatus = true;

        public override void OnInitialize(InitializeEventArgs e)
        {
            object msgTypeParam = e.Paramter.GetCustomParameter("msgtype");
            if (msgTypeParam != null)
            {
                _msgType = System.Convert.ToInt32(msgTypeParam);
            }

            object updateStatusParam = e.Paramter.GetCustomParameter("updatestatus");
            if (updateStatusParam != null)
            {
                _updateStatus = System.Convert.ToBoolean(updateStatusParam);
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            // With type 1 both pass-round buttons are hidden, leaving only the bill and process
            // views.
            if (_msgType == 1)
            {
                View.GetMainBarItem("tbReplyPassRound").Visible = false;
                View.GetMainBarItem("tbContinuePassRound").Visible = false;
            }

            if (_updateStatus)
            {
                // The bound bill's primary key is the message id sent to the status update.
                string messageId = ((this.Model as Core.Bill.IBillModel).GetPKValue()).ToString();
                MessageServiceHelper.UpdateMessageStatus(this.Context, new string[] { messageId }, BoxType.NonBox, 1);
            }

            // FCONTENT is overwritten only when the fetched content is not blank; an empty result
            // keeps whatever value was bound.
            string clob = GetMessageClob();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(clob))
            {
                this.Model.SetValue("FCONTENT", clob);
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // Convert.ToString turns a null key into an empty string rather than throwing.
            string messageKeyId = System.Convert.ToString(((Core.Bill.IBillModel)this.Model).GetPKValue());
            // Keys are compared case-insensitively, and an unmatched key does nothing.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbReplyPassRound"))
            {
                MessageHelper.ReplyPassRound(View, messageKeyId);
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbContinuePassRound"))
            {
                MessageHelper.ContinuePassRound(View, messageKeyId);
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbViewBill"))
            {
                ViewBill(messageKeyId);
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbViewProcess"))
            {
                ViewProcess(messageKeyId);
            }
        }

        private void ViewBill(string messageId)
        {
            DynamicObject initMsg = BusinessDataServiceHelper.LoadSingle(
                this.Context, messageId,
                View.BillBusinessInfo.GetDynamicObjectType());
            string formId = (string)initMsg["ObjectTypeId_Id"];
            string billId = (string)initMsg["KeyValue"];
            // The stored integer TYPE is cast directly to the MsgType enum before the bill window
            // opens.
            MsgType msgType = (MsgType)System.Convert.ToInt32(initMsg["TYPE"]);
            WorkflowPlugInHelper.OpenBillWindow(
                View, formId,
                billId, msgType, Core.DynamicForm.ShowType.MainNewTabPage);
        }

        private void ViewProcess(string messageId)
        {
            PassRoundServiceArgs passRoundArg =
                new PassRoundServiceArgs();
            passRoundArg.SrcMessageId = messageId;
            PassRound passRound =
                PassRoundServiceHelper.LoadPassRound(
                    this.Context, passRoundArg);
            string approvalItemId = passRound.ApprovalItemId;
            ApprovalItem approvalItem =
                AssignmentServiceHelper.GetApprovalItemById(
                    this.Context, approvalItemId);
            string assignId = approvalItem.AssignId;
            string procInstId;
            string procVersionId;
            // The chart below is opened from the version id returned here.
            AssignmentServiceHelper.GetProcInstIdAndVersionId(
                this.View.Context, assignId,
                out procInstId, out procVersionId);
            WorkflowPlugInHelper.ShowWorkflowChartFormByProcInstId(
                this.View, procVersionId,
                Core.DynamicForm.ShowType.MainNewTabPage);
        }

        private string GetMessageClob()
        {
            string result = string.Empty;
            // With no data object there is nothing to key on, so the empty result is returned.
            if ((this.Model.DataObject == null))
            {
                return result;
            }

            // The first property of the data object becomes the table suffix, so an id "abc" gives
            // "T_WF_MESSAGE_abc".
            string tempId = ObjectUtils.Object2String(this.Model.DataObject[0]);
            string tableName = "T_WF_MESSAGE_";
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(tempId))
            {
                return result;
            }

            result = MessageHelper.GetMessageClog(this.Context, tableName + tempId);
            return result;
        }
    }
}
