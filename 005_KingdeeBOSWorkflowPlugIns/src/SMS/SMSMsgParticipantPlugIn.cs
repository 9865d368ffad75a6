/*
 * Edits the receiver list of a message action in a dialog. OnInitialize decodes the Base64
 * "inputData" parameter into WarnMessageMembers, stores its receivers as a constant argument on a
 * new WarnMsgParticipantAction, and builds the design context with any "veriablesData" rows. When
 * the return button is clicked, GetValue reads the edited receivers back from the form.
 * GetSerializeValue re-encodes them to Base64, GetDisplayString builds a grouped caption, and the
 * pair goes back to the parent window. A single static serializer does both the decoding and the
 * encoding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.PlugIns.ProcDesign;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.SMS
{
    /// <summary>
    /// 消息成员
    /// </summary>
    public class SMSMsgParticipantPlugIn : ProcDesignBaseEdit<ActionEventExtend>
    {
        #region variables
        /// <summary>
        /// 分派人面板
        /// </summary>
        private const string FPanelParticipant = "FPanelParticipant";
        /// <summary>
        /// Created once by the static constructor and shared by every instance of the plugin.
        /// </summary>
        static WorkflowSerializer workflowSerializer = null;
        #endregion
        #region constructions
        /// <summary>
        /// The same type list serves reading and writing, so anything this dialog returns is
        /// encoded with the member types it was able to decode.
        /// </summary>
        static SMSMsgParticipantPlugIn()
        {
            List<IDataEntityType> typeList = new List<IDataEntityType>();
            typeList.Add(OrmUtils.GetDataEntityType(typeof(BaseMember)));
            typeList.Add(OrmUtils.GetDataEntityType(typeof(DepartmentMemeber)));
            typeList.Add(OrmUtils.GetDataEntityType(typeof(PostMemeber)));
            typeList.Add(OrmUtils.GetDataEntityType(typeof(ReportLineMemeber)));
            typeList.Add(OrmUtils.GetDataEntityType(typeof(RoleMember)));
            typeList.Add(OrmUtils.GetDataEntityType(typeof(StaffMember)));
            typeList.Add(OrmUtils.GetDataEntityType(typeof(UserMember)));
            typeList.Add(OrmUtils.GetDataEntityType(typeof(VariableMember)));
            typeList.Add(OrmUtils.GetDataEntityType(typeof(WarnMessageMembers)));
            typeList.Add(OrmUtils.GetDataEntityType(typeof(VariableMemberForSMS)));
            workflowSerializer = new WorkflowSerializer(typeList);
        }
        #endregion

        #region event methods
        public override void OnInitialize(InitializeEventArgs e)
        {
            // The external plugin hook runs before the element is built.
            this.InvokePluginMethod("OnInitialize", e);
            string inputData = e.Paramter.GetCustomParameter("inputData").ToString();
            ActionEventExtend wfElement = new ActionEventExtend();
            WarnMsgParticipantAction action = new WarnMsgParticipantAction();
            wfElement.ActionEvent = action;
            // With an empty payload the action keeps no receivers, which is what GetSerializeValue
            // returns for an empty list.
            if (!string.IsNullOrEmpty(inputData))
            {
                WarnMessageMembers receivers = workflowSerializer.DeserializeFromBase64<WarnMessageMembers>(inputData);
                // The receivers are stored as a constant value, so GetSerializeValue and
                // GetDisplayString can read them back with GetConstValue.
                InArgument<IEnumerable<IMember>> folwReceiverData = new InArgument <IEnumerable<IMember>>();
                folwReceiverData.SetConstValue<IEnumerable<IMember>>(receivers.Receivers);
                action.Receivers = folwReceiverData;
            }
            // The context must exist before SetVeriables, which adds rows to it.
            this._flowDesignContextData = new FlowDesignContextData(Context, wfElement);
            SetVeriables(e);
            // _wfElement is the element that GetValue, SetValue and the serializers all cast back
            // to WarnMsgParticipantAction.
            this._wfElement = wfElement;
        }
        private void SetVeriables(InitializeEventArgs e)
        {
            JSONArray veriablesData = e.Paramter.GetCustomParameters()["veriablesData"] as JSONArray;
            // A missing array, a non-array value or an empty array adds nothing.
            if (veriablesData != null && veriablesData.Count > 0)
            {
                this._flowDesignContextData.AddDynamicTextData(veriablesData);
            }
        }
        /// <summary>
        /// 按钮单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            this.InvokePluginMethod("BarItemClick", e);
            // The key is upper-cased, so matching ignores case. Any other key does nothing here
            // beyond the plugin hook.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBRETURN":
                    ReturnData();
                    break;
                case "TBCANCEL":
                    this.View.Close();
                    break;
            }
        }

        /// <summary>
        /// 返回数据到父页面
        /// </summary>
        private void ReturnData()
        {
            // This must run first so that the action holds the receivers currently entered on the
            // form, not the ones loaded at start.
            this.GetValue();
            string serializeValue = GetSerializeValue();
            string displayString = GetDisplayString();
            // The parent gets the caption as Key and the Base64 payload as Value.
            KeyValuePair<string, string> value = new KeyValuePair<string, string>(displayString, serializeValue);
            this.View.ReturnToParentWindow(value);
            this.View.Close();
        }
        private string GetSerializeValue()
        {
            WarnMsgParticipantAction action = _wfElement.ActionEvent as WarnMsgParticipantAction;
            IEnumerable<IMember> receivers = action.Receivers.GetConstValue<IEnumerable<IMember>>();
            // No receivers gives an empty payload, which OnInitialize treats as "no receivers".
            if (receivers == null || receivers.Count() == 0)
            {
                return string.Empty;
            }
            WarnMessageMembers members = new WarnMessageMembers();
            List<IMember> recList = receivers.ToList<IMember>();
            for (var i = 0; i < recList.Count; i++)
            {
                IMember receiver = recList[i];
                ReportLineMemeber rlMember = receiver as ReportLineMemeber;
                // Report-line and variable members still typed User have their type looked up from
                // the dynamic text rows. The member object is changed in place before it is
                // serialized.
                if (rlMember != null && rlMember.ParticipantType == ParticipantType.User)
                {
                    rlMember.ParticipantType = this.getParticipantTypeByKey(rlMember.Id);
                }
                VariableMember varMember = receiver as VariableMember;
                if (varMember != null && varMember.ParticipantType == ParticipantType.User)
                {
                    varMember.ParticipantType = this.getParticipantTypeByKey(varMember.Id);
                }
                members.Receivers.Add(receiver);
            }
            return workflowSerializer.SerializeToBase64(members);
        }
        /// <summary>
        /// Returns the type from the first JSONArray row that has more than four items, a
        /// ParticipantType at index 4 and, at index 1, the key (compared ignoring case). Without
        /// such a row it returns User, which leaves the member unchanged.
        /// </summary>
        private ParticipantType getParticipantTypeByKey(string key)
        {
            foreach (JSONArray item in this._flowDesignContextData.ApprovalActivityDynamicTextData.OfType<JSONArray>())
            {
                if (item.Count > 4 && item[4] is ParticipantType && StringUtils.EqualsIgnoreCase(item[1].ToString(), key))
                {
                    return (ParticipantType)item[4];
                }
            }
            return ParticipantType.User;
        }
        private string GetDisplayString()
        {
            WarnMsgParticipantAction action = _wfElement.ActionEvent as WarnMsgParticipantAction;
            IEnumerable<IMember> receivers = action.Receivers.GetConstValue<IEnumerable<IMember>>();
            // Receiver names are grouped under the localized caption of their runtime type.
            Dictionary<string, List<string>> diplayDict = new Dictionary<string, List<string>>();
            if (receivers != null)
            {
                foreach (IMember item in receivers)
                {
                    Type memberType = item.GetType();
                    if (diplayDict.ContainsKey(GetMemberTypeName(memberType)))
                    {
                        diplayDict[GetMemberTypeName(memberType)].Add(item.Name);
                    }
                    else
                    {
                        diplayDict[GetMemberTypeName(memberType)] = new List<string>() { item.Name };
                    }
                }
            }
            StringBuilder sb = new StringBuilder();
            // Users are listed first without a prefix, then each other group as "Caption(a,b)".
            // For example, users A and B plus role R give "A,B,Role(R)" with the localized role
            // caption.
            string userTypeName = ResManager.LoadKDString("用户", "002406030017329", SubSystemType.WF);
            if (diplayDict.ContainsKey(userTypeName))
            {
                sb.Append(string.Join(",", diplayDict[userTypeName]));
                sb.Append(",");
                diplayDict.Remove(userTypeName);
            }
            // The order of the remaining groups follows the dictionary's enumeration.
            foreach (var item in diplayDict.Keys)
            {
                sb.Append(item).Append("(").Append(string.Join(",", diplayDict[item])).Append(")").Append(",");
            }
            string result = sb.ToString();
            // This removes the trailing comma that every group appends; an empty result stays
            // empty.
            if (!string.IsNullOrEmpty(result))
            {
                result = result.Substring(0, result.Length - 1);
            }
            return result;
        }
        /// <summary>
        /// The match is on the exact runtime type, so a derived type gets its own caption or
        /// "other", never its base type's caption.
        /// </summary>
        private string GetMemberTypeName(Type type)
        {
            if (type.Equals(typeof(UserMember)))
            {
                return ResManager.LoadKDString("用户", "002406030017329", SubSystemType.WF);
            }
            if (type.Equals(typeof(RoleMember)))
            {
                return ResManager.LoadKDString("角色", "002406030017338", SubSystemType.WF);
            }
            if (type.Equals(typeof(StaffMember)))
            {
                return ResManager.LoadKDString("员工", "002406030017968", SubSystemType.WF);
            }
            if (type.Equals(typeof(PostMemeber)))
            {
                return ResManager.LoadKDString("岗位", "002406030017335", SubSystemType.WF);
            }
            if (type.Equals(typeof(DepartmentMemeber)))
            {
                return ResManager.LoadKDString("部门", "002406030017332", SubSystemType.WF);
            }
            if (type.Equals(typeof(ReportLineMemeber)))
            {
                return ResManager.LoadKDString("汇报关系", "002406030017344", SubSystemType.WF);
            }
            if (type.Equals(typeof(VariableMember)))
            {
                return ResManager.LoadKDString("关联用户", "002406030017971", SubSystemType.WF);
            }
            if (type.Equals(typeof(VariableMemberForSMS)))
            {
                return ResManager.LoadKDString("单据字段", "002406030017404", SubSystemType.WF);
            }
            return ResManager.LoadKDString("其他", "002406030017974", SubSystemType.WF);
        }
        #endregion

        #region Protected functions
        protected override void GetValue()
        {
            WarnMsgParticipantAction action = _wfElement.ActionEvent as WarnMsgParticipantAction;
            // This replaces the action's receivers with the form's current entries.
            action.Receivers = this.GetReceiverValue();
        }
        protected override void SetValue()
        {
            WarnMsgParticipantAction action = _wfElement.ActionEvent as WarnMsgParticipantAction;
            // This loads the action's receivers into the form through the SMS-specific setter.
            this.SetReceiverValueForSMS(action.Receivers);
        }
        #endregion

        /// <summary>
        /// Value changes are only forwarded to external plugins.
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            this.InvokePluginMethod("BeforeUpdateValue", e);
        }
    }
}
