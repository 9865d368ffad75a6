/*
 * Backs a dialog for choosing message receivers, where receivers are split across embedded
 * participant sub-forms for base data, variables, mobile, email and operators. OnInitialize
 * decodes a Base64 receiver list, strips entity-key prefixes from member ids, wraps the list in a
 * WarnMsgParticipantAction and registers the bill's base-data fields as participant variables.
 * AfterCreateNewData opens the base-data sub-form, and each other sub-form opens the first time
 * its tab is selected; members reach them through view session keys. On return, every open
 * sub-form gets a "Save" event and the members are gathered, re-encoded and returned with display
 * text. BeforeClosed clears the session keys.
 */
using Kingdee.BOS.BusinessEntity.MessageSet;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.Workflow.Extends.Elements;

namespace Kingdee.BOS.Workflow.PlugIns.MessageSet
{
    /// <summary>
    /// Per-dialog state lives in instance fields, so OnInitialize must run before
    /// AfterCreateNewData, tab changes or button clicks: those paths all dereference _wfElement or
    /// _flowDesignContextData, which only OnInitialize assigns.
    /// </summary>
    [Description("消息接收人设置插件")]
    [Kingdee.BOS.Util.HotUpdateAttribute()]
    public class MsgRecSelectPlugIn : AbstractBillPlugIn
    {
        /// <summary>
        /// One serializer built from MsgReceiverPlugInUtils' data entity type list both decodes the
        /// incoming Base64 in OnInitialize and encodes the result in GetSerializeValue, so both
        /// directions use the same type list.
        /// </summary>
        private WorkflowSerializer _workflowSerializer;
        /// <summary>
        /// 工作流环境中保存的参与人设置对应的扩展对象，包含Action对象
        /// 实现需要的参数是从此对象中获取的
        /// </summary>
        protected ActionEventExtend _wfElement = null;
        /// <summary>
        /// 建模中各类节点的上下文数据
        /// </summary>
        protected FlowDesignContextData _flowDesignContextData = null;
        /// <summary>
        /// 其他类型的参与人设置界面
        /// </summary>
        private string _bdparticipantPageId;
        /// <summary>
        /// Each page id stays null or empty until its sub-form has been shown.
        /// TabItemSelectedChange uses that to open a tab's form only once, and GetReceiverValue
        /// looks the views up by these ids when collecting members.
        /// </summary>
        private string _varparticipantPageId;
        private string _mobileparticipantPageId;
        private string _emailparticipantPageId;
        private string _operaparticipantPageId;
        /// <summary>
        /// These pass-through properties dereference _flowDesignContextData, so they only work
        /// after OnInitialize has created it.
        /// </summary>
        protected JSONArray DesignDynamicTextData
        {
            get { return this._flowDesignContextData.ApprovalActivityDynamicTextData; }
        }

        protected JSONArray DesignContextData
        {
            get { return this._flowDesignContextData.DesignContextData; }
        }

        protected JSONArray ConditionContextData
        {
            get { return this._flowDesignContextData.ConditionContextData; }
        }

        protected JSONArray FilteredDesignContextDataForRef
        {
            get { return this._flowDesignContextData.FilteredDesignContextDataForRef; }
        }

        protected JSONArray FilteredDesignContextDataForVar
        {
            get { return this._flowDesignContextData.FilteredDesignContextDataForVar; }
        }

        protected string _message = ResManager.LoadKDString("您有待办任务需要处理", "002406030023156", SubSystemType.WF);
       
        /// <summary>
        /// Scheme participants for the MessageAction path. The same list object is handed to the
        /// scheme form and later written back into the action.
        /// </summary>
        private List<ActionParticipant> _participants = new List<ActionParticipant>();
        /// <summary>
        /// Working member list. ShowParticipantOnlyFormForMSG stores this same instance in the
        /// session for each sub-form it opens, and SaveParticipantViewMembers appends its contents
        /// to the result.
        /// </summary>
        private List<IMember> _members = new List<IMember>();
        /// <summary>
        /// 传入的人员去掉了类型（业务对象名称）的前缀
        /// </summary>
        private List<IMember> _allmembers = new List<IMember>();


        /// <summary>
        /// The serializer is built here so it is ready before OnInitialize deserializes the input.
        /// </summary>
        public MsgRecSelectPlugIn()
        {
            InitialWorkflowSerializer();
        }

