/*
 * Drives the mobile form that sends a workflow pass round from a task or from an existing message.
 * OnInitialize reads the task id, message id and pass-round type from the open parameters.
 * AfterBindData then fills the default title and content from the task's first receiver or from
 * the source message. Receivers come from a contact selector, or from the message sender on a
 * reply, and are added as list rows. _addReceiverList holds the user ids actually sent and is kept
 * in step with row selection by select-all, row double-click and the selector callback. On submit
 * DoPassRound validates the inputs and calls PassRoundServiceHelper.StartPassRound.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 工作流传阅处理动态表单插件
    /// </summary>
    [Description("工作流移动传阅处理界面插件7.2")]
    public class XWFPassRoundEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// Task id from the "assignid" parameter; stays empty when not supplied, and is sent both
        /// to the service and to the contact selector.
        /// </summary>
        private string _assignId = string.Empty;
        /// <summary>
        /// Source message id; when empty, defaults come from the task, otherwise from this message.
        /// </summary>
        private string _messageId = string.Empty;
        /// <summary>
        /// Compared with PassRoundType.Reply.ToString(); any other value, including empty, is
        /// handled as an ordinary pass round.
        /// </summary>
        private string _passRoundType = string.Empty;
        /// <summary>
        /// User ids to send to; every add checks Contains first, so it holds no duplicates.
        /// DoPassRound assigns this same list instance to ReceiverIds.
        /// </summary>
        private readonly List<long> _addReceiverList = new List<long>();

        /// <summary>
        /// Each parameter overrides its field only when present, so missing ones leave empty
        /// strings. InitSendtype runs here so the combo items exist before AfterBindData selects
        /// "Mobile".
        /// </summary>
        public override void OnInitialize(Core.DynamicForm.PlugIn.Args.InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // 初始化,打开页面前
            // 任务Id
            object customParameter = e.Paramter.GetCustomParameter("assignid");
            if (customParameter != null)
            {
                _assignId = Convert.ToString(customParameter);
            }
            // 消息Id
            object customParameter2 = e.Paramter.GetCustomParameter("messageid");
            if (customParameter2 != null)
            {
                _messageId = Convert.ToString(customParameter2);
            }
            // 操作类型
            object customParameter3 = e.Paramter.GetCustomParameter("passroundtype");
            if (customParameter3 != null)
            {
                _passRoundType = Convert.ToString(customParameter3);
            }
            // 初始化通知方式
            InitSendtype();
        }

        public override void AfterBindData(EventArgs e)
        {
            // 数据绑定后
            base.AfterBindData(e);
            // 默认标题
            string title = string.Empty;
            // 默认内容
            string content = string.Empty;
            // 默认隐藏接收人
            (View.GetControl("FReceiverIdsEntityLayout")).SetCustomPropertyValue("visible", false);

            // messageid没有传时，默认显示任务标题
            if (StringUtils.IsEmpty(_messageId))
            {
                if (!StringUtils.IsEmpty(_assignId))
                {
                    // Loads the task by id; only the first loaded object is used below.
                    var dynObjects = BusinessDataServiceHelper.Load(Context, new object[] { _assignId }, Assign.AssignItemType);
                    if (dynObjects.Length == 0)
                    {
                        dynObjects = BusinessDataServiceHelper.Load(Context, new object[] { _assignId }, Assign.AssignItemType);
                    }
                    if (dynObjects.Length > 0)
                    {
                        Assign assign = new Assign(dynObjects[0]);
                        // Receivers[0] requires the loaded task to have at least one receiver;
                        // only that receiver's title and content become the defaults.
                        Receiver receiver = assign.Receivers[0];
                        title = ResManager.LoadKDString("传阅：", "002406030026746", SubSystemType.WF) + receiver.Title;
                        content = receiver.Content;
                    }
                }
            }
            else
            {
                Message message = (Message)BusinessDataServiceHelper.LoadSingle(Context, _messageId, Message.MessageDynamicObjectType);
                if (message != null)
                {
                    // A reply presets the original sender as the only receiver, which also shows
                    // the receiver list and hides the add link.
                    if (_passRoundType == MobWorkflowBillDetailProvider.PassRoundType.Reply.ToString())
                    {
                        title = ResManager.LoadKDString("回复传阅：", "002406030026744", SubSystemType.WF) + message.Title;
                        // 如果是回复传阅，则默认接收人为该消息的发送人
                        InitReceiver(Context, message.SenderId);
                    }
                    else
                    {
                        title = ResManager.LoadKDString("传阅：", "002406030026746", SubSystemType.WF) + message.Title;
                    }
                    content = message.Content;
                }
            }

            // 如果是消息发送，识别不了前台发送来的富文本内容，先做一个特殊的处理
            if (!string.IsNullOrEmpty(content.ToString()))
            {
                // Non-empty content is placed under a blank first line and a separator label, so
                // the user types above the quoted original, e.g. "Agree" becomes " ", a line
                // break, the separator, a line break, then "Agree".
                content = " " + Environment.NewLine + ResManager.LoadKDString("------消息原文------", "002406030017437", SubSystemType.WF) + Environment.NewLine + content;
            }

            // Each value is set on the model and then pushed to the client with UpdateView.
            this.Model.SetValue("FTitle", title);
            this.Model.SetValue("FContent", content);
            View.UpdateView("FTitle");
            View.UpdateView("FContent");
            // "Mobile" must match a value added by InitSendtype for the combo to show it.
            this.Model.SetValue("FSendType", "Mobile");
            View.UpdateView("FSendType");

            LoadHtmlTemplate();
        }

        /// <summary>
        /// 加载移动端模板
        /// </summary>
        private void LoadHtmlTemplate()
        {
            // 设置动态加载布局样式
            View.SetActivePageClassName("kd-mob-xwf-approval-wrap");
            View.SetActivePageClassName("kd-mob-xwf-listfilter");
            View.SetControlCustomProperty("FTABMENUFIELD", "className", "kd-mob-xwf-bottom-menu-wrap approval");
            // 加载自定义模板
            View.AddHtmlFragments("../mobile/template/wf/xwfBatchEditTpl.html", "");
            View.SetControlCustomProperty("FRECEIVERIDSENTITYLAYOUT", "className", "kd-mob-xwf-approval-list-wrap");
        }


        /// <summary>
        /// Builds the three notification choices Mail, Message and Mobile. DoPassRound maps the
        /// chosen value to send flags by substring, so these values and those checks must change
        /// together.
        /// </summary>
        private void InitSendtype()
        {
            var fieldCtl = View.GetControl<ComboFieldEditor>("FSendType");
            List<EnumItem> enumItems = new List<EnumItem>();
            EnumItem mailItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
            mailItem.EnumId = "Mail";
            mailItem.Value = "Mail";
            mailItem.Caption = new LocaleValue(ResManager.LoadKDString("邮件通知", "00215573030033242", SubSystemType.WF));
            enumItems.Add(mailItem);
            EnumItem messageItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
            messageItem.EnumId = "Message";
            messageItem.Value = "Message";
            messageItem.Caption = new LocaleValue(ResManager.LoadKDString("第三方消息通知", "00215573030049720", SubSystemType.WF));
            enumItems.Add(messageItem);
            EnumItem mobileItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
            mobileItem.EnumId = "Mobile";
            mobileItem.Value = "Mobile";
            mobileItem.Caption = new LocaleValue(ResManager.LoadKDString("移动端通知", "00215573030034186", SubSystemType.WF));
            enumItems.Add(mobileItem);
            fieldCtl.SetComboItems(enumItems);
        }

        /// <summary>
        /// Resolves the user's name from the id, loads the user by that name, and builds a JSON
        /// item with the same id, name and account keys the contact selector returns, so
        /// AddHandlerRow can add it.
        /// </summary>
        private void InitReceiver(Context ctx, long userId)
        {
            // 设置处理人
            string username = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetUserName(Context, userId);
            User user = UserServiceHelper.GetUser(ctx, username);
            JSONObject item = new JSONObject();
            item["id"] = user.UserID;
            item["name"] = user.UserName;
            item["account"] = user.UserAccount;
            List<int> rows = new List<int>();
            AddHandlerRow(item, ref rows);

            View.GetControl<MobileListViewControl>("FReceiverIdsEntity").SetSelectRows(rows.ToArray());
            // The list height is 30 per entry row, e.g. 3 rows give 90.
            View.GetControl("FReceiverIdsEntity").SetCustomPropertyValue("height", this.Model.GetEntryRowCount("FReceiverIdsEntity") * 30);
            View.UpdateView("FReceiverIdsEntity");
            (View.GetControl("FReceiverIdsEntityLayout")).SetCustomPropertyValue("visible", true);
            (View.GetControl("FToAddLayout")).SetCustomPropertyValue("visible", false);
        }
        /// <summary>
        /// 数据属性变化后
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Checking FCheckAll selects every receiver row, and unchecking it clears every
            // selection.
            if (e.Field.Key.EqualsIgnoreCase("FCheckAll"))
            {
                if ((bool)this.Model.GetValue("FCheckAll"))
                    SetSelectAll();
                else
                    CancelSelectAll();
            }
        }

        /// <summary>
        /// Selects every entry row and adds each row's FUserId to the receivers, skipping ids
        /// already present; long.Parse throws if a row's FUserId is not numeric.
        /// </summary>
        private void SetSelectAll()
        {
            List<int> rows = new List<int>();
            for (int i = 0; i < this.Model.GetEntryRowCount("FReceiverIdsEntity"); i++)
            {
                rows.Add(i);
                string userIdStr = this.Model.GetValue("FUserId",i).ToString();
                long userId = long.Parse(userIdStr);
                if (!_addReceiverList.Contains(userId))
                {
                    _addReceiverList.Add(userId);
                }
            }

            View.GetControl<MobileListViewControl>("FReceiverIdsEntity").SetSelectRows(rows.ToArray());
            View.UpdateView("FReceiverIdsEntity");
        }

        /// <summary>
        /// Clears the receivers and the row selection but keeps the entry rows, so submitting now
        /// stops at the add-receiver notice until rows are selected again.
        /// </summary>
        private void CancelSelectAll()
        {
            _addReceiverList.Clear();
            List<int> rows = new List<int>();
            View.GetControl<MobileListViewControl>("FReceiverIdsEntity").SetSelectRows(rows.ToArray());
            View.UpdateView("FReceiverIdsEntity");
          
        }

        /// <summary>
        /// 分录双击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            // Reads the selection after the client has toggled the row. The event row is treated
            // as one-based, e.g. double-clicking the second row gives e.Row 2 and index 1. If that
            // index is now selected its user is added, otherwise removed.
            base.EntityRowDoubleClick(e);
            int[] rows = View.GetControl<MobileListViewControl>("FReceiverIdsEntity").GetSelectedRows();
            List<int> list = rows.ToList();

            string userIdStr = this.Model.GetValue("FUserId", e.Row-1).ToString();
            long userId = long.Parse(userIdStr);
            if (list.Contains((e.Row - 1)))
            {
                if (!_addReceiverList.Contains(userId))
                {
                    _addReceiverList.Add(userId);
                }
            }
            else
            {
                _addReceiverList.Remove(userId);
            }

        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Keys are upper-cased, so button keys match regardless of case.
            switch (e.Key.ToUpper())
            {
                case "SUBMIT":
                    DoPassRound();
                    break;
                case "CANCEL":
                    // Cancel returns "Detail" to the parent and closes, the same as the "back"
                    // answer in AfterMobileClientRequest.
                    View.ReturnToParentWindow("Detail");
                    View.Close();
                    break;
            }
        }

        /// <summary>
        /// Checks title, content, receivers and send type in that order; the first failing check
        /// shows a notice and nothing is sent.
        /// </summary>
        private void DoPassRound()
        {
            string title = Convert.ToString(this.Model.GetValue("FTitle"));
            string content = Convert.ToString(this.Model.GetValue("FContent"));
            string sendtype = Convert.ToString(this.Model.GetValue("FSendType"));
            if (string.IsNullOrWhiteSpace(title))
            {
                View.ShowMessage(ResManager.LoadKDString("请填写主题！", "00215573030033244", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            if (string.IsNullOrWhiteSpace(content))
            {
                View.ShowMessage(ResManager.LoadKDString("请填写内容！", "00215573030033245", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            if (_addReceiverList.Count == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("请添加处理人！", "00215573030033246", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            if (string.IsNullOrWhiteSpace(sendtype))
            {
                View.ShowMessage(ResManager.LoadKDString("请选择通知方式！", "00215573030033247", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }

            PassRoundMessageArgs passRoundMessageArgs = new PassRoundMessageArgs();
            passRoundMessageArgs.Title = title;
            passRoundMessageArgs.Content = StringUtils.IsEmpty(content) ? string.Empty : content;
            passRoundMessageArgs.ReceiverIds = _addReceiverList;
            // Flags are set by substring, so the single combo value "Mobile" sets only
            // SendXunTong.
            passRoundMessageArgs.SendMail = sendtype.Contains("Mail");
            passRoundMessageArgs.SendSMS = sendtype.Contains("Message");
            passRoundMessageArgs.SendXunTong = sendtype.Contains("Mobile");

            //构建参数
            PassRoundServiceArgs myArgs = new PassRoundServiceArgs();
            myArgs.AssignId = _assignId;
            myArgs.SrcMessageId = _messageId;
            myArgs.PassRoundMessage = passRoundMessageArgs;

            //调用服务接口
            var result = PassRoundServiceHelper.StartPassRound(this.Context, myArgs);
            // On success the client shows a result layer whose action is "autoback"; on failure
            // the service's error message is shown as a warning.
            if (result.IsSuccess)
            {
                JSONObject imgjson = new JSONObject();
                imgjson.Put("imgurl", "wf_submitsuccess.png");
                imgjson.Put("title", ResManager.LoadKDString("处理完成", "0025667000008890", SubSystemType.WF));
                imgjson.Put("desc", ResManager.LoadKDString("返回详情", "00215573030032773", SubSystemType.WF));
                imgjson.Put("action", "autoback");
                View.InvokeMobileClientJsMethod("MOB_XWFBatchApprovalTpl.showLayer", imgjson);
            }
            else
            {
                View.ShowWarnningMessage(result.ErrorMessage);
            }
        }

        public override void AfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
            // Only a "showLayer" request whose value is "back" returns to the parent and closes;
            // other keys and values are ignored.
            if (e.Key == "showLayer")
            {
                string action = Convert.ToString(e.Value);
                if(action== "back")
                {
                    View.ReturnToParentWindow("Detail");
                    View.Close();
                }
            }

        }

        //点击label控件响应事件
        public override void LabelClick(LabelClickEventArgs e)
        {
            if (e.Key.EqualsIgnoreCase("FToAdd"))
            {
                AddHandler();
            }
        }

        private void AddHandler()
        {
            // Opens the contact selector in multi-select mode with the task id; SetHandler
            // receives its result.
            var param = new MobileShowParameter
            {
                FormId = "MOB_SelectContact",
            };
            param.CustomParams.Add("IsMultiSelect", "true");
            param.CustomParams.Add("AssignId", _assignId);
            param.CustomParams.Add("UserSelectType", Convert.ToString(4));
            View.ShowForm(param, SetHandler);

        }

        private void SetHandler(FormResult result)
        {
            // A null result leaves the receivers unchanged.
            if (result.ReturnData == null)
            {
                return;
            }
            // The "Clear" answer removes every receiver id and every entry row, and hides the
            // list.
            if (StringUtils.EqualsIgnoreCase(result.ReturnData.ToString(), "Clear"))
            {
                _addReceiverList.Clear();
                View.Model.DeleteEntryData("FReceiverIdsEntity");
                View.UpdateView("FReceiverIdsEntity");
                (View.GetControl("FReceiverIdsEntityLayout")).SetCustomPropertyValue("visible", false);
                return;
            }
            (View.GetControl("FReceiverIdsEntityLayout")).SetCustomPropertyValue("visible", true);
            var info = result.ReturnData as JSONObject;
            if (info == null) return;

            var selectedItems = new List<JSONObject>();
            info.TryGetValue("selectedList",  null, out selectedItems);
            if (selectedItems == null || selectedItems.Count < 1)
            {
                return;
            }
            // Rows already selected stay selected and rows added for new contacts are appended, so
            // earlier choices survive a second selector visit.
            int[] rows = View.GetControl<MobileListViewControl>("FReceiverIdsEntity").GetSelectedRows();
            List<int> list = rows.ToList();
            foreach (var item in selectedItems)
            {
                AddHandlerRow(item,ref list);
            }
            View.GetControl<MobileListViewControl>("FReceiverIdsEntity").SetSelectRows(list.ToArray());
            View.GetControl("FReceiverIdsEntity").SetCustomPropertyValue("height", this.Model.GetEntryRowCount("FReceiverIdsEntity") * 30);
            View.UpdateView("FReceiverIdsEntity");

        }

        /// <summary>
        /// Adds one receiver row from an item with "id", "name" and "account". Items without "id"
        /// are skipped, and an id already in _addReceiverList is skipped so picking a contact twice
        /// adds one row. The new row's index is the row count before creation, e.g. with 2 rows it
        /// is 2, and that index is appended to selRows.
        /// </summary>
        private void AddHandlerRow(JSONObject item, ref List<int> selRows)
        {
            string id;
            if (!item.TryGetValue("id", string.Empty, out id)) return;
            string name;
            item.TryGetValue("name", string.Empty, out name);
            string userAccount;
            item.TryGetValue("account", string.Empty, out userAccount);
            long userId = long.Parse(id);
            if (_addReceiverList.Contains(userId))
                return;
            _addReceiverList.Add(userId);
            int row = this.Model.GetEntryRowCount("FReceiverIdsEntity");
            this.Model.CreateNewEntryRow("FReceiverIdsEntity");
            this.Model.SetValue("FUserAccount", userAccount, row);
            this.Model.SetValue("FName", name, row);
            this.Model.SetValue("FUserId", id, row);
            selRows.Add(row);

        }

    }
}
