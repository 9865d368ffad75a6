/*
 * Lists the current user's inbox, outbox or trash messages and handles the toolbar and row actions
 * on them. The box and message type are read from the open parameters in PrepareFilterParameter
 * and stored in _boxType and _msgType. Those fields then shape the query filter, the target box
 * for moves, the arguments passed to MessageHelper and the left-tree refresh branch. While rows
 * are formatted, _basReadedMsgIds is filled lazily from the service for the current page and
 * cleared in AfterGetData, so each data load starts with a fresh set.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.Assignment;
using System;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using System.Linq;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Workflow.PlugIns.Worklist;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.Web.List;
using Newtonsoft.Json;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 消息列表插件。
    /// </summary>
    public class MessageList : AbstractListPlugIn
    {
        /// <summary>
        /// 箱子类型。
        /// </summary>
        private BoxType _boxType = BoxType.Trash;

        /// <summary>
        /// 消息类型。
        /// </summary>
        private MsgType _msgType = MsgType.Common;

        /// <summary>
        /// 是否取消改变已读消息样式。
        /// </summary>
        private bool _isCancelFormat = false;

        /// <summary>
        /// 是否基础消息已读消息集合。
        /// </summary>
        private HashSet<string> _basReadedMsgIds = new HashSet<string>();

        #region Override函数
        /// <summary>
        /// 界面初始化事件。
        /// </summary>
        /// <param name="e">InitializeEventArgs的实例。</param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
        }

        /// <summary>
        /// 准备过滤条件。
        /// </summary>
        /// <param name="e"> FilterArgs的实例。</param>
        public override void PrepareFilterParameter(Core.List.PlugIn.Args.FilterArgs e)
        {
            // 只显示接收人是自己的消息

            object boxTypeObj = this.View.OpenParameter.GetCustomParameter("BoxType");
            // The explicit BoxType parameter wins; otherwise the box is inferred from the form id.
            // If neither applies, _boxType keeps its current value, which starts as Trash, so the
            // trash filter below is used.
            if (boxTypeObj != null)
            {
                // Enum.Parse throws when the parameter text does not name a BoxType member.
                _boxType = (BoxType)Enum.Parse(typeof(BoxType), boxTypeObj.ToString());
            }
            else if (this.View.OpenParameter.FormId.Equals(WFBillConst.MessageInboxBill))
            {
                _boxType = BoxType.Inbox;
            }
            else if (this.View.OpenParameter.FormId.Equals(WFBillConst.MessageOutboxBill))
            {
                _boxType = BoxType.Outbox;
            }

            string strWhere = String.Empty;

            object msgTypeObj = this.View.OpenParameter.GetCustomParameter("MessageType");
            if (msgTypeObj != null)
            {
                // As with BoxType, an explicit MessageType parameter overrides inputData, and an
                // unknown name makes Enum.Parse throw.
                _msgType = (MsgType)Enum.Parse(typeof(MsgType), msgTypeObj.ToString());
            }
            else
            {
                // 消息提示框页面传入参数。 目前传的参数是 控件属性 inputData="['Common','WF']"
                object inputObj = this.View.OpenParameter.GetCustomParameter("inputData");
                if (inputObj != null)
                {
                    // _msgType changes only when the deserialized value's string form is exactly
                    // "Common" or "WF"; any other value leaves the previous type, starting as
                    // Common.
                    string msgTypeTemp = Convert.ToString(JsonConvert.DeserializeObject(inputObj.ToString()));
                    if ("Common".Equals(msgTypeTemp)) 
                    {
                        _msgType = MsgType.Common;
                    }
                    else if ("WF".Equals(msgTypeTemp))
                    {
                        _msgType = MsgType.WF;
                    }
                }
            }
            
            // For Inbox/Outbox, only messages received by the current user are kept, narrowed by
            // type. For example, user 100 with Common gives " FReceiverId =100 and FType
            // ='Common'". WF and ReportResult share one filter that matches either type. Any other
            // message type gets the receiver condition alone.
            if (_boxType != BoxType.Trash)
            {
                strWhere = string.Format(" FReceiverId ={0}", this.Context.UserId);
                switch (_msgType)
                {
                    case MsgType.Common:
                        strWhere += string.Format(" and FType ='{0}'", MsgType.Common.ToString());
                        break;
                    case MsgType.WF:
                    case MsgType.ReportResult:
                        strWhere += string.Format(" and (FType = '{0}' or FType = '{1}')", MsgType.WF.ToString(), MsgType.ReportResult.ToString());
                        break;
                }
            }
            else
            {
                // Trash also shows messages the user sent that were moved there (FMoveFrom = '1').
                // For user 100 this gives " (FReceiverId =100 or (FMoveFrom = '1' and FSenderID
                // =100)) ".
                strWhere = string.Format(" (FReceiverId ={0} or (FMoveFrom = '1' and FSenderID ={1})) ", this.Context.UserId, this.Context.UserId);
            }
 
            e.AppendQueryFilter(strWhere);
            // Newest messages come first.
            e.AppendQueryOrderby(" FCreateTime Desc ");
        }

        /// <summary>
        /// 列表按钮点击事件。
        /// </summary>
        /// <param name="e">BarItemClickEventArgs的实例</param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            IListView listView = ((IListView)this.View);
            // Primary keys of every selected row; below they are only counted, to decide whether a
            // selection exists.
            List<string> lstPks = new List<string>();
            foreach (ListSelectedRow info in listView.SelectedRowsInfo)
            {
                lstPks.Add(info.PrimaryKeyValue);
            }

            // The key is upper-cased, so toolbar keys match regardless of case.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBRESTORE":
                    if (lstPks.Count() == 0)
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS), "");
                        return;
                    }
                    if (lstPks.Count() > 0)
                    {
                        RestoreMessage();
                    }
                    break;
                case "TBMOVETOTRASH":
                    if (lstPks.Count() == 0)
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS), "");
                        return;
                    }
                    if (lstPks.Count() > 0)
                    {
                        // Moves the selection from the box this list shows into Trash.
                        MoveMessage(_boxType, BoxType.Trash);
                    }
                    break;
                case "TBVIEWBILL":
                    if (lstPks.Count() == 0)
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS), "");
                        return;
                    }
                    if (lstPks.Count() > 0)
                    {
                        ShowBill();
                    }
                    break;
                case "TBVIEW":
                    if (lstPks.Count() == 0)
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS), "");
                        return;
                    }
                    if (lstPks.Count() > 0)
                    {
                        // Opens only the current row's message, even when several rows are
                        // selected.
                        ShowMessageBill(OperationStatus.VIEW, e.BarItemKey.ToUpper());
                    }
                    break;
                case "TBNEWMSG":
                    // A new message needs no selection; OpenSendMessageBill passes a null id when
                    // there is no current row.
                    OpenSendMessageBill(e.BarItemKey.ToUpper());
                    break;
                case "TBSREPLYMSG":
                case "TBREPLYMSG":
                case "TBREPLYMESSAGE":
                    // These three keys share one branch. After the warning there is no return, but
                    // the count check below keeps OpenSendMessageBill from running on an empty
                    // selection.
                    if (lstPks.Count() == 0)
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS), "");
                    }
                    if (lstPks.Count() > 0)
                    {
                        OpenSendMessageBill(e.BarItemKey.ToUpper());
                    }
                    break;
                case "TBREPLYMSGALL":
                    if (lstPks.Count() == 0)
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS), "");
                    }
                    if (lstPks.Count() > 0)
                    {
                        OpenSendMessageBill(e.BarItemKey.ToUpper());
                    }
                    break;
                case "TBFORWARDMSG":
                    if (lstPks.Count() == 0)
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS), "");
                    }
                    if (lstPks.Count() > 0)
                    {
                        OpenSendMessageBill(e.BarItemKey.ToUpper());
                    }
                    break;

                case "TBPASSROUNDLIST":
                    if (lstPks.Count() == 0)
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS), "");
                    }
                    // Runs even with an empty selection; ShowPassRoundList itself returns when
                    // there is no current row.
                    ShowPassRoundList();
                    break;

                case "TBDISCUSS":
                    if (lstPks.Count() == 0)
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS), "");
                    }
                    // As with pass-round, ShowDiscuss does its own check for a current row.
                    ShowDiscuss();
                    break;
            }
        }

        /// <summary>
        /// 列表双击事件，双击默认查看消息，不可编辑。
        /// </summary>
        /// <param name="e">ListRowDoubleClickArgs的实例</param>
        public override void ListRowDoubleClick(Core.List.PlugIn.Args.ListRowDoubleClickArgs e)
        {
            base.ListRowDoubleClick(e);
            // Opens the current row in view status and passes "TBNEWMSG" as the toolbar key for
            // MessageHelper.
            ShowMessageBill(OperationStatus.VIEW, "TBNEWMSG");
            // Cancelling stops the list's own double-click handling, so only the message view
            // above opens.
            e.Cancel = true;
        }

        public override void AfterDoOperation(Core.DynamicForm.PlugIn.Args.AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            switch (e.Operation.Operation.ToUpper())
            {
                case "SETTOREADED":
                case "SETTOUNREAD":
                    // 设置已读或未读之后不显示操作结果信息
                    e.OperationResult.IsShowMessage = false;
                    // Other operations keep their normal result display.
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 用户内部函数
        /// <summary>
        /// 移动消息。
        /// </summary>
        /// <param name="fromBoxType">从哪个信箱移动。</param>
        /// <param name="toBoxType">移动到哪个信箱。</param>
        private void MoveMessage(BoxType fromBoxType, BoxType toBoxType)
        {
            ListSelectedRowCollection selectRows = ((IListView)this.View).SelectedRowsInfo;
            // The same empty-selection guard is repeated here because this method does not rely on
            // the caller's check.
            if (selectRows == null || selectRows.Count == 0)
            {
                return;
            }

            // Every selected row's key is passed, so multi-row moves happen in a single service
            // call.
            MessageServiceHelper.MoveMessageBetweenBox(this.Context, selectRows.GetPrimaryKeyValues(), fromBoxType, toBoxType);
            this.View.ShowMessage(ResManager.LoadKDString("消息移动成功", "002406030017443", SubSystemType.BOS));
            // Reloads the list so moved messages disappear from this box.
            this.View.Refresh();
        }

        /// <summary>
        /// 还原消息。
        /// </summary>
        private void RestoreMessage()
        {
            ListSelectedRowCollection selectRows = ((IListView)this.View).SelectedRowsInfo;
            if (selectRows == null || selectRows.Count == 0)
            {
                return;
            }

            // Restores all selected messages in one call; the service decides where each one
            // returns to.
            MessageServiceHelper.RestoreMessageFromTrash(this.Context, selectRows.GetPrimaryKeyValues());
            this.View.ShowMessage(ResManager.LoadKDString("消息恢复成功", "002406030017446", SubSystemType.BOS));
            this.View.Refresh();
        }

        /// <summary>
        /// 打开单据。
        /// </summary>
        private void ShowBill()
        {
            ListSelectedRow currentSelectedRowInfo = ((IListView)this.View).CurrentSelectedRowInfo;
            if (currentSelectedRowInfo == null)
            {
                return;
            }

            // Loads the message record with the list's own business object type, to reach the
            // linked bill's form id, key and message type.
            DynamicObject msgObj = BusinessDataServiceHelper.LoadSingle(this.Context, currentSelectedRowInfo.PrimaryKeyValue, this.View.BillBusinessInfo.GetDynamicObjectType());
            string formId = (string)msgObj["ObjectTypeId_Id"];
            string keyValue = (string)msgObj["KeyValue"];
            // TYPE is stored as an integer and cast straight to MsgType.
            MsgType type = (MsgType)Convert.ToInt32(msgObj["TYPE"]);
            WorkflowPlugInHelper.OpenBillWindow(this.View as IDynamicFormView, formId, keyValue, type, Kingdee.BOS.Core.DynamicForm.ShowType.Default);
        }

        /// <summary>
        /// 打开消息。
        /// </summary>
        /// <param name="status">操作状态。</param>
        /// <param name="barItemKey">工具条Key。</param>
        private void ShowMessageBill(OperationStatus status, string barItemKey)
        {
            ListSelectedRow currentSelectedRowInfo = ((IListView)this.View).CurrentSelectedRowInfo;
            if (currentSelectedRowInfo == null)
            {
                return;
            }
            // Passes the box and message type along with the key, so MessageHelper can open the
            // matching message form.
            MessageHelper.ViewMessage(this.View, _boxType, _msgType, barItemKey, currentSelectedRowInfo.PrimaryKeyValue);
        }
        #endregion

        #region 设置消息已读、未读功能，刷新左侧面板
        /// <summary>
        /// 绑定数据成功后执行。
        /// </summary>
        /// <param name="e">事件调用者参数。</param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Updates the parent form's left tree after each bind, using the current
            // _boxType/_msgType.
            RefreshLeftTree();
            // Defaults to false, so read-status relabelling in FormatCellValue stays on unless the
            // opener asks to turn it off.
            _isCancelFormat = ObjectUtils.Object2Bool(this.View.OpenParameter.GetCustomParameter("IsCancelFormatCellValue_BaseReaded"), false);
        }

        /// <summary>
        /// 设置单元格值之前事件。
        /// </summary>
        /// <param name="args">设置单元格事件参数。</param>
        public override void FormatCellValue(Core.List.PlugIn.Args.FormatCellValueArgs args)
        {
            base.FormatCellValue(args);
            // When the opener turns relabelling off, cells keep their stored status text and no
            // service call is made.
            if (_isCancelFormat)
            {
                return;
            }
            
            // Runs once per data load: after the first cell fills the set (at least with the " "
            // placeholder), later cells skip the service call until AfterGetData clears it.
            if (ListUtils.IsEmpty(_basReadedMsgIds)) 
            {
                GetBasReadedMsgIds();
            }

            // Only the FStatus column is changed, and only when its raw value is Unread. The
            // underlying value stays the same; only the displayed text becomes the localized
            // "read" label.
            if (StringUtils.EqualsIgnoreCase(args.Header.Key, "FStatus") && ObjectUtils.Object2Int(args.Value, 0) == (int)WFMessageStatus.Unread)
            {
                string msgId = ObjectUtils.Object2String(args.DataRow["FMESSAGEID"]);
                if (_basReadedMsgIds.Contains(msgId))
                {
                    args.FormateValue = ResManager.LoadKDString("已读", "00215573030035216", SubSystemType.BOS);
                }
            }
        }

        /// <summary>
        /// 取数据之后 清空基础消息已读消息ID集合。
        /// </summary>
        public override void AfterGetData()
        {
            base.AfterGetData();
            // Clearing the set, including the placeholder, makes the next FormatCellValue call
            // query again for the newly loaded page.
            if (!ListUtils.IsEmpty(_basReadedMsgIds))
            {
                _basReadedMsgIds.Clear();
            }
        }

        /// <summary>
        /// 获取基础消息已读消息ID集合，即 基础消息为已读 而 对应工作流消息为未读的消息。
        /// </summary>
        private void GetBasReadedMsgIds()
        {
            // Rebuilds the set from scratch for the current page only.
            _basReadedMsgIds.Clear();
            ListView listView = this.View as ListView;
            // Needs the concrete ListView for CurrentPageRowsInfo. Otherwise, or on an empty page,
            // only the placeholder is added.
            if (listView != null && !ListUtils.IsEmpty(listView.CurrentPageRowsInfo))
            {
                List<string> unreadPks = new List<string>();
                foreach (ListSelectedRow row in listView.CurrentPageRowsInfo)
                {
                    // Only rows whose FSTATUS is Unread are sent to the service, because read rows
                    // never need relabelling.
                    if (ObjectUtils.Object2Int(row.DataRow["FSTATUS"], 0) == (int)WFMessageStatus.Unread)
                    {
                        unreadPks.Add(row.PrimaryKeyValue);
                    }
                }

                // 获取基础消息已读消息ID集合，并更新对应工作流消息为已读
                List<string> basReadedMsgIds = MessageServiceHelper.GetReadedMsgIdInBaseMsgAndUpdateWfMsg(this.Context, unreadPks);
                // Merged into the field that FormatCellValue checks for each status cell.
                basReadedMsgIds.ForEach(x => _basReadedMsgIds.Add(x));
            }

            // 添加无重复元素的对象，用于后续做判断
            if (ListUtils.IsEmpty(_basReadedMsgIds))
            {
                // The single-space entry keeps the set non-empty when nothing matched, so
                // FormatCellValue does not query again for every cell. It never equals a real
                // message id lookup result in practice only if ids are non-blank.
                _basReadedMsgIds.Add(" ");
            }
        }

        /// <summary>
        /// 刷新左侧面板。
        /// </summary>
        private void RefreshLeftTree()
        {
            // Without a parent form there is no tree to refresh, so nothing is sent.
            if (this.View.ParentFormView == null)
            {
                return;
            }

            IDynamicFormView parentView = this.View.ParentFormView;
            // The tree control key comes from the UpdateLeftTreeId parameter and defaults to
            // "FTreeView" when blank.
            string leftTreeId = Convert.ToString(this.View.OpenParameter.GetCustomParameter("UpdateLeftTreeId"));
            if (string.IsNullOrWhiteSpace(leftTreeId))
            {
                leftTreeId = "FTreeView";
            }

            // The refresh call depends on box and type. Trash uses one call for all types. Inbox
            // and the remaining boxes (such as Outbox) branch on Common or WF. Any other type
            // makes no tree call, but the action is still sent.
            if (_boxType == BoxType.Trash)
            {
                WorkListInfo.RefreshLeftTree22(parentView.Context, parentView, leftTreeId);
            }
            else if (_boxType == BoxType.Inbox)
            {
                if (_msgType == MsgType.Common)
                {
                    WorkListInfo.RefreshLeftTree23(parentView.Context, parentView, leftTreeId);
                }
                else if (_msgType == MsgType.WF)
                {
                    WorkListInfo.RefreshLeftTree24(parentView.Context, parentView, leftTreeId);
                }
            }
            else if (_msgType == MsgType.Common)
            {
                WorkListInfo.RefreshLeftTree27(parentView.Context, parentView, leftTreeId);
            }
            else if (_msgType == MsgType.WF)
            {
                WorkListInfo.RefreshLeftTree127(parentView.Context, parentView, leftTreeId);
            }

            // Pushes the parent view's pending updates, such as the tree refresh, from this list
            // view.
            this.View.SendDynamicFormAction(parentView);
        }
        #endregion

        /// <summary>
        /// 打开发送消息单据。
        /// </summary>
        /// <param name="barItemKey">工具栏按钮的标识符。</param>
        public void OpenSendMessageBill(string barItemKey)
        {
            ListSelectedRow currentSelectedRowInfo = ((IListView)this.View).CurrentSelectedRowInfo;
            // id stays null when no row is current, which lets a new message open without a source
            // message.
            string id = null;
            if (currentSelectedRowInfo != null)
            {
                id = currentSelectedRowInfo.PrimaryKeyValue;
            }
            // Public so other code can open the send form with the same box and type context.
            MessageHelper.SendMessage(this.View, _boxType, _msgType, barItemKey, id);
        }

        /// <summary>
        /// 打开消息传阅记录列表界面。
        /// </summary>
        private void ShowPassRoundList()
        {
            ListSelectedRow currentSelectedRowInfo = ((IListView)this.View).CurrentSelectedRowInfo;
            if (currentSelectedRowInfo == null)
            {
                return;
            }

            string messageId = currentSelectedRowInfo.PrimaryKeyValue;
            // A null result means the message has no pass-round record; in that case only an info
            // message is shown.
            PassRoundMessage passRoundRecord = PassRoundServiceHelper.LoadPassRoundMessage(this.Context, messageId);
            string content;
            if (passRoundRecord == null)
            {
                content = ResManager.LoadKDString("所选消息非传阅消息，无关联的传阅记录！", "002406030026748", SubSystemType.BOS);
                this.View.ShowMessage(content);
                return;
            }

            // Opens the pass-round records form as a child of this page and hands it the message
            // id through the "messageid" parameter.
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "WF_PassRoundRecords";
            param.ParentPageId = this.View.PageId;
            param.CustomParams.Add("messageid", messageId);

            this.View.ShowForm(param);
        }

        /// <summary>
        /// 讨论
        /// </summary>
        private void ShowDiscuss()
        {
            ListSelectedRow currentSelectedRowInfo = ((IListView)this.View).CurrentSelectedRowInfo;
            if (currentSelectedRowInfo == null)
            {
                return;
            }
            DynamicObject msgObj = BusinessDataServiceHelper.LoadSingle(this.Context, currentSelectedRowInfo.PrimaryKeyValue, this.View.BillBusinessInfo.GetDynamicObjectType());
            // A missing message or a missing FProcInstId property both give an empty process id.
            string procId = msgObj != null && msgObj.Contains("FProcInstId") ? ObjectUtils.Object2String(msgObj["FProcInstId"]) : string.Empty;
            // Only messages tied to a workflow process instance can open the discussion list;
            // otherwise the user sees an explanatory message.
            if (!StringUtils.IsEmpty(procId))
            {
                DynamicFormShowParameter param = WorkflowPlugInHelper.GetShowParameterDiscussList(this.View, procId);
                this.View.ShowForm(param);
            }
            else
            {
                String strMsg = ResManager.LoadKDString("仅流程审批过程中产生的消息，可以进行反馈。", "002406000008741", SubSystemType.BOS);
                this.View.ShowMessage(strMsg);
            }
        }
    }
}