        private void InitialWorkflowSerializer()
        {
            var dataEntityTypes = MsgReceiverPlugInUtils.GetDataEntityTypeList();
            _workflowSerializer = new WorkflowSerializer(dataEntityTypes);
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            InvokePluginMethod("OnInitialize", e);
            // inputData is the Base64 text produced by GetSerializeValue on an earlier pass, so a
            // saved selection reopens with the same receivers.
            var inputData = e.Paramter.GetCustomParameter("inputData").ToString();
            var objectId = ObjectUtils.GetString(e.Paramter.GetCustomParameters()["objectId"]);
            var actionEventExtend = new ActionEventExtend();
            var actionEvent = new WarnMsgParticipantAction { };
            actionEventExtend.ActionEvent = actionEvent;
            if (!string.IsNullOrEmpty(inputData))
            {
                // When inputData is empty this block is skipped, no receiver argument is assigned
                // to the action, and _allmembers stays an empty list.
                var formJson = _workflowSerializer.DeserializeFromBase64<WarnMessageMembers>(inputData);
                InArgument<IEnumerable<IMember>> memberGroup = new InArgument<IEnumerable<IMember>>();
                //根据id获取Member  
                ResetMemberId(e, formJson);
                WorkflowElementExtend.SetConstValue(memberGroup, formJson.Receivers);
                actionEvent.Receivers = memberGroup;
                // _allmembers keeps the decoded list so that SaveParticipantMember can fall back
                // to it for tabs whose sub-form was never opened.
                _allmembers = formJson.Receivers;
            }
            _flowDesignContextData = new FlowDesignContextData(this.Context, actionEventExtend);
            _wfElement = actionEventExtend;
            _wfElement.FormId = objectId;
            // This must follow the creation of _flowDesignContextData, because SetVeriables adds
            // fields to it.
            SetVeriables(objectId);
            // Without this flag TabItemSelectedChange would not fire, and the variable, mobile,
            // email and operator sub-forms would never open.
            View.GetControl<TabControl>("FTab").SetFireSelChanged(true);
        }

