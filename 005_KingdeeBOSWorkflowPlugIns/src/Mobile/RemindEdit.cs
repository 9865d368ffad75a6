/*
 * Runs a mobile page that sends a reminder about one workflow process instance to the people who
 * have not yet handled its tasks. OnInitialize reads the InstId parameter and loads the unhandled
 * receivers into reminderSet. It then fills the node and send-type combo items. AfterCreateNewData
 * and DataChanged read reminderSet to fill the handler, title and remarks for the chosen node. The
 * Submit button calls SendMessage, which sends the message and records it. OnInitialize must run
 * first, because every later handler reads the reminderSet it fills.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Contracts.Repositories;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Mobile.PlugIn;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    [HotUpdate]
    [Description("工作流移动催办界面插件")]
    public class RemindEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// Builds reminderSet from the receiver rows returned for _instId, then sets the combo
        /// items for FNode and FSendType. If InstId is not passed, _instId stays "" and the query
        /// is made with an array holding one empty string.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // The null check comes first because ToString on a missing parameter would throw.
            if (e.Paramter.GetCustomParameter("InstId") != null)
                this._instId = e.Paramter.GetCustomParameter("InstId").ToString();

            string[] array = new string[] { this._instId };

            // Each returned row carries an assignment, an activity instance with its name, and one
            // receiver with the title and content used later.
            DynamicObjectCollection procInstSet = Kingdee.BOS.Workflow.ServiceHelper.AssignmentServiceHelper.GetUnhandledReceiversByProcInst(this.Context, (IEnumerable<string>)array);
            
            foreach (DynamicObject row in procInstSet)
            {
                string procInstId = Convert.ToString(row["fprocinstid"]);
                string assignId = Convert.ToString(row["fassignid"]);
                string actinstId = Convert.ToString(row["factinstid"]);
                string actname = Convert.ToString(row["factname"]);
                Receiver receiver = new Receiver()
                {
                    ReceiverId = Convert.ToInt64(row["freceiverid"]),
                    Id = Convert.ToString(row["FName"]),
                    Title = Convert.ToString(row["ftitle"]),
                    Content = Convert.ToString(row["fcontent"])
                };
                // Only rows whose process instance id equals _instId are added, so any row for
                // another instance is dropped.
                if (this._instId == procInstId)
                {
                    // The structures filled here (ActInsts, AssignActInsts, AssignReceivers) are
                    // what InitNode, GetReceiverByActinst and SendMessage read later.
                    this.reminderSet.CreateProcInstInfo(procInstId, assignId, actinstId, actname, receiver);
                }
            }

            // The FNode items are set here, before AfterCreateNewData selects a value in FNode.
            this.InitNode(this.reminderSet);
            this.InitSendtype();
        }

        //界面刷新结束后会触发，类似PC端afterBindData,用来加载我们的自定义html模板
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.LoadHtmlTemplate();
        }

        //移动端模板加载（注意插件入参与tpl的一致性，不一致会导致逻辑解析存在问题）
        void LoadHtmlTemplate()
        {
            // These class names and the FTABMENUFIELD class must match the selectors used by the
            // HTML template added below.
            this.View.SetActivePageClassName("kd-mob-xwf-remind-wrap");
            View.SetActivePageClassName("kd-mob-xwf-listfilter");
            View.SetControlCustomProperty("FTABMENUFIELD", "className", "kd-mob-xwf-bottom-menu-wrap approval");
            View.AddHtmlFragments("../mobile/template/wf/xwfBatchEditTpl.html", string.Empty);
        }

        /// <summary>
        /// Adds one combo item for each assignment of each process instance. The caption is the
        /// activity name looked up in ActInsts by the activity instance id. The value is that
        /// activity instance id, which DataChanged later passes to GetReceiverByActinst.
        /// </summary>
        void InitNode(ReminderProcInstSet reminderSet)
        {
            ComboFieldEditor fNode = this.View.GetControl<ComboFieldEditor>("FNode");
            List<EnumItem> noteItem = new List<EnumItem>();
            foreach (ProcInstInfo procInst in reminderSet.ReminderProcInst)
            {
                foreach (var assignActInsts in procInst.AssignActInsts)
                {
                    string key = assignActInsts.Key;//任务id
                    string actinstIds = assignActInsts.Value;
                    EnumItem item = new EnumItem()
                    {
                        Caption = procInst.ActInsts[actinstIds],
                        Value = assignActInsts.Value
                    };
                    noteItem.Add(item);
                }
            }
            fNode.SetComboItems(noteItem);
        }

        /// <summary>
        /// Adds one combo item per receiver, with the FName text as the caption and the numeric
        /// ReceiverId as the value. It then selects all of them by joining the values with commas.
        /// For example, receivers 1001 and 1002 give FHandler "1001,1002", which SendMessage splits
        /// on ','.
        /// </summary>
        void InitHandler(HashSet<Receiver> receivers)
        {
            ComboFieldEditor fHandler = this.View.GetControl<ComboFieldEditor>("FHandler");
            List<EnumItem> receiverItem = new List<EnumItem>();
            List<string> ids = new List<string>();
            string receiverId;
            string id;
            EnumItem item;
            foreach (Receiver receiver in receivers)
            {
                receiverId = receiver.ReceiverId.ToString();
                id = receiver.Id;
                item = new EnumItem()
                {
                    Caption = new LocaleValue(id),
                    Value = receiverId
                };
                receiverItem.Add(item);
                ids.Add(item.Value);
            }
            fHandler.SetComboItems(receiverItem);
            this.Model.SetValue("FHandler", string.Join(",", ids));

        }

        /// <summary>
        /// Defines three fixed send types. Their values Mail, Message and Mobile are matched by
        /// substring in SendMessage to set the send flags.
        /// </summary>
        void InitSendtype()
        {
            ComboFieldEditor fSendtype = this.View.GetControl<ComboFieldEditor>("FSendType");
            List<EnumItem> sendTypeItem = new List<EnumItem>();
            EnumItem mail = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
            mail.EnumId = "Mail";
            mail.Value = "Mail";
            mail.Caption = new LocaleValue(ResManager.LoadKDString("邮件催办", "00215573030032774", SubSystemType.WF));
            sendTypeItem.Add(mail);
            EnumItem sms = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
            sms.EnumId = "Message";
            sms.Value = "Message";
            sms.Caption = new LocaleValue(ResManager.LoadKDString("第三方消息催办", "00215573030049733", SubSystemType.WF));
            sendTypeItem.Add(sms);
            EnumItem mobile = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
            mobile.EnumId = "Mobile";
            mobile.Value = "Mobile";
            mobile.Caption = new LocaleValue(ResManager.LoadKDString("移动端催办", "00215573030034187", SubSystemType.WF));
            sendTypeItem.Add(mobile);
            fSendtype.SetComboItems(sendTypeItem);
        }

        /// <summary>
        /// Preselects the first node and fills the handler, title and remarks from one of its
        /// receivers. The remark prefix names the current user as the sender of the reminder.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);

            string title = "";
            string remark = string.Format(ResManager.LoadKDString("催办人：{0},", "002406030033158", SubSystemType.WF), this.View.Context.UserName);

            //下达任务的环节，可能不存在（环节已办结，或流程中所有相关任务已经高结）
            if (this.reminderSet.ReminderProcInst.Count == 0) return;
            // Takes the first activity instance id of the first process instance; indexing [0]
            // requires that ActInsts holds at least one entry. When the set is empty, the method
            // has already returned before this line, so FTitle is never set.
            string actinstId = this.reminderSet.ReminderProcInst[0].ActInsts.Keys.ToArray()[0];//取第一个环节，后续默认选中
            this.Model.SetValue("FNode", actinstId);
            HashSet<Receiver> receivers = this.reminderSet.GetReceiverByActinst(actinstId);
            if (receivers != null && receivers.Count > 0)
            {
                Receiver receiver = null;
                // Enumerating a HashSet and breaking at once takes one arbitrary receiver, because
                // HashSet order is unspecified. That receiver supplies the title and content.
                foreach (Receiver item in receivers)
                {
                    receiver = item;
                    break;
                }
                if (receiver != null)
                {
                    title = $"{this.strTitle}：[{receiver.Title}]";
                    // Converts CRLF to LF so the mobile field shows single line breaks; a null or
                    // empty content is left unchanged.
                    receiver.Content = !string.IsNullOrEmpty(receiver.Content) ? receiver.Content.Replace("\r\n", "\n") : receiver.Content;
                    this.Model.SetValue("FRemarks", remark + receiver.Content);
                }
                // Runs only when the node has receivers, so FHandler stays empty otherwise and
                // SendMessage will then ask for a handler.
                InitHandler(receivers);
            }
            title = !string.IsNullOrEmpty(title) ? title.Replace("\r\n", "\n") : title;
            this.Model.SetValue("FTitle", title);
        }

        /// <summary>
        /// When the node changes, rebuilds the handler items and selects all of them, then rewrites
        /// the title and remarks from one receiver of the new node. UpdateView pushes these three
        /// fields to the client. The content is not CRLF-normalised here, unlike in
        /// AfterCreateNewData.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            if (e.Field.Key == "FNode")
            {
                string actinstId = Convert.ToString(e.NewValue);
                HashSet<Receiver> receivers = this.reminderSet.GetReceiverByActinst(actinstId);
                this.InitHandler(receivers);
                Receiver receiver = null;
                foreach (Receiver item in receivers)
                {
                    receiver = item;
                    break;
                }
                if (receiver != null)
                {
                    string title = $"{this.strTitle}：[{receiver.Title}]";
                    this.Model.SetValue("FTitle", title);
                    string remark = string.Format(ResManager.LoadKDString("催办人：{0},", "002406030033158", SubSystemType.WF), this.View.Context.UserName);
                    this.Model.SetValue("FRemarks", remark + receiver.Content);
                    this.View.UpdateView("FHandler");
                    this.View.UpdateView("FTitle");
                    this.View.UpdateView("FRemarks");
                }
            }
        }


        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // ToUpper makes the button key match regardless of case. Cancel passes "Detail" back
            // to the parent before closing.
            switch (e.Key.ToUpper())
            {
                case "SUBMIT":
                    SendMessage();
                    break;
                case "CANCEL":
                    this.View.ReturnToParentWindow("Detail");
                    this.View.Close();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The success layer opened at the end of SendMessage is shown through a showLayer JS
        /// method. When the client reports "back" for it, this handler returns to the detail page
        /// the same way Cancel does.
        /// </summary>
        public override void AfterMobileClientRequest(MobileClientRequestEventArgs e)//js需要与App进行交互时触发
        {
            if (e.Key == "showLayer" && Convert.ToString(e.Value) == "back")//底部弹框返回时，回到前一个页面
            {
                this.View.ReturnToParentWindow("Detail");
                this.View.Close();
            }
        }

        /// <summary>
        /// Checks the handler, then the title, then the send type; it shows the first missing one
        /// and stops before anything is sent.
        /// </summary>
        void SendMessage()
        {
            //收件人
            string receiverIds = Convert.ToString(this.Model.GetValue("FHandler"));
            string msgTitle = Convert.ToString(this.Model.GetValue("FTitle"));
            string msgRemark = Convert.ToString(this.Model.GetValue("FRemarks"));
            string sendType = Convert.ToString(this.Model.GetValue("FSendType"));//邮件，第三方消息，移动端...
            if (string.IsNullOrWhiteSpace(receiverIds))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择处理人！", "00215573030042043", SubSystemType.WF));
                return;
            }
            if (string.IsNullOrWhiteSpace(msgTitle))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请输入催办标题！", "002406000001164", SubSystemType.WF));
                return;
            }
            if (string.IsNullOrWhiteSpace(sendType))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择催办方式！", "00215573030032772", SubSystemType.WF));
                return;
            }

            // The flags come from substring tests, so a multi-select value such as "Mail,Mobile"
            // sets SendMail and SendXunTong and leaves SendSMS false.
            SendMessageArgs sendMessageArgs = new SendMessageArgs()
            {
                SendMail = sendType.Contains("Mail"),
                SendSMS = sendType.Contains("Message"),
                SendXunTong = sendType.Contains("Mobile")
            };
            IMessageRepository service = Kingdee.BOS.Workflow.Contracts.Repositories.RepositoryFactory.GetService<IMessageRepository>(this.Context);

            List<string> receiverIdList = receiverIds.Split(new char[] { ',' }).ToList();
            // Reserves one sequence id per process instance, and skips the service call when there
            // are none.
            string[] msgIds = (this.reminderSet.ReminderProcInst.Count > 0) ? DBServiceHelper.GetSequenceString(this.Context, this.reminderSet.ReminderProcInst.Count) : new string[] { };

            int i = 0;
            foreach (ProcInstInfo procInstInfo in this.reminderSet.ReminderProcInst)
            {
                // Collects, for this process instance, every selected receiver, each tagged with
                // its assignment.
                HashSet<UserMember> receiverIdsSet = new HashSet<UserMember>();
                foreach (var assignReceivers in procInstInfo.AssignReceivers) //按assign分组进行接收人的批量修改
                {
                    var assignId = assignReceivers.Key;
                    List<long> receiveIds = new List<long>();
                    foreach (var receiver in assignReceivers.Value)
                    {
                        // Compares as strings because FHandler holds the ids as comma-separated
                        // text.
                        if (receiverIdList.Contains(receiver.ReceiverId.ToString()))
                        {
                            receiveIds.Add(receiver.ReceiverId);
                            UserMember userMember = new UserMember();
                            userMember.Id = receiver.ReceiverId.ToString();
                            userMember.AssignId = assignId;
                            receiverIdsSet.Add(userMember);
                        }
                    }
                    // Sets the reminder status only for assignments that have at least one
                    // selected receiver.
                    if (receiveIds.Count > 0)
                    {
                        Kingdee.BOS.Workflow.ServiceHelper.AssignmentServiceHelper.SetReminderStatus(this.Context, assignId, receiveIds, true);
                    }
                }
                // A process instance with no selected receivers sends no message and saves no
                // record.
                if (receiverIdsSet.Count > 0)
                {
                    string formId;
                    string pkId;
                    // Resolves the bill's form id and primary key so the message and its record
                    // point to the bill behind the process instance.
                    Kingdee.BOS.Workflow.ServiceHelper.ProcManageServiceHelper.GetFormIdAndKeyValue(this.Context, procInstInfo.ProcInstId, out formId, out pkId);

                    // The message is a typed view over a DynamicObject of the message type, so it
                    // is created through that type and cast.
                    Kingdee.BOS.Core.Msg.Message msg = (Kingdee.BOS.Core.Msg.Message)new DynamicObject(Kingdee.BOS.Core.Msg.Message.MessageDynamicObjectType);
                    msg.Title = msgTitle;
                    msg.Content = msgRemark;
                    msg.MessageId = msgIds[i];
                    msg.SenderId = this.Context.UserId;
                    msg.ObjectTypeId = formId;
                    msg.KeyValue = pkId;
                    msg.CreateTime = TimeServiceHelper.GetSystemDateTime(this.Context);
                    msg.WFMessageType = WFMessageType.Urge;
                    service.SendMessage(this.Context, msg, receiverIdsSet, sendMessageArgs);
                    // The message has already been sent at this point. A failure while saving the
                    // send record is logged and the loop continues, so one bad save does not stop
                    // the other instances.
                    try
                    {
                        var temp = receiverIdsSet.Select(x => x.Id).ToArray();
                        SaveSendMessage(this.Context, formId, pkId, msgTitle, msgRemark, this.Context.UserId, temp);

                    }
                    catch (Exception ex)
                    {
                        Kingdee.BOS.Log.LoggerWithContext.Error(this.Context, "SaveSendMessage", ex.Message, ex);
                    }
                }
            }
            {
                // The success layer is shown after the loop even if no receiver matched and
                // nothing was sent.
                JSONObject jSONObject = new JSONObject();
                jSONObject.Put("imgurl", "wf_submitsuccess.png");
                jSONObject.Put("title", ResManager.LoadKDString("消息已发送！", "002406000001163", SubSystemType.WF));
                jSONObject.Put("desc", ResManager.LoadKDString("返回详情", "00215573030032773", SubSystemType.WF));
                jSONObject.Put("action", "autoback");
                View.InvokeMobileClientJsMethod("MOB_XWFBatchApprovalTpl.showLayer", jSONObject);
            }
        }
        /// <summary>
        /// Set from the InstId parameter in OnInitialize; it stays "" when the parameter is absent.
        /// </summary>
        string _instId = "";
        /// <summary>
        /// Filled once in OnInitialize, then read by the node, handler, data and send logic.
        /// </summary>
        ReminderProcInstSet reminderSet = new ReminderProcInstSet();
        /// <summary>
        /// Localised title prefix; the title becomes this prefix, a full-width colon and the
        /// receiver title in brackets.
        /// </summary>
        string strTitle = ResManager.LoadKDString("流程催办", "002406000001168", SubSystemType.WF);

        /// <summary>
        /// 保存消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">表单Id</param>
        /// <param name="pkId">单据Id</param>
        /// <param name="title">标题</param>
        /// <param name="content">正文</param>
        /// <param name="senderId">发送人Id</param>
        /// <param name="receiverIds">接收人Id列表</param>
        private static void SaveSendMessage(Context ctx, string formId, string pkId, string title, string content, long senderId, object[] receiverIds)
        {
            // Saves one WF_MessageSendBill record with the sender, the receivers, their names for
            // display, the title, the content and the linked bill. CREATETIME uses DateTime.Now on
            // this machine, whereas the sent message uses the system time from TimeServiceHelper.
            BusinessInfo format = FormMetaDataCache.GetCachedFormMetaData(ctx, "WF_MessageSendBill").BusinessInfo;
            MulBaseDataField field = (MulBaseDataField)format.GetField("FRECEIVERS");
            DynamicObjectType dynamicObjectType = format.GetDynamicObjectType();
            DynamicObject dynamicObject = new DynamicObject(dynamicObjectType);
            dynamicObject["TYPE"] = "0";
            dynamicObject["SENDERID_Id"] = senderId;
            string sReceiversDisp;
            // FieldSetValue fills the multi-select receiver field and returns its display text in
            // the same pass.
            FieldSetValue(ctx, field, dynamicObject, receiverIds, out sReceiversDisp);
            dynamicObject["RECEIVERSDISP"] = sReceiversDisp;
            dynamicObject["Title"] = title;
            dynamicObject["Content"] = content;
            dynamicObject["ObjectTypeId_Id"] = formId;
            dynamicObject["KeyValue"] = pkId;
            dynamicObject["CREATETIME"] = DateTime.Now;
            BusinessDataServiceHelper.Save(ctx, format, new DynamicObject[] { dynamicObject });
        }

        /// <summary>
        /// Makes sure the multi-select field has a collection on the entity, clears it, and adds
        /// one row per receiver loaded from cache. It also builds a comma-joined list of distinct,
        /// non-empty Name values for display. For example, loaded names A, B and A give "A,B".
        /// </summary>
        private static void FieldSetValue(Context ctx, MulBaseDataField field, DynamicObject entityObj, object[] pkValues, out string sReceiversDisp)
        {
            DynamicObjectCollection dynamicObjectCollection = field.GetFieldValue(entityObj) as DynamicObjectCollection;
            if (dynamicObjectCollection == null)
            {
                dynamicObjectCollection = new DynamicObjectCollection(field.RefEntityDynamicObjectType, entityObj);
                // When the field had no collection yet, the new one is attached to the entity so
                // the rows added below are saved with it.
                field.RefEntityDynamicProperty.SetValue(entityObj, dynamicObjectCollection);
            }
            dynamicObjectCollection.Clear();
            DynamicObject[] array = BusinessDataServiceHelper.LoadFromCache(ctx, pkValues, field.RefFormDynamicObjectType);
            List<string> list = new List<string>();
            foreach (DynamicObject dynamicObject in array)
            {
                DynamicObject refRow = new DynamicObject(field.RefEntityDynamicObjectType);
                dynamicObjectCollection.Add(refRow);
                // The loaded object's first property is written as the reference id, and the whole
                // object is kept as the referenced data.
                field.RefIDDynamicProperty.SetValue(refRow, dynamicObject[0]);
                field.DynamicProperty.SetValue(refRow, dynamicObject);
                if (DynamicObjectUtils.Contains(dynamicObject, "Name") && !ObjectUtils.IsNullOrEmpty(dynamicObject["Name"]) && !list.Contains(Convert.ToString(dynamicObject["Name"])))
                {
                    list.Add(Convert.ToString(dynamicObject["Name"]));
                }
            }
            sReceiversDisp = string.Join(",", list);
            // The display text is cut to at most 510 characters, so a long receiver list is
            // truncated, possibly in the middle of a name.
            if (sReceiversDisp.Length > 510)
            {
                sReceiversDisp = sReceiversDisp.Substring(0, 510);
            }
        }
    }
}
