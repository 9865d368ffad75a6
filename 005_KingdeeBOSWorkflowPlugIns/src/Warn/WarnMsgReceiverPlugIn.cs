/*
 * Lets a user pick the receivers of a monitoring (warn) message in a dynamic form, and returns
 * them to the parent window both as Base64-serialized members and as a display string.
 * OnInitialize deserializes the incoming receivers into a WarnMsgParticipantAction wrapped in
 * _wfElement, and registers the bound form's base-data fields as participant variables.
 * AfterCreateNewData copies those receivers into _members and embeds a participant-design form in
 * FPanelParticipant, passing the list and the design context through the view session. On the
 * return button, the child form is told to save, _members is written back into the action, then
 * serialized and summarized for the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.BusinessEntity.MessageSet;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.MessageSet;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.Workflow.Extends.Elements;

namespace Kingdee.BOS.Workflow.PlugIns.Warn
{
    /// <summary>
    /// 监控消息接收人选择插件
    /// </summary>
    [HotUpdate]
    [Description("监控消息接收人选择插件")]
    public class WarnMsgReceiverPlugIn : AbstractDynamicFormPlugIn
    {
        #region define & variants
        /// <summary>
        /// 接收人面板
        /// </summary>
        public const string FPanelParticipant = "FPanelParticipant";

        /// <summary>
        /// Built once in the constructor from the entity types supplied by MsgReceiverPlugInUtils,
        /// so it can read and write the member types in WarnMessageMembers.
        /// </summary>
        private  WorkflowSerializer _workflowSerializer;

        /// <summary>
        /// 监控消息接收人动作
        /// </summary>
        protected ActionEventExtend _wfElement;

        /// <summary>
        /// 监控、汇报曲线、业务对象需要动态获取的参与人和变量
        /// </summary>
        protected FlowDesignContextData _flowDesignContextData;

        /// <summary>
        /// 消息@参与人页面pageId
        /// </summary>
        private  string _participantPageId;

        /// <summary>
        /// 监控专用上下文
        /// </summary>
        protected  JSONArray DesignDynamicTextData
        {
            get
            {
                // Each of these accessors reads through _flowDesignContextData, which is only
                // assigned in OnInitialize, so they are usable only after that event has run.
                return this._flowDesignContextData.ApprovalActivityDynamicTextData;
            }
        }

        /// <summary>
        /// 监控专用上下文
        /// </summary>
        protected  JSONArray DesignContextData
        {
            get
            {
                return this._flowDesignContextData.DesignContextData;
            }
        }

        /// <summary>
        /// 监控专用上下文
        /// </summary>
        protected  JSONArray ConditionContextData
        {
            get
            {
                return this._flowDesignContextData.ConditionContextData;
            }
        }
        /// <summary>
        /// 监控专用上下文
        /// </summary>
        protected  JSONArray FilteredDesignContextDataForRef
        {
            get
            {
                return this._flowDesignContextData.FilteredDesignContextDataForRef;
            }
        }

        /// <summary>
        /// 监控专用上下文
        /// </summary>
        protected  JSONArray FilteredDesignContextDataForVar
        {
            get
            {
                return this._flowDesignContextData.FilteredDesignContextDataForVar;
            }
        }

        /// <summary>
        /// 消息@参与人动作集合
        /// </summary>
        private List<ActionParticipant> _participants = new List<ActionParticipant>();

        /// <summary>
        /// 通用消息@集合
        /// </summary>
        private List<IMember> _members = new List<IMember>();

        /// <summary>
        /// BD消息@集合
        /// </summary>
        private List<IMember> _bdmembers = new List<IMember>();
        #endregion

        /// <summary>
        /// The serializer is created here rather than lazily because OnInitialize needs it to
        /// decode the incoming receivers.
        /// </summary>
        public WarnMsgReceiverPlugIn()
        {
            this.InitialWorkflowSerializer();
        }

        private void InitialWorkflowSerializer()
        {
            List<IDataEntityType> entityTypes = MsgReceiverPlugInUtils.GetDataEntityTypeList();
            this._workflowSerializer = new WorkflowSerializer(entityTypes);
        }
        #region override
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            this.InvokePluginMethod("OnInitialize", e);
            // inputData is the Base64 form of WarnMessageMembers produced by GetSerializeValue on
            // an earlier return; objectId names the business form whose fields can act as
            // receivers.
            string inputData = e.Paramter.GetCustomParameter("inputData").ToString();
            string formId = ObjectUtils.GetString(e.Paramter.GetCustomParameters()["objectId"]);
            ActionEventExtend wfElement = new ActionEventExtend();
            WarnMsgParticipantAction action = new WarnMsgParticipantAction();
            wfElement.ActionEvent = action;
            // When inputData is empty, action.Receivers is never assigned.
            // SetReceiverValueForParticipant later treats that null argument as an empty receiver
            // list.
            if (!string.IsNullOrEmpty(inputData))
            {
                WarnMessageMembers warnMessageMembers = new WarnMessageMembers();
                // A failed deserialization is only logged. The fresh, empty WarnMessageMembers is
                // kept, so the dialog opens with no receivers instead of failing.
                try
                {
                    warnMessageMembers = this._workflowSerializer.DeserializeFromBase64<WarnMessageMembers>(inputData);
                }
                catch (Exception ex)
                {
                    LoggerWithContext.Error(this.Context, "BAS", string.Format("反序列化监控方案接收人异常：{0}；inputData:{1}", ex.Message, inputData), ex);
                }
                InArgument<IEnumerable<IMember>> Receivers = new InArgument<IEnumerable<IMember>>();
                Receivers.SetConstValue(warnMessageMembers.Receivers);
                action.Receivers = Receivers;
            }
            // The context must exist before SetVeriables, which adds field variables into it.
            // _wfElement and its FormId are set afterwards, and later steps read both.
            this._flowDesignContextData = new FlowDesignContextData(this.Context, wfElement);
            this.SetVeriables(formId);
            this._wfElement = wfElement;
            this._wfElement.FormId = formId;
        }

        private void SetVeriables(InitializeEventArgs e)
        {
            JSONArray veriables = e.Paramter.GetCustomParameters()["veriablesData"] as JSONArray;
            if (veriables != null && veriables.Count > 0)
            {
                this._flowDesignContextData.AddDynamicTextData(veriables);
            }
        }

        private void ResetMemberId(InitializeEventArgs e,
            WarnMessageMembers warnMessageMembers)
        {
            string formId = ObjectUtils.GetString(e.Paramter.GetCustomParameters()["objectId"]);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId))
            {

                Kingdee.BOS.Core.Metadata.FormMetadata billForm = Kingdee.BOS.ServiceHelper.FormMetaDataCache.GetCachedFormMetaData(this.View.Context, formId);
                BusinessInfo info = billForm.BusinessInfo;
                foreach (IMember mem in warnMessageMembers.Receivers)
                {
                    if (mem.Id.Contains("."))
                    {
                        int fulStop = mem.Id.IndexOf(".");
                        try
                        {
                            Entity entity = info.GetEntity(mem.Id.Substring(0, fulStop));
                            if (entity != null)
                            {
                                mem.Id = mem.Id.Substring(fulStop + 1);
                            }
                        }
                        catch (Exception ex)
                        {
                            Kingdee.BOS.Log.LoggerWithContext.Error(this.Context, "BAS", string.Format("消息接收人初始化异常", ex.Message), ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the cached metadata of the bound form and registers its base-data fields as
        /// receiver variables for the warn context. An empty or whitespace objectId leaves the list
        /// empty, and nothing is added.
        /// </summary>
        private void SetVeriables(string objectId)
        {
            new JSONArray();
            List<Field> list = new List<Field>();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objectId))
            {
                Kingdee.BOS.Core.Metadata.FormMetadata billForm = Kingdee.BOS.ServiceHelper.FormMetaDataCache.GetCachedFormMetaData(this.View.Context, objectId);
                BusinessInfo businessInfo = billForm.BusinessInfo;
                businessInfo.GetForm();
                list = businessInfo.GetFieldList();
            }
            if (list != null && list.Count() > 0)
            {
                // Fields are visited in order of their entity's EntityType, so variables from the
                // same kind of entity are added next to each other.
                foreach (Field current in from field in list
                                          orderby field.Entity.EntityType
                                          select field)
                {
                    // A single-value base-data field qualifies in any entity. A multi-value one
                    // qualifies only in the FBillHead entity. For example, a MulBaseDataField on
                    // FBillHead is added, but the same field type on an entry entity is skipped.
                    if (current is BaseDataField && (!(current is MulBaseDataField) || StringUtils.EqualsIgnoreCase(current.EntityKey, "FBillHead")))
                    {
                        this._flowDesignContextData.AddFieldToParticipantVarForWarn(current);
                    }
                }
            }
        }

        /// <summary>
        /// Triggers after the click of a toolbar button.
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            this.InvokePluginMethod("BarItemClick", e);
            string barItemKey;
            // Only two buttons act. TBRETURN returns the data, and ReturnData closes the view
            // itself. TBCANCEL falls through to Close without returning anything. Every other key
            // returns here.
            if ((barItemKey = e.BarItemKey.ToUpper()) != null)
            {
                if (!(barItemKey == "TBRETURN"))
                {
                    if (!(barItemKey == "TBCANCEL"))
                    {
                        return;
                    }
                }
                else
                {
                    this.ReturnData();
                    return;
                }
                this.View.Close();
            }
        }

        /// <summary>
        /// 返回数据
        /// </summary>
        private void ReturnData()
        {
            // This must run first: it pulls the members collected by the embedded participant form
            // into the action. Serialization and the display string both read the action's
            // Receivers afterwards.
            this.GetSelectReceiverValue();
            MessageReceiverShow result = new MessageReceiverShow();
            result.ReceiverBase64Code = this.GetSerializeValue();
            this.GetDisplayString(result);
            // The parent receives a pair: the key is the human-readable receiver summary and the
            // value is the Base64 code. With no receivers, both parts are empty strings.
            this.View.ReturnToParentWindow(new KeyValuePair<string, string>(result.ReceiverJoinStr, result.ReceiverBase64Code));
            this.View.Close();
        }

        /// <summary>
        /// 获取序列化编码
        /// </summary>
        /// <returns></returns>
        private string GetSerializeValue()
        {
            WarnMsgParticipantAction af = _wfElement.ActionEvent as WarnMsgParticipantAction;
            IEnumerable<IMember> members = af.Receivers.GetConstValue();
            // No receivers serializes to an empty string instead of an empty WarnMessageMembers.
            if (members == null || members.Count() == 0)
            {
                return string.Empty;
            }
            WarnMessageMembers warnMessageSet = new WarnMessageMembers();
            List<IMember> memList = members.ToList();
            for (int i = 0; i < memList.Count; i++)
            {
                IMember mem = memList[i];
                ReportLineMemeber reportMem = mem as ReportLineMemeber;
                // Report-line and variable members that still have an UnKnow participant type get
                // it resolved from the design context before serializing, so the stored members
                // carry their source type.
                if (reportMem != null && reportMem.ParticipantType == ParticipantType.UnKnow)
                {
                    reportMem.ParticipantType = this.GetParticipantTypeByKey(reportMem.Id);
                }
                VariableMember varMem = mem as VariableMember;
                if (varMem != null && varMem.ParticipantType == ParticipantType.UnKnow)
                {
                    varMem.ParticipantType = this.GetParticipantTypeByKey(varMem.Id);
                }
                warnMessageSet.Receivers.Add(mem);
            }
            string receiverCode = this._workflowSerializer.SerializeToBase64(warnMessageSet);
            return receiverCode;
        }

        /// <summary>
        /// 动态获取每个@的来源
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private ParticipantType GetParticipantTypeByKey(string key)
        {
            // Scans the dynamic text rows. A row matches when it has more than four elements,
            // element 4 is a ParticipantType, and element 1 equals the key ignoring case. The
            // first match wins, and UnKnow is returned when none match. For example, a row whose
            // element 1 is "FCreatorId" and whose element 4 is a ParticipantType resolves the key
            // "fcreatorid" to that type.
            foreach (JSONArray eachCon in this._flowDesignContextData.ApprovalActivityDynamicTextData.OfType<JSONArray>())
            {
                if (eachCon.Count > 4
                    && eachCon[4] is ParticipantType
                    && StringUtils.EqualsIgnoreCase(eachCon[1].ToString(), key))
                {
                    return (ParticipantType)eachCon[4];
                }
            }
            return ParticipantType.UnKnow;
        }

        /// <summary>
        /// 获取显示字符串
        /// </summary>
        private void GetDisplayString(MessageReceiverShow receiverToShow)
        {
            WarnMsgParticipantAction af = _wfElement.ActionEvent as WarnMsgParticipantAction;
            IEnumerable<IMember> members = af.Receivers.GetConstValue();
            // Groups member names by their type display name and also adds one Receiver entry per
            // member to the result's ReceiverList, in member order.
            Dictionary<string, List<string>> memDic = new Dictionary<string, List<string>>();
            StringBuilder strb = new StringBuilder();
            string oGrp = ResManager.LoadKDString("用户", "002406030017329", Kingdee.BOS.Resource.SubSystemType.WFDESIGNER, new object[0]);
            if (members != null)
            {
                foreach (IMember mem in members)
                {
                    Type type = mem.GetType();
                    if (memDic.ContainsKey(this.GetMemberTypeName(type)))
                    {
                        memDic[this.GetMemberTypeName(type)].Add(mem.Name);
                    }
                    else
                    {
                        memDic[this.GetMemberTypeName(type)] = new List<string> { mem.Name };
                    }
                    Receiver ve = new Receiver();
                    ve.Type = this.GetMemberTypeName(type);
                    ve.ReceiverName = mem.Name;
                    receiverToShow.ReceiverList.Add(ve);
                }
            }
            // Members whose type name equals the localized user label are listed bare and first.
            // Every other group follows as Type(names). For example, users A and B plus one member
            // C of type T give "A,B,T(C)", once the trailing comma is cut off below.
            if (memDic.ContainsKey(oGrp))
            {
                strb.Append(string.Join(",", memDic[oGrp]));
                strb.Append(",");
                memDic.Remove(oGrp);
            }
            foreach (string strType in memDic.Keys)
            {
                strb.Append(strType).Append("(").Append(string.Join(",", memDic[strType])).Append(")")
                    .Append(",");
            }
            string tmpStr = strb.ToString();
            if (!string.IsNullOrEmpty(tmpStr))
            {
                // Each appended group ends with a comma, so the last character is always a
                // separator and is removed. An empty builder is left as the empty string.
                tmpStr = tmpStr.Substring(0, tmpStr.Length - 1);
            }
            receiverToShow.ReceiverJoinStr = tmpStr;
        }

        private string GetMemberTypeName(Type type)
        {
            return MsgReceiverPlugInUtils.GetTypeName(type);
        }

        /// <summary>
        ///  Before the value of the field is updated.
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            this.InvokePluginMethod("BeforeUpdateValue", e);
        }

        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            // F7 lookups opened from this dialog skip the permission check, so receivers can be
            // chosen from any base data.
            e.IsAuthPermission = false;
        }

        /// <summary>
        /// 创建新数据后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            // Runs once the form's data exists, so the embedded participant form can be shown
            // inside FPanelParticipant with the receivers decoded in OnInitialize.
            this.SetSelectReceiverValue();
        }

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            // Clears the design context that ShowParticipantOnlyForm placed in the shared view
            // session, so a later dialog does not pick it up.
            base.View.Session["_WF_FlowDesignContextData"] = null;
            base.View.Session.Remove("_WF_FlowDesignContextData");
            base.BeforeClosed(e);
        }
        #endregion

        #region logic

        /// <summary>
        /// 获取选中的接收人
        /// </summary>
        protected void GetSelectReceiverValue()
        {
            WarnMsgParticipantAction actionAf = _wfElement.ActionEvent as WarnMsgParticipantAction;
            actionAf.Receivers = this.GetReceiverValue();
        }

        /// <summary>
        /// 设置选中的接收人
        /// </summary>
        protected void SetSelectReceiverValue()
        {
            WarnMsgParticipantAction actionAf = _wfElement.ActionEvent as WarnMsgParticipantAction;
            this.SetReceiverValue(actionAf.Receivers);
        }

        /// <summary>
        /// 获取接收人
        /// </summary>
        /// <returns></returns>
        protected InArgument<IEnumerable<IMember>> GetReceiverValue()
        {
            // _participantPageId is the page id returned when the embedded form was shown. If that
            // form was never shown, GetView yields null and only the current _members are
            // returned.
            IDynamicFormView participantView = View.GetView(_participantPageId);
            List<IMember> members = new List<IMember>();
            SaveParticipantViewMembers(participantView, members);
            InArgument<IEnumerable<IMember>> memArg = new InArgument<IEnumerable<IMember>>();
            memArg.SetConstValue(members);
            return memArg;
        }


        /// <summary>
        /// 保存接收人控件的值
        /// </summary>
        /// <param name="participantView"></param>
        /// <param name="members"></param>
        private void SaveParticipantViewMembers(IDynamicFormView participantView, List<IMember> members)
        {
            if (participantView != null)
            {
                // 通知接收人控件保存
                ((IDynamicFormViewService)participantView).CustomEvents(View.PageId, "Save", string.Empty);
            }
            members.AddRange(_members);
        }

        /// <summary>
        /// 设置消息@参与人
        /// </summary>
        protected void SetMessageParticipantsValue()
        {
            this.SetMessageParticipantsValue(FPanelParticipant);
        }

        protected void SetMessageParticipantsValue(string containerPanel)
        {
            // Rebuilds the participant schemes from the action. Nothing happens unless the action
            // is a MessageAction.
            _participants.Clear();
            MessageAction messageAction = null; ;
            if (this._wfElement != null && this._wfElement.ActionEvent is MessageAction)
            {
                ActionEventExtend ae = this._wfElement;
                if (ae != null)
                {
                    messageAction = ae.ActionEvent as MessageAction;
                }
            }
            if (messageAction == null)
            {
                return;
            }
            //没有参与人方案时构造缺省方案
            if (messageAction.Participants == null)
            {
                messageAction.Participants = new InArgument<IEnumerable<ActionParticipant>>();
                LocaleValue localeValue = new LocaleValue(ResManager.LoadKDString("缺省方案", "002406030017470", Kingdee.BOS.Resource.SubSystemType.WFDESIGNER, new object[0]), base.Context.UserLocale.LCID);
                ActionParticipant defaultAction = new ActionParticipant(localeValue);
                defaultAction.Condition = new RuleExpression();
                if (messageAction.Receivers != null)
                {
                    IEnumerable<IMember> receivers = messageAction.Receivers.GetConstValue();
                    if (receivers != null)
                    {
                        defaultAction.Receivers = receivers.ToList();
                    }
                }
                messageAction.Participants.SetConstValue(new List<ActionParticipant> { defaultAction });
            }
            _participants = messageAction.Participants.GetConstValue().ToList();
            // The helper shows the scheme editor in the container and returns its page id. Later
            // saves look up that view by this id.
            _participantPageId = PlugInHelper.ParticipantHelper.ShowParticipantWithSchemeForm(this.View, containerPanel, this._wfElement.FormId, this._participants, this._flowDesignContextData);
        }

        /// <summary>
        /// 获取@参与人的方案列表
        /// </summary>
        protected void GetMessageParticipantsValue()
        {
            MessageAction messageAction = null;
            if (this._wfElement != null && this._wfElement.ActionEvent is MessageAction)
            {
                ActionEventExtend ae = this._wfElement;
                if (ae != null)
                {
                    messageAction = ae.ActionEvent as MessageAction;
                }
            }
            if (messageAction == null)
            {
                return;
            }
            // Write-back requires the scheme editor to be open. Without it, the action's
            // Participants are left untouched.
            IDynamicFormView participantView = View.GetView(_participantPageId);
            if (participantView == null)
            {
                return;
            }
            SaveParticipants(participantView);
            if (messageAction.Participants == null)
            {
                messageAction.Participants = new InArgument<IEnumerable<ActionParticipant>>();
            }
            // _participants is written back as it stands after the Save notification, creating the
            // argument first if the action had none.
            messageAction.Participants.SetConstValue(_participants);
        }

        private void SaveParticipants(IDynamicFormView participantView)
        {
            // 通知接收人控件保存
            ((IDynamicFormViewService)participantView).CustomEvents(View.PageId, "Save", string.Empty);
        }

        /// <summary>
        /// 设置消息@动作接收人
        /// </summary>
        /// <param name="memberArg"></param>
        protected void SetReceiverValue(InArgument<IEnumerable<IMember>> memberArg)
        {
            this.SetReceiverValueForParticipant(memberArg, FPanelParticipant);
        }

        protected void SetReceiverValueForParticipant(InArgument<IEnumerable<IMember>> memberArg, string containerPanel)
        {
            // _members is cleared and refilled. Duplicates are dropped using List.Contains, which
            // relies on the members' equality, so a receiver appearing twice in the input is kept
            // once.
            this._members.Clear();
            if (memberArg != null)
            {
                IEnumerable<IMember> mems = memberArg.GetConstValue();
                if (mems != null)
                {
                    foreach (IMember mem in mems)
                    {
                        if (!_members.Contains(mem))
                        {
                            _members.Add(mem);
                        }
                    }
                }
            }
            string panelKey;
            // Only the FPanelParticipant container shows the embedded form. Any other panel key
            // just refills _members and leaves _participantPageId unchanged.
            if ((panelKey = containerPanel) != null)
            {
                if (!(panelKey == FPanelParticipant))
                {
                    return;
                }
                this._participantPageId = ShowParticipantOnlyForm(this.View, containerPanel, this._wfElement.FormId, this._members, this._flowDesignContextData);
            }
        }

        public string ShowParticipantOnlyForm(IDynamicFormView parentView, string containerPanel, string billFormId, List<IMember> members, FlowDesignContextData flowDesignContext)
        {
            string targetKey = containerPanel;
            // If the layout has no appearance with the target key, nothing is shown and an empty
            // page id is returned. GetView will then find no child view.
            if (parentView.LayoutInfo.GetAppearance(targetKey) == null)
            {
                return string.Empty;
            }
            // The member list and the design context reach the child form through the parent
            // view's session under these keys, not through show parameters.
            parentView.Session["_WF_Members"] = members;
            parentView.Session["_WF_FlowDesignContextData"] = flowDesignContext;
            // A new GUID page id per call lets the parent find this specific embedded instance
            // later via View.GetView.
            string pageId = Guid.NewGuid().ToString();
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "BAS_WarnParticipantDesign";
            param.PageId = pageId;
            // The bound business form id is passed to the child form as the FormID custom
            // parameter. The form is embedded in the container panel rather than opened as a
            // separate window.
            param.CustomParams.Add("FormID", billFormId);
            param.OpenStyle.ShowType = ShowType.InContainer;
            param.OpenStyle.TagetKey = targetKey;
            parentView.ShowForm(param);
            return pageId;
        }
        #endregion
    }
}