        /// <summary>
        /// Ids of the form "EntityKey.FieldKey" are shortened to the part after the first dot, but
        /// only if that first part names an entity of the form given by objectId. For example,
        /// "FEntity.FSalerId" becomes "FSalerId" when FEntity is an entity of that form, while
        /// "Abc.X" with no such entity stays as it is. Ids without a dot are untouched, and nothing
        /// changes when objectId is blank.
        /// </summary>
        private void ResetMemberId(InitializeEventArgs e, WarnMessageMembers warnMessageMembers)
        {
            var objectId = ObjectUtils.GetString(e.Paramter.GetCustomParameters()["objectId"]);
            //解决在子单据弹出
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objectId))
            {
                var formMetadata = FormMetaDataCache.GetCachedFormMetaData(View.Context, objectId);
                var businessInfo = formMetadata.BusinessInfo;
                //去除掉id中的业务对象的名称
                foreach (var item in warnMessageMembers.Receivers)
                {
                    if (item.Id.Contains("."))
                    {
                        var i = item.Id.IndexOf(".");
                        // A failed entity lookup is logged and the id is kept unchanged, so one
                        // bad id does not stop the other receivers from being processed.
                        try
                        {
                            var entity = businessInfo.GetEntity(item.Id.Substring(0, i));
                            if (entity != null)
                            {
                                item.Id = item.Id.Substring(i + 1);
                            }
                        }
                        catch (Exception ex)
                        {
                            LoggerWithContext.Error(Context, "BAS", string.Format("消息接收人初始化异常", ex.Message), ex);
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Registers the form's base-data fields as candidate participant variables in
        /// _flowDesignContextData. With a blank objectId the field list stays empty and nothing is
        /// added.
        /// </summary>
        private void SetVeriables(string objectId)
        {
            var fieldsData = new JSONArray();
            var fieldInfos = new List<Field>();
            //解决在子单据弹出表单时，通过FormId没有获取到bizInfo数据
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objectId))
            {
                var formMetadata = FormMetaDataCache.GetCachedFormMetaData(View.Context, objectId);
                var businessInfo = formMetadata.BusinessInfo;
                var form = businessInfo.GetForm();
                fieldInfos = businessInfo.GetFieldList();
            }

            if (fieldInfos != null && fieldInfos.Count() > 0)
            {
                /*按照附件、单据主体、明细列表的顺序来遍历所有字段*/
                foreach (var field in fieldInfos.OrderBy(a => a.Entity.EntityType))
                {
                    if (field is BaseDataField)
                    {
                        // Single-select base-data fields are added from any entity, but
                        // multi-select ones only from FBillHead. A multi-select field on a detail
                        // entity is skipped, while a single-select one there is added.
                        if (!(field is MulBaseDataField) || StringUtils.EqualsIgnoreCase(field.EntityKey, "FBillHead"))
                        {
                            _flowDesignContextData.TryAddFieldToParticipantVar(field);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 确认或者取消按钮单击时，关闭本窗体
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            InvokePluginMethod("BarItemClick", e);
            // TBRETURN saves and returns, and ReturnData closes the view itself. TBCANCEL breaks
            // out to the Close call below. Any other button returns without closing.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBRETURN":
                    // The Save form operation runs before the receivers are collected in
                    // ReturnData.
                    View.InvokeFormOperation("Save");
                    ReturnData();
                    return;
                case "TBCANCEL":
                    break;
                default:
                    return;
            }
            View.Close();
        }

        /// <summary>
        /// 保存选择的消息接收人，在主界面的文本框显示
        /// </summary>
        private void ReturnData()
        {
            // Receivers must be pulled from the sub-forms first, because both serialization and
            // the display string read _wfElement's Receivers.
            GetSelectReceiverValue();
            var receiverToShow = new MessageReceiverShow();
            receiverToShow.ReceiverBase64Code = GetSerializeValue();
            GetDisplayString(receiverToShow);
            View.ReturnToParentWindow(receiverToShow);
            View.Close();
        }

        /// <summary>
        /// Returns an empty string when no members are selected. Otherwise it fills in an unknown
        /// ParticipantType on report-line and variable members and then encodes them all as Base64
        /// WarnMessageMembers, the format OnInitialize decodes.
        /// </summary>
        private string GetSerializeValue()
        {
            var actionEvent = _wfElement.ActionEvent as WarnMsgParticipantAction;
            var members = actionEvent.Receivers.GetConstValue();
            if (members == null || members.Count() == 0) return string.Empty;
            var normalMsgReceivers = new WarnMessageMembers();
            var memberList = members.ToList();
            for (int i = 0; i < memberList.Count; i++)
            {
                var member = memberList[i];
                var reportLineMember = member as ReportLineMemeber;
                // Only members still marked UnKnow are resolved. A type already set is kept, and a
                // key with no match in the dynamic text data stays UnKnow.
                if (reportLineMember != null && reportLineMember.ParticipantType == ParticipantType.UnKnow)
                {
                    reportLineMember.ParticipantType = GetParticipantTypeByKey(reportLineMember.Id);
                }
                var variableMember = member as VariableMember;
                if (variableMember != null && variableMember.ParticipantType == ParticipantType.UnKnow)
                {
                    variableMember.ParticipantType = GetParticipantTypeByKey(variableMember.Id);
                }
                normalMsgReceivers.Receivers.Add(member);
            }
            return _workflowSerializer.SerializeToBase64(normalMsgReceivers);
        }

        /// <summary>
        /// 根据选择类型的member的key，找到之前保存在DynamicTextData对象中的参与人类型。
        /// DynamicTextData(arrayList)中存储的数据格式：参与人界面类型，参与人key，key的类型，参与人名称，（ParticipantType）,兼容变量表达式
        /// 如：DynamicTextData(arrayList):[["ElementPath","f6lW7G2RVY9/HLFewo8Zcy","Element", "AAA->部门", 1]]
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private ParticipantType GetParticipantTypeByKey(string key)
        {
            // Scans the rows in order and returns the first one that has more than four entries,
            // holds a ParticipantType at index 4, and has index 1 equal to the key ignoring case.
            // For example, a row [path, "abc", kind, name, type] matches the key "ABC" and yields
            // type. Non-array rows are skipped by OfType.
            foreach (JSONArray item in this._flowDesignContextData.ApprovalActivityDynamicTextData.OfType<JSONArray>())
            {
                if (item.Count > 4 && item[4] is ParticipantType && StringUtils.EqualsIgnoreCase(item[1].ToString(), key))
                {
                    return (ParticipantType)item[4];
                }
            }
            return ParticipantType.UnKnow;
        }

        /// <summary>
        /// 获取所选择人员的显示字符串，“，”连接
        /// </summary>
        /// <returns></returns>
        private void GetDisplayString(MessageReceiverShow receiverToShow)
        {
            // Groups member names by type name and also adds one Receiver entry per member to
            // ReceiverList, in member order. Members with null Receivers contents produce an empty
            // string.
            var actionEvent = _wfElement.ActionEvent as WarnMsgParticipantAction;
            var members = actionEvent.Receivers.GetConstValue();
            var memberDic = new Dictionary<string, List<string>>();
            StringBuilder stringBuilder = new StringBuilder();
            string userStr = ResManager.LoadKDString("用户", "002406030017329", SubSystemType.WF);
            if (members != null)
            {
                foreach (var member in members)
                {
                    var type = member.GetType();
                    if (memberDic.ContainsKey(GetMemberTypeName(type)))
                    {
                        memberDic[GetMemberTypeName(type)].Add(member.Name);
                    }
                    else
                    {
                        memberDic[GetMemberTypeName(type)] = new List<string> { member.Name };
                    }

                    var receiver = new Receiver();
                    receiver.Type = GetMemberTypeName(type);
                    receiver.ReceiverName = member.Name;
                    receiverToShow.ReceiverList.Add(receiver);
                }
            }
            // The group whose type name equals the localized user label comes first, with its
            // names listed bare. Every other group is written as Type(name,...). For example,
            // users A and B plus a group T holding X give "A,B,T(X)".
            if (memberDic.ContainsKey(userStr))
            {
                stringBuilder.Append(string.Join(",", memberDic[userStr])); stringBuilder.Append(",");
                memberDic.Remove(userStr);
            }
            foreach (var key in memberDic.Keys)
            {
                stringBuilder.Append(key).Append("(").Append(string.Join(",", memberDic[key])).Append(")").Append(",");
            }
            var result = stringBuilder.ToString();
            // Each part ends with a comma, so the last character is cut. An empty result is left
            // as it is to avoid a negative length.
            if (!string.IsNullOrEmpty(result)) result = result.Substring(0, result.Length - 1);
            receiverToShow.ReceiverJoinStr = result;
        }

        private string GetMemberTypeName(Type type)
        {
            var typeName = MsgReceiverPlugInUtils.GetTypeName(type);
            return typeName;
        }


        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            InvokePluginMethod("BeforeUpdateValue", e);
        }

        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            // Turns off the permission check on F7 lookups opened from this form, so the choice of
            // selectable records is not limited by data permissions.
            e.IsAuthPermission = false;
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            // Opens the base-data participant sub-form, filled with the receivers decoded in
            // OnInitialize.
            SetSelectReceiverValue();
        }


        /// <summary>
        /// 关闭时要清空session
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            // Drops every session key that ShowParticipantOnlyFormForMSG may have set, so member
            // lists and design context do not stay in the session after this dialog closes.
            View.Session["BD_Members"] = null;
            View.Session.Remove("BD_Members");
            View.Session["Var_Members"] = null;
            View.Session.Remove("Var_Members");
            View.Session["Mobile_Members"] = null;
            View.Session.Remove("Mobile_Members");
            View.Session["Email_Members"] = null;
            View.Session.Remove("Email_Members");
            View.Session["Operator_Members"] = null;
            View.Session.Remove("Operator_Members");
            View.Session["_WF_FlowDesignContextData"] = null;
            View.Session.Remove("_WF_FlowDesignContextData");
            base.BeforeClosed(e);
        }

        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            var action_event = _wfElement.ActionEvent as WarnMsgParticipantAction;
            InArgument<IEnumerable<IMember>> memberArg = action_event.Receivers;
            // Only the variable, mobile, email and operator tabs are handled here. The base-data
            // panel is shown from AfterCreateNewData instead.
            switch (e.TabKey.ToUpperInvariant())
            {
                case "FTAB_P2": //变量
                    // A sub-form opens only while its page id is empty, which in practice means
                    // the first time the tab is selected. If the panel is missing from the layout,
                    // the id stays empty and the attempt is repeated on the next selection.
                    if (ObjectUtils.IsNullOrEmpty(_varparticipantPageId))
                        SetReceiverValueForParticipant(memberArg, "FPanelParticipantVariable");
                    break;
                case "FTAB_P4": //手机
                    if (ObjectUtils.IsNullOrEmpty(_mobileparticipantPageId))
                        SetReceiverValueForParticipant(memberArg, "FPanelParticipantMobile");
                    break;
                case "FTAB_P5": //邮箱  
                    if (ObjectUtils.IsNullOrEmpty(_emailparticipantPageId))
                        SetReceiverValueForParticipant(memberArg, "FPanelParticipantEmail");
                    break;
                case "FTAB_P6": //操作人员
                    if (ObjectUtils.IsNullOrEmpty(_operaparticipantPageId))
                        SetReceiverValueForParticipant(memberArg, "FPanelParticipantOperator");
                    break;
            }
        }

        /// <summary>
        /// 获取参与人界面上所选择的所有参与人
        /// </summary> 
        protected void GetSelectReceiverValue()
        {
            var action_event = _wfElement.ActionEvent as WarnMsgParticipantAction;
            action_event.Receivers = GetReceiverValue();
        }

        protected void SetSelectReceiverValue()
        {
            var action_event = _wfElement.ActionEvent as WarnMsgParticipantAction;
            SetReceiverValueForMSG(action_event.Receivers);
        }

        /// <summary>
        /// Views are looked up by the stored page ids. The base-data view is saved first, and then
        /// each of the other panels either saves its view or falls back to _allmembers, filtered by
        /// that panel's participant type ids.
        /// </summary>
        protected InArgument<IEnumerable<IMember>> GetReceiverValue()
        {
            var ParticipantView = View.GetView(_bdparticipantPageId);
            var ParticipantVarView = View.GetView(_varparticipantPageId);
            var ParticipantMobileView = View.GetView(_mobileparticipantPageId);
            var ParticipantEmailView = View.GetView(_emailparticipantPageId);
            var ParticipantOperatorView = View.GetView(_operaparticipantPageId);
            var members = new List<IMember>();
            SaveParticipantViewMembers(ParticipantView, members);
            SaveParticipantMember(ParticipantVarView, members, "FPanelParticipantVariable");
            SaveParticipantMember(ParticipantMobileView, members, "FPanelParticipantMobile");
            SaveParticipantMember(ParticipantEmailView, members, "FPanelParticipantEmail");
            SaveParticipantMember(ParticipantOperatorView, members, "FPanelParticipantOperator");
            // The collected list is wrapped as a constant InArgument, the same form that
            // OnInitialize used for the decoded receivers.
            InArgument<IEnumerable<IMember>> memberArg = new InArgument<IEnumerable<IMember>>();
            WorkflowElementExtend.SetConstValue(memberArg, members);
            return memberArg;
        }

        private void SaveParticipantMember(IDynamicFormView participantView, List<IMember> members, string participantPanel)
        {
            // When no view is found for the panel, for example when its tab was never opened, the
            // decoded input members of matching ParticipantTypeId are copied instead, so their
            // receivers are not lost. Mobile and email each take a variable and a constant type,
            // and operator takes six role types.
            if (participantView == null)
            {
                switch (participantPanel)
                {
                    case "FPanelParticipantVariable":
                        members.AddRange(_allmembers.FindAll(x => x.ParticipantTypeId == "Variable"));
                        break;
                    case "FPanelParticipantMobile":
                        members.AddRange(_allmembers.FindAll(x => x.ParticipantTypeId == "PhoneVariable"));
                        members.AddRange(_allmembers.FindAll(x => x.ParticipantTypeId == "PhoneConst"));
                        break;
                    case "FPanelParticipantEmail":
                        members.AddRange(_allmembers.FindAll(x => x.ParticipantTypeId == "EmailVariable"));
                        members.AddRange(_allmembers.FindAll(x => x.ParticipantTypeId == "EmailConst"));
                        break;
                    case "FPanelParticipantOperator":
                        members.AddRange(_allmembers.FindAll(x => x.ParticipantTypeId == "SalesPerson"));
                        members.AddRange(_allmembers.FindAll(x => x.ParticipantTypeId == "Purchaser"));
                        members.AddRange(_allmembers.FindAll(x => x.ParticipantTypeId == "Storekeeper"));
                        members.AddRange(_allmembers.FindAll(x => x.ParticipantTypeId == "Scheduler"));
                        members.AddRange(_allmembers.FindAll(x => x.ParticipantTypeId == "Finance"));
                        members.AddRange(_allmembers.FindAll(x => x.ParticipantTypeId == "Inspector"));
                        break;
                }
            }
            else
            {
                SaveParticipantViewMembers(participantView, members);
            }

        }

        private void SaveParticipantViewMembers(IDynamicFormView participantView, List<IMember> members)
        {
            // The "Save" custom event goes to the sub-form, with this view's page id, before
            // _members is appended.
            if (participantView != null)
            {
                ((IDynamicFormViewService)participantView).CustomEvents(View.PageId, "Save", "");
            }
            members.AddRange(_members);
        }

        /// <summary>
        /// 设置消息通知界面上的参与人设置控件（弹出的单据），不带范围设置过滤的参与人设置
        /// </summary>
        protected void SetMessageParticipantsValue()
        {
            SetMessageParticipantsValue("FPanelParticipant");
        }

        /// <summary>
        /// Only works when the action is a MessageAction. If no Participants are set yet, it
        /// creates a single default scheme with an empty RuleExpression condition and the action's
        /// constant receivers, then shows the scheme form in the given panel.
        /// </summary>
        protected void SetMessageParticipantsValue(string containerPanel)
        {
            //设置消息相关参数的时候如果有参与人设置，需要保存一个范围内的参与人供后续使用    
            _participants.Clear();
            MessageAction msgAction = null;
            if (_wfElement != null && _wfElement.ActionEvent is MessageAction)
            {
                var actEvtExtend = _wfElement;
                if (actEvtExtend != null)
                {
                    msgAction = actEvtExtend.ActionEvent as MessageAction;
                }
            }
            if (msgAction == null)
            {
                return;
            }
            //如果未设置过参与人信息，为缺省方案初始化参与人设置
            if (msgAction.Participants == null)
            {
                msgAction.Participants = new InArgument<IEnumerable<ActionParticipant>>();
                var scheme = new LocaleValue(ResManager.LoadKDString("缺省方案", "002406030017470", SubSystemType.WF), this.Context.UserLocale.LCID);
                var _participant = new ActionParticipant(scheme);
                _participant.Condition = new RuleExpression();
                if (msgAction.Receivers != null)
                {
                    var participants = msgAction.Receivers.GetConstValue();
                    if (participants != null)
                    {
                        _participant.Receivers = participants.ToList();
                    }
                }
                WorkflowElementExtend.SetConstValue(msgAction.Participants, new[] { _participant });
            }
            // _participants is refilled from the action's constant value, whether that is the
            // default just built or a list set earlier.
            _participants = msgAction.Participants.GetConstValue().ToList();
            //范围控制需要把流程数据网关传递进去
            _bdparticipantPageId = ParticipantHelper.ShowParticipantWithSchemeForm(View, containerPanel, _wfElement.FormId, _participants, _flowDesignContextData);
        }

        /// <summary>
        /// Mirrors SetMessageParticipantsValue. It returns early if the action is not a
        /// MessageAction or if no scheme view is found, and otherwise saves the view and writes
        /// _participants back as the action's constant Participants.
        /// </summary>
        protected void GetMessageParticipantsValue()
        {
            MessageAction msgAction = null;
            if (_wfElement != null && _wfElement.ActionEvent is MessageAction)
            {
                var actEvtExtend = _wfElement;
                if (actEvtExtend != null)
                {
                    msgAction = actEvtExtend.ActionEvent as MessageAction;
                }
            }
            if (msgAction == null)
            {
                return;
            }
            var ParticipantView = View.GetView(_bdparticipantPageId);
            if (ParticipantView == null)
            {
                return;
            }
            SaveParticipants(ParticipantView);
            if (msgAction.Participants == null)
            {
                msgAction.Participants = new InArgument<IEnumerable<ActionParticipant>>();
            }
            WorkflowElementExtend.SetConstValue(msgAction.Participants, _participants);
        }

        private void SaveParticipants(IDynamicFormView participantView)
        {
            ((IDynamicFormViewService)participantView).CustomEvents(View.PageId, "Save", "");
        }

        /// <summary>
        /// 消息通知，只有审批环节有参与人设置界面
        /// </summary>
        /// <param name="memberArg"></param>
        protected void SetReceiverValueForMSG(InArgument<IEnumerable<IMember>> memberArg)
        {
            SetReceiverValueForParticipant(memberArg, "FPanelParticipant");
        }


        protected void SetReceiverValueForParticipant(InArgument<IEnumerable<IMember>> memberArg, string containerPanel)
        {
            // Rebuilds _members from the given argument each time a panel is shown. A null
            // argument or a null constant value leaves it empty. Because every session key holds
            // this same instance, panels opened earlier see the rebuilt list too.
            _members.Clear();
            if (memberArg != null)
            {
                IEnumerable<IMember> members = memberArg.GetConstValue();
                if (members != null)
                {
                    foreach (var member in members)
                    {
                        // List.Contains relies on the members' Equals, so duplicates count as
                        // equal only by that definition.
                        if (!_members.Contains(member))
                        {
                            _members.Add(member);
                        }
                    }
                }
            }
            // The returned page id is stored per panel. An unknown panel name shows nothing, and
            // an empty return value marks the panel as not shown.
            switch (containerPanel)
            {
                case "FPanelParticipant":
                    _bdparticipantPageId = ShowParticipantOnlyFormForMSG(View, containerPanel, _wfElement.FormId, _members, _flowDesignContextData);
                    break;
                case "FPanelParticipantVariable":
                    _varparticipantPageId = ShowParticipantOnlyFormForMSG(View, containerPanel, _wfElement.FormId, _members, _flowDesignContextData);
                    break;
                case "FPanelParticipantMobile":
                    _mobileparticipantPageId = ShowParticipantOnlyFormForMSG(View, containerPanel, _wfElement.FormId, _members, _flowDesignContextData);                    
                    break;
                case "FPanelParticipantEmail":
                    _emailparticipantPageId = ShowParticipantOnlyFormForMSG(View, containerPanel, _wfElement.FormId, _members, _flowDesignContextData);
                    break;
                case "FPanelParticipantOperator":
                    _operaparticipantPageId = ShowParticipantOnlyFormForMSG(View, containerPanel, _wfElement.FormId, _members, _flowDesignContextData);
                    break;
            }
        }

        public string ShowParticipantOnlyFormForMSG(IDynamicFormView parentView, string containerPanel, string billFormId, List<IMember> members, FlowDesignContextData flowDesignContext)
        {
            var panelKey = containerPanel;
            // When the layout has no panel with this key, nothing is shown and an empty page id is
            // returned, which callers treat as not shown.
            if (parentView.LayoutInfo.GetAppearance(panelKey) == null)
            {
                return string.Empty;
            }
            // The session entries set here are how the embedded form receives the design context
            // and its member list. BeforeClosed removes the same keys.
            parentView.Session["_WF_FlowDesignContextData"] = flowDesignContext;
            string pageId = Guid.NewGuid().ToString();
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            switch (containerPanel)
            {
                case "FPanelParticipant":
                    parentView.Session["BD_Members"] = members;
                    showParameter.FormId = "BAS_BDParticipantDesign";
                    break;
                case "FPanelParticipantVariable":
                    parentView.Session["Var_Members"] = members;
                    showParameter.FormId = "BAS_VarParticipantDesign";
                    break;
                case "FPanelParticipantMobile":
                    parentView.Session["Mobile_Members"] = members;
                    showParameter.FormId = "BAS_MobileParticipantDesign";
                    break;
                case "FPanelParticipantEmail":
                    parentView.Session["Email_Members"] = members;
                    showParameter.FormId = "BAS_EmailParticipantDesign";
                    break;
                case "FPanelParticipantOperator":
                    parentView.Session["Operator_Members"] = members;
                    showParameter.FormId = "BAS_OperaParticipantDesign";
                    break;
                // An unrecognised panel still opens the base-data design form, but no member list
                // is placed in the session for it.
                default:
                    showParameter.FormId = "BAS_BDParticipantDesign";
                    break;
            }
            // A fresh Guid page id is returned to the caller, so View.GetView can find this
            // embedded form later.
            showParameter.PageId = pageId;
            // The target bill's form id is passed as the FormID custom parameter, and the form
            // opens inside the container panel named by panelKey.
            showParameter.CustomParams.Add("FormID", billFormId);
            showParameter.OpenStyle.ShowType = ShowType.InContainer;
            showParameter.OpenStyle.TagetKey = panelKey;
            parentView.ShowForm(showParameter);
            return pageId;
        }
    }
}
