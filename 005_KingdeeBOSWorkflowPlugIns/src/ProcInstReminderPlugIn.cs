/*
 * Runs the workflow reminder dialog, in both a single-instance mode and a batch mode. OnInitialize
 * reads the chosen process instances and their task ids from the caller and asks the workflow
 * service for unhandled receivers. It files these into a ReminderProcInstSet, which links process
 * instances, step instances, tasks and receivers. In single mode the step and handler combo boxes
 * are filled from that set, and changing the step refills the handlers, title and remarks.
 * SendMessage then walks the set, marks receivers as reminded, sends one message per process
 * instance and saves a send record.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Contracts.Repositories;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Workflow.ServiceHelper;
using System.ComponentModel;
using System.Collections;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 流程催办界面插件
    /// </summary>
    [HotUpdate]
    [Description("流程催办（WF_MyProcInstReminders）, 流程催办批量（WF_MyProcInstBatchReminders）")]
    public class ProcInstReminderPlugin : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Defaults to batch until OnInitialize overwrites it from the open parameter;
        /// AfterCreateNewData, AfterBindData, DataChanged and SendMessage all branch on it.
        /// </summary>
        private bool isBatchReminder = true;
        /// <summary>
        /// Shared state for the whole dialog: filled once in OnInitialize, then read to build the
        /// combo items, the default title and the messages.
        /// </summary>
        private ReminderProcInstSet reminderSet = new ReminderProcInstSet();
        private string strTitle = ResManager.LoadKDString("流程催办", "002406000001168", SubSystemType.WF);
        /// <summary>
        /// Only filled in batch mode, as a semicolon-joined list of distinct receiver names shown
        /// in FHandlerNames.
        /// </summary>
        private string handlerNames = string.Empty;
        /// <summary>
        /// Maps each process instance id to the task ids the caller selected; receivers on other
        /// tasks are dropped when the set is built.
        /// </summary>
        private Dictionary<string, List<string>> procInsts;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // 从父页面获取流程实例信息
            procInsts = (Dictionary<string, List<string>>)View.OpenParameter.GetCustomParameter("ProcInstIds");
            // Convert.ToBoolean gives false for a missing (null) parameter, so a caller that does
            // not pass IsBatchReminder gets single mode.
            isBatchReminder = Convert.ToBoolean(View.OpenParameter.GetCustomParameter("IsBatchReminder"));
            string[] procInstIds;
            if (isBatchReminder)
            {
                // Batch mode queries receivers for every selected process instance.
                procInstIds = procInsts.Keys.ToArray();
            }
            else
            {
                isBatchReminder = false;
                // Single mode uses only the first key of the dictionary and ignores any other
                // instances; an empty dictionary makes this index throw.
                procInstIds = new string[] { procInsts.Keys.ToArray()[0] };
            }

            // Each row is one unhandled receiver on one task, with its process instance, step
            // instance, step name, receiver id, display name and prepared title and content.
            DynamicObjectCollection receivers = AssignmentServiceHelper.GetUnhandledReceiversByProcInst(this.Context, procInstIds);
            foreach (DynamicObject obj in receivers)
            {
                // 流程实例ID
                string procinstId = Convert.ToString(obj["fprocinstid"]);
                // 任务ID
                string assignId = Convert.ToString(obj["fassignid"]);
                // 步骤实例ID
                string actinstid = Convert.ToString(obj["factinstid"]);
                // 步骤名称
                string actname = Convert.ToString(obj["factname"]);

                Receiver receiver = new Receiver();
                receiver.ReceiverId = Convert.ToInt64(obj["freceiverid"]);
                receiver.Id = Convert.ToString(obj["FName"]);
                receiver.Title = Convert.ToString(obj["ftitle"]);
                receiver.Content = Convert.ToString(obj["fcontent"]);
                // Keeps a row only if its task is one the caller selected for that instance; the
                // indexer assumes every returned instance id is a key of procInsts.
                if (procInsts[procinstId].Contains(assignId))
                {
                    this.reminderSet.CreateProcInstInfo(procinstId, assignId, actinstid, actname, receiver);
                }
            }

            if (!this.isBatchReminder) //非批量
            {
                // Only single mode needs the step combo; batch mode hides FNode and FHandler in
                // AfterBindData.
                this.InitComboField(this.reminderSet);  //初始化步骤、催办人下拉列表
            }
            else
            {
                // Built from every receiver row returned, before the task filter above, with
                // repeated names removed.
                this.handlerNames = string.Join(";", receivers.Select(obj => Convert.ToString(obj["FName"])).Distinct());
            }
        }

        /// <summary>
        /// 初始化步骤下拉框
        /// </summary>
        /// <param name="reminderSet"></param>
        private void InitComboField(ReminderProcInstSet reminderSet)
        {
            // One combo item per task, so two tasks on the same step give two items with the same
            // step instance value.
            List<EnumItem> enumItems = new List<EnumItem>();
            foreach (ProcInstInfo procInst in reminderSet.ReminderProcInst)
            {
                foreach (KeyValuePair<string, string> item in procInst.AssignActInsts)
                {
                    string actinstid = item.Value;
                    EnumItem itemdata = new EnumItem();
                    // The caption is the step name stored for that task's step instance in
                    // ActInsts, which CreateProcInstInfo fills together with AssignActInsts.
                    itemdata.Caption = procInst.ActInsts[actinstid];
                    itemdata.Value = item.Value;
                    enumItems.Add(itemdata);
                }
            }
            var cbNode = this.View.GetControl<ComboFieldEditor>("FNode");
            cbNode.SetComboItems(enumItems);
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            string title = "";
            // The remark starts with the current user's name as the person sending the reminder;
            // the step content or fixed text is appended to it.
            string strRemark = string.Format(ResManager.LoadKDString("催办人：{0},", "002406030033158", SubSystemType.WF), this.View.Context.UserName);
            if (this.isBatchReminder) // 批量催办
            {
                string strRemindWhat = ResManager.LoadKDString("您有待办流程需要处理", "002406000001165", SubSystemType.WF);

                // Batch title is the dialog title plus a fixed notice, because one form value
                // cannot describe several instances; SendMessage builds per-instance titles itself
                // in this mode.
                title = string.Format("{0}：[{1}]", this.strTitle, strRemindWhat);
                this.Model.SetValue("FRemarks", strRemark + strRemindWhat);

                this.Model.SetValue("FHandlerNames", this.handlerNames);
            }
            else  // 单条催办
            {
                // No unhandled receiver matched the selected tasks, so the form is left with no
                // step, handler or title.
                if (this.reminderSet.ReminderProcInst.Count == 0)
                {
                    return;
                }
                // Selects the first step instance recorded for the first process instance as the
                // default step.
                string node = this.reminderSet.ReminderProcInst[0].ActInsts.Keys.ToArray()[0];
                this.Model.SetValue("FNode", node);

                // The returned set is the stored set for the first task found on that step, not a
                // copy.
                HashSet<Receiver> rcvs = this.reminderSet.GetReceiverByActinst(node);
                if (rcvs != null && rcvs.Count > 0)
                {
                    Receiver r = null;
                    // Takes whatever element the set enumerates first; its title and content
                    // become the defaults shown to the user.
                    foreach (Receiver val in rcvs)
                    {
                        r = val;
                        break;
                    }
                    if (r != null)
                    {
                        title = string.Format("{0}：[{1}]", this.strTitle, r.Title);
                        this.Model.SetValue("FRemarks", strRemark + r.Content);
                    }

                    // Fills the handler combo and preselects every receiver of that task.
                    this.InitHandler(rcvs);  // 初始化催办人下拉列表
                }
            }
            // In single mode with no receivers this writes an empty title, which SendMessage later
            // rejects.
            this.Model.SetValue("FTitle", title);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            if (this.isBatchReminder) // 批量催办
            {
                // Batch mode sends to every collected receiver, so step and handler choices are
                // hidden.
                this.View.GetControl("FNode").Visible = false;
                this.View.GetControl("FHandler").Visible = false;
            }
            else // 单条催办
            {
                this.View.GetControl("FNode").Visible = true;
                this.View.GetControl("FHandler").Visible = true;
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Only a step change reacts here; edits to title, remarks or handler keep whatever the
            // user typed.
            if (e.Field.Key == "FNode")  // 选择步骤
            {
                if (this.isBatchReminder) // 批量催办
                {
                    return;
                }
                // 单条催办
                string newValue = Convert.ToString(e.NewValue);
                // Returns an empty set when no task has that step instance, so the loop below
                // finds nothing and title and remarks stay unchanged.
                HashSet<Receiver> rcvs = this.reminderSet.GetReceiverByActinst(newValue);
                // Runs even when the set is empty, which clears the handler items and value.
                this.InitHandler(rcvs);  // 初始化催办人下拉列表

                Receiver rc = null;
                foreach (Receiver val in rcvs)
                {
                    rc = val;
                    break;
                }
                if (rc != null)
                {
                    string title = string.Format("{0}：[{1}]", this.strTitle, rc.Title);
                    this.Model.SetValue("FTitle", title);

                    string strRemark = string.Format(ResManager.LoadKDString("催办人：{0},", "002406030033158", SubSystemType.WF), this.View.Context.UserName);
                    this.Model.SetValue("FRemarks", strRemark + rc.Content);

                    // Refreshes the edited fields on screen after the model values were changed
                    // from code.
                    this.View.UpdateView("FHandler");
                    this.View.UpdateView("FTitle");
                    this.View.UpdateView("FRemarks");
                }
            }
        }

        /// <summary>
        /// 初始化催办人下拉框
        /// </summary>
        /// <param name="receivers"></param>
        private void InitHandler(HashSet<Receiver> receivers)
        {
            ComboFieldEditor cbHandler = this.View.GetControl<ComboFieldEditor>("FHandler");
            List<EnumItem> enumItems = new List<EnumItem>();
            List<string> handlerIds = new List<string>();
            foreach (Receiver rcv in receivers)
            {
                // The combo value is the receiver id as a string and the visible caption is the
                // receiver's name (Id, read from FName).
                string caption = rcv.ReceiverId.ToString();
                string value = rcv.Id;
                EnumItem itemdata = new EnumItem();
                itemdata.Caption = new LocaleValue(value);
                itemdata.Value = caption;
                enumItems.Add(itemdata);
                handlerIds.Add(itemdata.Value);
            }
            cbHandler.SetComboItems(enumItems);
            // Preselects all listed receivers by writing their ids comma-joined; SendMessage
            // splits this same value on commas. Example: ids 101 and 205 give "101,205".
            this.Model.SetValue("FHandler", string.Join(",", handlerIds));
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            switch (e.Key)
            {
                // Only the send button is handled; other buttons fall through with no action.
                case "FSEND":
                    this.SendMessage();
                    break;
            }

        }

        private void SendMessage()
        {
            string handlerIds = Convert.ToString(this.Model.GetValue("FHandler"));
            string title = Convert.ToString(this.Model.GetValue("FTitle"));
            string remarks = Convert.ToString(this.Model.GetValue("FRemarks"));
            // A title is required in both modes; in batch mode it is the form title, even though
            // the message itself gets a per-instance title.
            if (string.IsNullOrWhiteSpace(title))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请输入催办标题！", "002406000001164", SubSystemType.WF));
                return;
            }
            // Only single mode needs handlers, since batch mode reminds every receiver regardless
            // of FHandler.
            if (!this.isBatchReminder && string.IsNullOrWhiteSpace(handlerIds))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择催办人！", "002406000001162", SubSystemType.WF));
                return;
            }

            SendMessageArgs args = new SendMessageArgs();
            // The three check boxes choose the extra channels (SMS, mail, XunTong) passed to the
            // message repository with each message.
            args.SendSMS = Convert.ToBoolean(this.Model.GetValue("FSendSMS"));
            args.SendMail = Convert.ToBoolean(this.Model.GetValue("FSendEmail"));
            args.SendXunTong = Convert.ToBoolean(this.Model.GetValue("FSendMicroBlog"));

            // 发送消息的服务
            IMessageRepository repository = RepositoryFactory.GetService<IMessageRepository>(this.Context);

            // An empty FHandler splits to one empty entry, which matches no receiver id; that case
            // only reaches here in batch mode, where the list is not consulted.
            List<string> arrHandlers = handlerIds.Split(',').ToList(); // 指定催办人
            string[] arrMsgIds = new string[0];
            if (this.reminderSet.ReminderProcInst.Count > 0)
            {
                // Reserves one message id per process instance in one call; instances with no
                // receivers left skip their id, so the index below never passes the array end.
                // Example: 3 instances, 2 with receivers, use ids 0 and 1.
                arrMsgIds = DBServiceHelper.GetSequenceString(this.Context, this.reminderSet.ReminderProcInst.Count);
            }

            int msgIdIndex = 0;
            foreach (ProcInstInfo procInst in this.reminderSet.ReminderProcInst)
            {
                // Collects the users to remind for one process instance across all its tasks, each
                // tagged with the task it came from.
                HashSet<UserMember> rms = new HashSet<UserMember>();
                foreach (KeyValuePair<string, HashSet<Receiver>> item in procInst.AssignReceivers)
                {
                    string strAssignId = item.Key;
                    List<long> reminderReceiverOIds = new List<long>();

                    foreach (Receiver receiver in item.Value)
                    {
                        // In single mode a receiver is kept only if its id is among the chosen
                        // handler ids, compared as strings.
                        if (!this.isBatchReminder && !arrHandlers.Contains(receiver.ReceiverId.ToString()))
                        {
                            continue;
                        }
                        // 记录已经催办的接收者ID
                        reminderReceiverOIds.Add(receiver.ReceiverId);

                        UserMember hr = new UserMember();
                        hr.Id = receiver.ReceiverId.ToString();
                        hr.AssignId = strAssignId;

                        // Each receiver's own prepared title and content travel on the user
                        // member; batch mode reads them back when building the message text.
                        hr.SetCustomerVariable("BatchReminderTitle", receiver.Title);
                        hr.SetCustomerVariable("BatchReminderContent", receiver.Content);

                        rms.Add(hr);
                    }
                    // Tasks with no kept receivers are not touched; the others get their reminder
                    // flag set only for the ids actually reminded.
                    if (reminderReceiverOIds.Count > 0)
                    {
                        // 催办不影响任务，只更新催办标志
                        AssignmentServiceHelper.SetReminderStatus(this.Context, strAssignId, reminderReceiverOIds, true);
                    }
                }

                // Instances with nobody to remind produce no message, no id use and no send
                // record.
                if (rms.Count > 0)
                {
                    //获取单据类型和PK
                    ProcManageServiceHelper.GetFormIdAndKeyValue(this.Context, procInst.ProcInstId, out string formId, out string pkId);
                    var msg = (Message)new DynamicObject(Message.MessageDynamicObjectType);
                    if (this.isBatchReminder)
                    {
                        // Batch messages take their title and content from whichever user member
                        // the set yields first, so one instance's receivers share that text.
                        msg.Title = string.Format("{0}：[{1}]", this.strTitle, rms.First().GetCustomerVariable("BatchReminderTitle").ToString());
                        string strRemark = string.Format(ResManager.LoadKDString("催办人：{0},", "002406030033158", SubSystemType.WF), this.View.Context.UserName);
                        msg.Content = strRemark + rms.First().GetCustomerVariable("BatchReminderContent").ToString();
                    }
                    else
                    {
                        // Single mode sends exactly what the user left in the title and remarks
                        // fields.
                        msg.Title = title;
                        msg.Content = remarks;
                    }
                    msg.MessageId = arrMsgIds[msgIdIndex++];
                    msg.SenderId = this.Context.UserId;
                    msg.ObjectTypeId = formId;
                    msg.KeyValue = pkId;
                    msg.CreateTime = TimeServiceHelper.GetSystemDateTime(this.Context);
                    msg.WFMessageType = WFMessageType.Reminding;

                    msg.ProcinstId = procInst.ProcInstId;
                    // Records only the first task and first step instance of the instance, or
                    // empty strings when there are none.
                    msg.AssignId = procInst.AssignReceivers.IsEmpty() ? "" : procInst.AssignReceivers.FirstOrDefault().Key;
                    msg.ActInstId = procInst.ActInsts.IsEmpty() ? "" : procInst.ActInsts.FirstOrDefault().Key;
                    msg.WriteWfLogType = ResManager.LoadKDString("流程催办", "002406000001168", SubSystemType.WF);
                    // The message is sent before the record is saved, so a failure saving the
                    // record below does not undo the send.
                    repository.SendMessage(this.Context, msg, rms, args);

                    try
                    {
                        // 保存催办的消息记录
                        string[] arrReceivers = rms.Select(x => x.Id).ToArray();
                        // Writes the form's title and remarks to the record in both modes; a
                        // failure is logged and the loop moves on to the next instance.
                        SaveSendMessage(this.Context, formId, pkId, title, remarks, this.Context.UserId, arrReceivers);
                    }
                    catch (Exception ex)
                    {
                        LoggerWithContext.Error(this.Context, "SaveSendMessage", ex.Message, ex);
                    }
                }
            }

            // Shown once after the loop, even when no instance had anyone to remind.
            this.View.ShowMessage(ResManager.LoadKDString("消息已发送！", "002406000001163", SubSystemType.WF));
        }

        /// <summary>
        /// 保存被催办的消息记录
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="pkId"></param>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="senderId"></param>
        /// <param name="receiverIds"></param>
        private static void SaveSendMessage(Context ctx, string formId, string pkId, string title, string content, long senderId, object[] receiverIds)
        {
            // Builds a record in the WF_MessageSendBill form from its cached metadata; FRECEIVERS
            // is cast to the multi-select base data field used for receivers.
            var bizInfo = FormMetaDataCache.GetCachedFormMetaData(ctx, "WF_MessageSendBill").BusinessInfo;
            MulBaseDataField field = (MulBaseDataField)bizInfo.GetField("FRECEIVERS");

            DynamicObjectType dynamicObjectType = bizInfo.GetDynamicObjectType();
            DynamicObject obj = new DynamicObject(dynamicObjectType);
            obj["TYPE"] = 0.ToString();
            obj["SENDERID_Id"] = senderId;
            string sReceiversDisp;
            // Fills the receivers collection from the ids and returns their joined names for the
            // display column.
            FieldSetValue(ctx, field, obj, receiverIds, out sReceiversDisp);
            obj["RECEIVERSDISP"] = sReceiversDisp;
            obj["Title"] = title;
            obj["Content"] = content;
            obj["ObjectTypeId_Id"] = formId;
            obj["KeyValue"] = pkId;
            // Uses the local clock, while the sent message above takes its time from
            // TimeServiceHelper.
            obj["CREATETIME"] = System.DateTime.Now;

            BusinessDataServiceHelper.Save(ctx, bizInfo, new DynamicObject[] { obj });
        }

        /// <summary>
        /// 给多选基础数据的动态对象属性设置值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="entityObj"></param>
        /// <param name="pkValues"></param>
        /// <param name="sReceiversDisp">接收者显示值</param>
        private static void FieldSetValue(Context ctx, MulBaseDataField field, DynamicObject entityObj, object[] pkValues, out string sReceiversDisp)
        {
            // Reuses the collection already on the entity, or creates and attaches one, then
            // empties it so only the given ids remain.
            DynamicObjectCollection referenceValues = field.GetFieldValue(entityObj) as DynamicObjectCollection;
            if (referenceValues == null)
            {
                referenceValues = new DynamicObjectCollection(field.RefEntityDynamicObjectType, entityObj);
                field.RefEntityDynamicProperty.SetValue(entityObj, referenceValues);
            }
            referenceValues.Clear();

            // 统一性能考虑， 一次查询后一个一个步骤循环插入
            DynamicObject[] customerValues = BusinessDataServiceHelper.LoadFromCache(ctx, pkValues, field.RefFormDynamicObjectType);
            List<string> validNames = new List<string>();
            foreach (DynamicObject customerValue in customerValues)
            {
                DynamicObject referenceValue = new DynamicObject(field.RefEntityDynamicObjectType);
                referenceValues.Add(referenceValue);
                //获取关联表单的主键值
                object customerValuePK = customerValue[0];
                field.RefIDDynamicProperty.SetValue(referenceValue, customerValuePK);
                field.DynamicProperty.SetValue(referenceValue, customerValue);
                // 将有效的姓名放到集合，用于接收者显示值
                if (DynamicObjectUtils.Contains(customerValue, "Name") && !ObjectUtils.IsNullOrEmpty(customerValue["Name"])
                && !((IEnumerable<object>)validNames).Contains(customerValue["Name"]))
                {
                    validNames.Add(Convert.ToString(customerValue["Name"]));
                }
            }
            // Example: names "A" and "B" give "A,B".
            sReceiversDisp = string.Join(",", validNames);
            // 如果长度超过510，将它截取510个字符长度
            if (sReceiversDisp.Length > 510)
            {
                // Only the first 510 characters are kept, cutting the text at a fixed length even
                // inside a name.
                sReceiversDisp = sReceiversDisp.Substring(0, 510);
            }
        }
    }

    /// <summary>
    /// 流程实例信息
    /// </summary>
    internal class ProcInstInfo
    {
        /// <summary>
        /// 流程实例ID
        /// </summary>
        public string ProcInstId { get; set; }
        /// <summary>
        /// 步骤实例ID,步骤名称（多语言）
        /// </summary>
        public Dictionary<string, LocaleValue> ActInsts { get; set; }
        /// <summary>
        /// 任务ID,步骤实例ID
        /// </summary>
        public Dictionary<string, string> AssignActInsts { get; set; }
        /// <summary>
        /// 任务ID,未办理接收者（未办理，未拒绝)
        /// </summary>
        public Dictionary<string, HashSet<Receiver>> AssignReceivers { get; set; }
        /// <summary>
        /// 流程实例名称
        /// </summary>
        public string ProcInstName { get; set; }

        /// <summary>
        /// Starts all three maps empty, so callers can index and add to them without null checks.
        /// </summary>
        public ProcInstInfo()
        {
            this.ActInsts = new Dictionary<string, LocaleValue>();
            this.AssignActInsts = new Dictionary<string, string>();
            this.AssignReceivers = new Dictionary<string, HashSet<Receiver>>();
        }

        /// <summary>
        /// 增加接收者
        /// </summary>
        /// <param name="assignId"></param>
        /// <param name="receivers"></param>
        public void AddReceiver(string assignId, HashSet<Receiver> receivers)
        {
            // Makes sure the task has a receiver set in AssignReceivers; the receivers argument is
            // not read here.
            if (!this.AssignReceivers.TryGetValue(assignId, out HashSet<Receiver> rs))
            {
                rs = new HashSet<Receiver>();
                this.AssignReceivers.Add(assignId, rs);
            }


        }
    }

    /// <summary>
    /// 要催办的流程实例集合
    /// </summary>
    internal class ReminderProcInstSet
    {
        /// <summary>
        /// 流程实例集合列表
        /// </summary>
        public List<ProcInstInfo> ReminderProcInst;
        /// <summary>
        /// 任务ID,接收集合（本次分配的）
        /// </summary>
        public Dictionary<string, HashSet<Receiver>> DictAssignReceivers;
        /// <summary>
        /// 接收者ID,任务ID集合
        /// </summary>
        public Dictionary<long, HashSet<string>> DictReceiverAssigns;

        /// <summary>
        /// All three collections start empty and are only ever cleared, never replaced, so
        /// references held elsewhere stay valid.
        /// </summary>
        public ReminderProcInstSet()
        {
            this.ReminderProcInst = new List<ProcInstInfo>();
            this.DictAssignReceivers = new Dictionary<string, HashSet<Receiver>>();
            this.DictReceiverAssigns = new Dictionary<long, HashSet<string>>();
        }

        /// <summary>
        /// 取所有接收者
        /// </summary>
        /// <returns></returns>
        public HashSet<Receiver> GetReceiver()
        {
            // Merges the receivers of every task into one set.
            HashSet<Receiver> receivers = new HashSet<Receiver>();
            foreach (HashSet<Receiver> rcvs in this.DictAssignReceivers.Values)
            {
                foreach (Receiver rcv in rcvs)
                {
                    receivers.Add(rcv);
                }
            }
            return receivers;
        }

        /// <summary>
        /// 根据任务获取接收者
        /// </summary>
        /// <param name="assignId"></param>
        /// <returns></returns>
        public HashSet<Receiver> GetReceiverByAssign(string assignId)
        {
            HashSet<Receiver> receivers = new HashSet<Receiver>();
            // Throws KeyNotFoundException when the task has no entry; otherwise returns a new set
            // holding the task's receivers.
            foreach (Receiver r in this.DictAssignReceivers[assignId])
            {
                receivers.Add(r);
            }
            return receivers;
        }

        /// <summary>
        /// 通过步骤实例ID获取接收者
        /// </summary>
        /// <param name="actinstId"></param>
        /// <returns></returns>
        public HashSet<Receiver> GetReceiverByActinst(string actinstId)
        {
            HashSet<Receiver> result = new HashSet<Receiver>();
            foreach (ProcInstInfo procInst in this.ReminderProcInst)
            {
                foreach (KeyValuePair<string, string> item in procInst.AssignActInsts)
                {
                    // Matching ignores case; the first task on that step in list order wins, and
                    // its stored set is returned itself, so a caller changing it also changes the
                    // set.
                    if (actinstId.Equals(item.Value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return this.DictAssignReceivers[item.Key];
                    }
                }
            }
            return result;
        }

        public void Add(ProcInstInfo item)
        {
            // Tasks already on the item are copied into the shared maps; an item added with no
            // tasks, as CreateProcInstInfo does, only joins the list.
            this.ReminderProcInst.Add(item);
            foreach (KeyValuePair<string, HashSet<Receiver>> rcvs in item.AssignReceivers)
            {
                this.AddReceivers(rcvs.Key, rcvs.Value);
            }
        }

        public void AddReceivers(string assignId, HashSet<Receiver> receivers)
        {
            // Creates the task's shared set on first use, then adds each receiver to it and
            // records the task under the receiver's id in DictReceiverAssigns.
            if (!this.DictAssignReceivers.TryGetValue(assignId, out HashSet<Receiver> assignReceivers))
            {
                assignReceivers = new HashSet<Receiver>();
                this.DictAssignReceivers.Add(assignId, assignReceivers);
            }
            foreach (Receiver rcv in receivers)
            {
                assignReceivers.Add(rcv);

                if (!this.DictReceiverAssigns.TryGetValue(rcv.ReceiverId, out HashSet<string> rs))
                {
                    rs = new HashSet<string>();
                    this.DictReceiverAssigns.Add(rcv.ReceiverId, rs);
                }
                // A receiver with several tasks ends up with all their ids in one set, for example
                // receiver 101 on tasks t1 and t2 gives {t1, t2}.
                rs.Add(assignId);
            }
        }

        public void Clear()
        {
            // Empties all three collections together so the list and the two maps stay consistent.
            this.ReminderProcInst.Clear();
            this.DictAssignReceivers.Clear();
            this.DictReceiverAssigns.Clear();
        }

        public bool Contains(ProcInstInfo item)
        {
            // Equality is by process instance id with an ordinal string compare, not by object
            // reference.
            foreach (ProcInstInfo a in this.ReminderProcInst)
            {
                if (a.ProcInstId == item.ProcInstId)
                {
                    return true;
                }
            }
            return false;
        }

        public ProcInstInfo Contains(string procInstId)
        {
            // Linear scan returning the matching item or null; CreateProcInstInfo uses the null
            // result to decide whether to create one.
            foreach (ProcInstInfo a in this.ReminderProcInst)
            {
                if (a.ProcInstId == procInstId)
                {
                    return a;
                }
            }
            return null;
        }

        public int Count
        {
            get
            {
                return this.ReminderProcInst.Count;
            }

        }

        /// <summary>
        /// 创建流程实例ID、步骤实例ID、任务ID、接收者集合的关系
        /// </summary>
        /// <param name="procinstId">流程实例ID</param>
        /// <param name="assignId">任务ID</param>
        /// <param name="actinstId">步骤实例ID</param>
        /// <param name="actname">步骤名称</param>
        /// <param name="receiver">接收者</param>
        internal void CreateProcInstInfo(string procinstId, string assignId, string actinstId, string actname, Receiver receiver)
        {
            // Reuses the instance entry when the same process instance appears in several receiver
            // rows.
            ProcInstInfo item = this.Contains(procinstId);
            if (item == null)
            {
                item = new ProcInstInfo();
                item.ProcInstId = procinstId;
                this.Add(item);
            }

            // Overwrites rather than adds, so repeated rows for the same step or task keep the
            // last name or step id seen.
            item.ActInsts[actinstId] = new LocaleValue(actname);
            item.AssignActInsts[assignId] = actinstId;

            if (!item.AssignReceivers.TryGetValue(assignId, out HashSet<Receiver> _receivers))
            {
                _receivers = new HashSet<Receiver>();
                item.AssignReceivers.Add(assignId, _receivers); // 这里会添加一条空的接收者集合
            }
            // The receiver goes into the instance's own task set, and AddReceivers then copies
            // that whole set into the shared map; receivers already there are passed again along
            // with the new one.
            _receivers.Add(receiver);
            this.AddReceivers(assignId, _receivers);
        }
    }
}
