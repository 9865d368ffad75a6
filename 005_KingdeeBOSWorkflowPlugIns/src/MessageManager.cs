/*
 * On initialization, this form is set to view status and the message list matching the BoxType
 * open parameter is opened inside its "FFrameList" container. The BoxType parameter must be
 * present, because ToString is called on it directly, and must name a BoxType member for
 * Enum.Parse to succeed. The same box name is passed on to the list, whose filter code reads it
 * first.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Core.List;
using System;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 消息管理插件。
    /// </summary>
    public class MessageManager : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 界面初始化事件。
        /// </summary>
        /// <param name="e">InizializeEventArgs的实例。</param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            e.Paramter.Status = OperationStatus.VIEW;
            string boxType = (e.Paramter.GetCustomParameter("BoxType")).ToString();
            ShowMessageList((BoxType)Enum.Parse(typeof(BoxType), boxType));
        }

        #region 用户内部函数
        /// <summary>
        /// 打开消息列表。
        /// </summary>
        /// <param name="box">信箱类型。</param>
        private void ShowMessageList(BoxType box)
        {
            ListShowParameter param = new ListShowParameter();
            // The inbox form is the fallback when the switch below matches none of its three
            // cases.
            param.FormId = WFBillConst.MessageInboxBill;

            switch (box)
            {
                case BoxType.Inbox:
                    param.FormId = WFBillConst.MessageInboxBill;
                    break;
                case BoxType.Outbox:
                    param.FormId = WFBillConst.MessageOutboxBill;
                    break;
                case BoxType.Trash:
                    param.FormId = WFBillConst.MessageTrashBill;
                    break;
            }

            // Passing the box name lets the list use it before falling back to inferring the box
            // from the form id.
            param.CustomParams.Add("BoxType", box.ToString());
            param.OpenStyle.TagetKey = "FFrameList";
            param.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.InContainer;
            View.ShowForm(param);
        }
        #endregion
    }
}
