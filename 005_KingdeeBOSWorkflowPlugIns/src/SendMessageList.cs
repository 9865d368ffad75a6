/*
 * List plug-in for messages the current user has sent. PrepareFilterParameter settles the message
 * type from the opening parameters and filters rows to this sender and type, newest first. Toolbar
 * buttons and double-click then open the message bill, open its source business bill, or move rows
 * to the trash. After binding, the parent form's left tree is refreshed for the current box and
 * type. _boxType is set to Outbox and not reassigned in this class, so Outbox is the box used for
 * the bill form, moves and the tree refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.PlugIns.Worklist;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 已发消息列表-消息插件
    /// </summary>
    public class SendMessageList : AbstractListPlugIn
    {
        /// <summary>
        /// Box and message type are shared by filtering, opening bills and the tree refresh;
        /// _msgType may be replaced in PrepareFilterParameter.
        /// </summary>
        private BoxType _boxType = BoxType.Outbox;
        private MsgType _msgType = MsgType.Common;

        public override void PrepareFilterParameter(FilterArgs e)
        {
            // A MessageType parameter takes priority and is parsed as an enum name or number, so
            // an unknown value throws. Otherwise InputData, with surrounding quotes trimmed, is
            // matched exactly against "Common" or "WF", and anything else keeps the Common
            // default.
            var customParameter = View.OpenParameter.GetCustomParameter("MessageType");
            if (customParameter != null)
            {
                _msgType = (MsgType)System.Enum.Parse(typeof(MsgType), customParameter.ToString());
            }
            else
            {
                var customParameter2 = View.OpenParameter.GetCustomParameter("InputData");
                if (customParameter2 != null && "Common".Equals(customParameter2.ToString().Trim('\"')))
                {
                    _msgType = MsgType.Common;
                }
                else if (customParameter2 != null && "WF".Equals(customParameter2.ToString().Trim('\"')))
                {
                    _msgType = MsgType.WF;
                }
            }

            // Builds, for example, "FSENDERID = <user id> and (FType = <WF value> or FType =
            // <Bizreminder value>)". WF and Bizreminder share one condition, and any other type
            // adds no type condition.
            var str = $" FSENDERID ={Context.UserId}";
            switch (_msgType)
            {
                case MsgType.Common:
                    str += $" and FType ='{(int)MsgType.Common}'";
                    break;
                case MsgType.Bizreminder:
                case MsgType.WF:
                    str += $" and (FType = '{(int)MsgType.WF}' or FType = '{(int)MsgType.Bizreminder}')";
                    break;
            }

            e.AppendQueryFilter(str);
            // Newest messages come first.
            e.AppendQueryOrderby(" FCreateTime Desc ");
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Holds the primary keys of all ticked rows. This list only decides whether the
            // warning is shown; the view and reply actions work on the current row.
            var iListView = (IListView)View;
            var list = new List<string>();
            foreach (var item in iListView.SelectedRowsInfo)
            {
                list.Add(item.PrimaryKeyValue);
            }

            switch (e.BarItemKey.ToUpper())
            {
                // Each selection-based button warns and does nothing when no row is selected;
                // TBNEWMSG needs no selection.
                case "TBMOVETOTRASH":
                    if (list.Count() == 0)
                    {
                        View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS));
                    }

                    if (list.Count() > 0)
                    {
                        // Moves every selected row from the current box to Trash.
                        MoveMessage(_boxType, BoxType.Trash);
                    }

                    break;
                case "TBVIEWBILL":
                    if (list.Count() == 0)
                    {
                        View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS));
                    }

                    if (list.Count() > 0)
                    {
                        ShowBill();
                    }

                    break;
                case "TBVIEW":
                    if (list.Count() == 0)
                    {
                        View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS));
                    }

                    if (list.Count() > 0)
                    {
                        // Opens the current row read-only in the message bill, passing the
                        // upper-cased key as BarItemKey.
                        ShowMessageBill(OperationStatus.VIEW, e.BarItemKey.ToUpper());
                    }

                    break;
                case "TBNEWMSG":
                    ShowMessageBill(OperationStatus.ADDNEW, e.BarItemKey.ToUpper());
                    break;
                case "TBSREPLYMSG":
                case "TBREPLYMSG":
                case "TBREPLYMESSAGE":
                    if (list.Count() == 0)
                    {
                        View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS));
                    }

                    if (list.Count() > 0)
                    {
                        // Reply variants open the message bill in edit mode. The upper-cased key
                        // passed as BarItemKey is the only value here that tells reply, reply-all
                        // and forward apart.
                        ShowMessageBill(OperationStatus.EDIT, e.BarItemKey.ToUpper());
                    }

                    break;
                case "TBREPLYMSGALL":
                    if (list.Count() == 0)
                    {
                        View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS));
                    }

                    if (list.Count() > 0)
                    {
                        ShowMessageBill(OperationStatus.EDIT, e.BarItemKey.ToUpper());
                    }

                    break;
                case "TBFORWARDMSG":
                    if (list.Count() == 0)
                    {
                        View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS));
                    }

                    if (list.Count() > 0)
                    {
                        ShowMessageBill(OperationStatus.EDIT, e.BarItemKey.ToUpper());
                    }

                    break;
            }
        }

        /// <summary>
        /// 双击查看消息
        /// </summary>
        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            base.ListRowDoubleClick(e);
            // Opens the clicked message read-only, as TBVIEW does; setting Cancel stops the list's
            // default double-click handling.
            ShowMessageBill(OperationStatus.VIEW, "TBVIEW");
            e.Cancel = true;
        }

        /// <summary>
        /// 执行操作后的事件
        /// </summary>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Read-state changes finish without the usual operation result message.
            switch (e.Operation.Operation.ToUpper())
            {
                case "SETTOREADED":
                case "SETTOUNREAD":
                    e.OperationResult.IsShowMessage = false;
                    break;
            }
        }

        private void MoveMessage(BoxType fromBoxType, BoxType toBoxType)
        {
            var view = View as IListView;
            var selectedRowsInfo = view.SelectedRowsInfo;
            // With no selection it returns silently, because the button handler has already
            // warned.
            if (selectedRowsInfo == null || selectedRowsInfo.Count == 0)
            {
                return;
            }

            // Moves all selected keys in one service call, then shows a confirmation and refreshes
            // the list.
            MessageServiceHelper.MoveMessageBetweenBox(Context, selectedRowsInfo.GetPrimaryKeyValues(), fromBoxType, toBoxType);
            View.ShowMessage(ResManager.LoadKDString("消息移动成功", "002406030017443", SubSystemType.BOS));
            View.Refresh();
        }

        private void ShowBill()
        {
            var iListView = View as IListView;
            var currentSelectedRowInfo = iListView.CurrentSelectedRowInfo;
            if (currentSelectedRowInfo == null)
            {
                return;
            }

            // Loads the message record by the current row's key, then opens the business bill it
            // refers to (the ObjectTypeId_Id form and KeyValue) in a new main tab, passing TYPE as
            // the message type.
            var dynamicObject = BusinessDataServiceHelper.LoadSingle(Context, currentSelectedRowInfo.PrimaryKeyValue,
                View.BillBusinessInfo.GetDynamicObjectType());
            var formId = (string)dynamicObject["ObjectTypeId_Id"];
            var keyValue = (string)dynamicObject["KeyValue"];
            var msgType = (MsgType)Convert.ToInt32(dynamicObject["TYPE"]);
            WorkflowPlugInHelper.OpenBillWindow(View, formId, keyValue, msgType, ShowType.MainNewTabPage);
        }

        /// <summary>
        /// 弹出消息窗
        /// </summary>
        /// <param name="status">状态</param>
        private void ShowMessageBill(OperationStatus status, string barItemKey)
        {
            var iListView = View as IListView;
            var currentSelectedRowInfo = iListView.CurrentSelectedRowInfo;
            // Stays null when there is no current row, which is what a new message needs.
            string keyValue = null;
            if (currentSelectedRowInfo != null)
            {
                keyValue = currentSelectedRowInfo.PrimaryKeyValue;
            }

            string formId = null;
            // Only Outbox maps to a form id; any other box leaves formId null.
            switch (_boxType)
            {
                case BoxType.Outbox:
                    formId = WFBillConst.MessageOutboxBill;
                    break;
            }

            OpenMessageBill(status, formId, barItemKey, keyValue);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            RefreshLeftTree();
        }

        private void RefreshLeftTree()
        {
            // Runs only when the list is embedded in a parent form, whose FTreeView tree is
            // refreshed.
            if (View.ParentFormView != null)
            {
                var parentFormView = View.ParentFormView;
                var leftTreeViewKey = "FTreeView";
                // Trash and Inbox have their own refresh calls. Any other box, such as Outbox
                // here, uses the type branches below, where a Bizreminder type matches no branch
                // and refreshes nothing.
                if (_boxType == BoxType.Trash)
                {
                    WorkListInfo.RefreshLeftTree22(parentFormView.Context, parentFormView, leftTreeViewKey);
                }
                else if (_boxType == BoxType.Inbox)
                {
                    if (_msgType == MsgType.Common)
                    {
                        WorkListInfo.RefreshLeftTree23(parentFormView.Context, parentFormView, leftTreeViewKey);
                    }
                    else if (_msgType == MsgType.WF)
                    {
                        WorkListInfo.RefreshLeftTree24(parentFormView.Context, parentFormView, leftTreeViewKey);
                    }
                }
                else if (_msgType == MsgType.Common)
                {
                    WorkListInfo.RefreshLeftTree27(parentFormView.Context, parentFormView, leftTreeViewKey);
                }
                else if (_msgType == MsgType.WF)
                {
                    WorkListInfo.RefreshLeftTree127(parentFormView.Context, parentFormView, leftTreeViewKey);
                }

                // Passes the parent view to SendDynamicFormAction so the tree change made on it
                // goes out with this response.
                View.SendDynamicFormAction(parentFormView);
            }
        }

        public void OpenMessageBill(OperationStatus status, string formId, string barItemKey, string keyValue = null)
        {
            var billShowParameter = new BillShowParameter();
            // A new Guid on each call gives each opened bill its own page.
            billShowParameter.PageId = System.Guid.NewGuid().ToString();
            billShowParameter.FormId = formId;
            // New messages open without a key; other statuses load the given key when there is
            // one.
            if (status != OperationStatus.ADDNEW && keyValue != null)
            {
                billShowParameter.PKey = keyValue;
            }

            billShowParameter.Status = status;
            // Viewing opens modally; new, reply and forward windows open non-modally.
            billShowParameter.OpenStyle.ShowType = status == OperationStatus.VIEW ? ShowType.Modal : ShowType.NonModal;
            // BoxType, BarItemKey and MessageType are passed to the bill as names; MessageType
            // always carries the name of the current type.
            billShowParameter.CustomParams.Add("BoxType", _boxType.ToString());
            billShowParameter.CustomParams.Add("BarItemKey", barItemKey);
            if (_msgType == MsgType.Common)
            {
                billShowParameter.CustomParams.Add("MessageType", MsgType.Common.ToString());
            }
            else
            {
                billShowParameter.CustomParams.Add("MessageType", _msgType.ToString());
            }

            View.ShowForm(billShowParameter);
        }
    }
}
