/*
 * Lets a user pick message receivers in a designer-style dialog and hands them back to the calling
 * message form. On initialization, a Base64 WarnMessageMembers payload is deserialized, member Ids
 * lose a leading entity key, and the receivers are wrapped in a WarnMsgParticipantAction held by
 * an ActionEventExtend. Base data fields of the bound form are then registered as participant
 * variables in the shared FlowDesignContextData. On return, the UI values are read back into that
 * action, serialized to Base64 with unknown participant types filled in, summarized as display
 * text, and passed to the parent window. One static WorkflowSerializer serves both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Collections;
using System.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Workflow.PlugIns.ProcDesign;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.BusinessEntity.MessageSet;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Log;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.MessageSet
{
    /// <summary>
    /// 消息接收人选择插件类
    /// </summary>
    [Description("消息接收人选择插件")]
    public class MsgReceiverSelectPlugIn : ProcDesignBaseEdit<ActionEventExtend>
    {
        /// <summary>
        /// 初始化方法
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            InvokePluginMethod("OnInitialize", e);
            var objData = e.Paramter.GetCustomParameter("inputData").ToString();
            var actionEvent = new ActionEventExtend();
            var wa = new WarnMsgParticipantAction();
            actionEvent.ActionEvent = wa;
            //反序列化，回写进去
            if (!string.IsNullOrEmpty(objData))
            {
                // The payload is expected to be Base64 produced by the same serializer in
                // GetSerializeValue, so receivers round-trip between the message form and this
                // dialog.
                WarnMessageMembers warnMessageMembers = workflowSerializer.DeserializeFromBase64<WarnMessageMembers>(objData);
                var inputMem = new InArgument<IEnumerable<IMember>>();
                // ResetMemberId rewrites Ids on the deserialized member objects in place, so the
                // receivers stored on the next line already carry the shortened Ids.
                ResetMemberId(e, warnMessageMembers);
                inputMem.SetConstValue<IEnumerable<IMember>>(warnMessageMembers.Receivers);
                wa.Receivers = inputMem;
            }
            //初始化流程设计上下文数据
            _flowDesignContextData = new FlowDesignContextData(Context, actionEvent);
            // Must run after _flowDesignContextData exists, because it registers fields through
            // it.
            SetVeriables(e);
            _wfElement = actionEvent;
            // Records the bound business object so base-class logic can resolve fields of that
            // form.
            var objId = ObjectUtils.GetString(e.Paramter.GetCustomParameters()["objectId"]);
            _wfElement.FormId = objId;
        }
        /// <summary>
        /// 按钮事件方法
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            InvokePluginMethod("BarItemClick", e);
            // Keys are upper-cased first, so toolbar keys match regardless of their case in the
            // form metadata.
            switch (e.BarItemKey.ToUpper())
            {
                // Return reads the UI, serializes and closes; cancel closes without returning
                // anything to the parent.
                case "TBRETURN": ReturnData(); break;
                case "TBCANCEL": View.Close(); break;
            }
        }
        /// <summary>
        /// 消息服务用到的变量设置.动态取单据头主字段
        /// </summary>
        /// <param name="e"></param>
        private void SetVeriables(InitializeEventArgs e)
        {
            var objId = ObjectUtils.GetString(e.Paramter.GetCustomParameters()["objectId"]);
            var contextVariables = new JSONArray();
            List<Field> fieldList = new List<Field>();
            // With no objectId, fieldList stays empty and no participant variables are added.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objId))
            {
                FormMetadata meta = (FormMetadata)Kingdee.BOS.ServiceHelper.FormMetaDataCache.GetCachedFormMetaData(View.Context, objId);
                BusinessInfo businessInfo = meta.BusinessInfo;
                var columnForm = businessInfo.GetForm();
                fieldList = businessInfo.GetFieldList();
            }
            if (fieldList != null && fieldList.Count() > 0)
            {
                // Fields are grouped by entity type so variables from the same kind of entity are
                // registered together.
                foreach (var field in fieldList.OrderBy(a => a.Entity.EntityType))
                {
                    if (field is BaseDataField)
                    {
                        // 基础资料类型字段   对于单据头上的资料(非复选框)
                        if (!(field is MulBaseDataField) || StringUtils.EqualsIgnoreCase(field.EntityKey, "FBillHead"))
                        {
                            _flowDesignContextData.TryAddFieldToParticipantVar(field);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 数据返回处理
        /// </summary>
        private void ReturnData()
        {
            // GetValue must come first; otherwise the serialized and displayed receivers would be
            // the ones loaded at initialization rather than the user's edits.
            GetValue();
            var receiverToShow = new MessageReceiverShow();
            receiverToShow.ReceiverBase64Code = GetSerializeValue();
            // Fills both ReceiverList and ReceiverJoinStr on the same object that carries the
            // Base64 code.
            GetDisplayString(receiverToShow);
            // The parent receives one MessageReceiverShow with both the payload to store and the
            // text to show.
            View.ReturnToParentWindow(receiverToShow);
            View.Close();
        }

        /// <summary>
        /// 获得要返回给消息的人员数据
        /// </summary>
        /// <returns></returns>
        private string GetSerializeValue()
        {
            var waitFillForMessageMems = new WarnMessageMembers();
            var msgParticipantAction = _wfElement.ActionEvent as WarnMsgParticipantAction;
            var members = msgParticipantAction.Receivers.GetConstValue<IEnumerable<IMember>>();
            // No receivers yields an empty string rather than a serialized empty container.
            if (members == null || members.Count() == 0)
            {
                return string.Empty;
            }
            var memberList = members.ToList();
            for (int i = 0; i < memberList.Count; i++)
            {
                var member = memberList[i];
                var reportMemer = member as ReportLineMemeber;
                // Only report-line and variable members get a type resolved, and only while it is
                // still UnKnow; the member object itself is updated before being added.
                if (reportMemer != null && reportMemer.ParticipantType == EnumStatus.ParticipantType.UnKnow)
                {
                    reportMemer.ParticipantType = GetParticipantTypeByKey(reportMemer.Id);
                }
                var variableMember = member as VariableMember;
                if (variableMember != null && variableMember.ParticipantType == EnumStatus.ParticipantType.UnKnow)
                {
                    variableMember.ParticipantType = GetParticipantTypeByKey(variableMember.Id);
                }
                waitFillForMessageMems.Receivers.Add(member);
            }

            // Members are copied into a fresh WarnMessageMembers so only Receivers is serialized.
            return workflowSerializer.SerializeToBase64(waitFillForMessageMems);
        }

        /// <summary>
        /// 通过参与者ID得到参与者参与者类型
        /// </summary>
        /// <param name="key">参与者ID</param>
        /// <returns>参与者类型</returns>
        private EnumStatus.ParticipantType GetParticipantTypeByKey(string key)
        {
            // Each row of the designer's dynamic text data describes one participant; rows that
            // are not JSONArray are skipped.
            foreach (var nodeGridData in _flowDesignContextData.ApprovalActivityDynamicTextData.OfType<JSONArray>())
            {
                //[节点ID,参与者ID,参与类型,人员名称,参与人员类型]
                if (nodeGridData.Count > 4 && nodeGridData[4] is EnumStatus.ParticipantType &&
                    StringUtils.EqualsIgnoreCase(nodeGridData[1].ToString(), key))
                {
                    return (EnumStatus.ParticipantType) nodeGridData[4];
                }
            }
            // Falls back to UnKnow when no row matches, leaving the member's type unchanged.
            return EnumStatus.ParticipantType.UnKnow;
        }

        /// <summary>
        /// 用于在消息创建界面就行显示的数据
        /// </summary>
        /// <returns></returns>
        private void GetDisplayString(MessageReceiverShow receiverToShow)
        {
            var msgParticipantAction = _wfElement.ActionEvent as WarnMsgParticipantAction;
            IEnumerable<IMember> members = msgParticipantAction.Receivers.GetConstValue<IEnumerable<IMember>>();
            // Maps each localized type label to the names of members of that type, in encounter
            // order.
            Dictionary<string, List<string>> displayStrDic = new Dictionary<string, List<string>>();
            if (members != null)
            {
                foreach (var member in members)
                {
                    var memberType = member.GetType();                    
                    if (displayStrDic.ContainsKey(GetMemberTypeName(memberType)))
                    {
                        displayStrDic[GetMemberTypeName(memberType)].Add(member.Name);
                    }
                    else
                    {
                        displayStrDic[GetMemberTypeName(memberType)] = new List<string>() { member.Name };
                    }
                    // Besides the grouped text, every member also becomes one Receiver entry with
                    // its type label and name.
                    var msgPerson = new Receiver();
                    msgPerson.Type = GetMemberTypeName(memberType);
                    msgPerson.ReceiverName = member.Name;
                    receiverToShow.ReceiverList.Add(msgPerson);
                }
            }
            var sb = new StringBuilder();
            var userTypeStr = ResManager.LoadKDString("用户", "002406030017329", SubSystemType.WF);
            // User names come first without a label and are removed from the dictionary so the
            // loop below does not repeat them.
            if (displayStrDic.ContainsKey(userTypeStr))
            {
                sb.Append(string.Join(",", displayStrDic[userTypeStr]));   
                sb.Append(",");
                displayStrDic.Remove(userTypeStr);
            }
            foreach (var type in displayStrDic.Keys)
            {
                // Other groups render as label(names). For users A, B and one role R, the text
                // becomes "A,B,RoleLabel(R)" once the trailing comma is dropped, where RoleLabel
                // is the localized role label.
                sb.Append(type).Append("(").Append(string.Join(",", displayStrDic[type])).Append(")").Append(",");
            }
            var resultStr = sb.ToString();
            if (!string.IsNullOrEmpty(resultStr))
            {
                // Every appended segment ends with a comma, so the last character is always that
                // comma when the string is non-empty.
                resultStr = resultStr.Substring(0, resultStr.Length - 1);
            }
            receiverToShow.ReceiverJoinStr = resultStr;
        }

        /// <summary>
        /// 将成员数据转换成可以消息界面显示的类型
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns></returns>
        private string GetMemberTypeName(Type type)
        {
            // Matching uses the exact runtime type, so a subclass of a listed type falls through
            // to the "other" label.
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
                return ResManager.LoadKDString("变量用户", "00215573030037171", SubSystemType.WF);
            }
            if (type.Equals(typeof(VariableMemberForPhoneMSG)))
            {
                return ResManager.LoadKDString("手机号变量", "00215573030041070", SubSystemType.WF);
            }
            if (type.Equals(typeof(VariableMemberForMailMSG)))
            {
                return ResManager.LoadKDString("邮箱变量", "00215573030041109", SubSystemType.WF);
            }
            // Any member type not listed here is grouped under this one label.
            return ResManager.LoadKDString("其他", "002406030017974", SubSystemType.WF);            
        }

        /// <summary>
        /// 通过界面中的文本框获得数据
        /// </summary>
        protected override void GetValue()
        {
            var msgParticipantAction = _wfElement.ActionEvent as WarnMsgParticipantAction;
            // GetReceiverValue comes from the base class; the result replaces the action's
            // receivers wholesale.
            msgParticipantAction.Receivers = GetReceiverValue();
        }
        /// <summary>
        /// 将数据设置到界面文本框中
        /// </summary>
        protected override void SetValue()
        {
            var msgParticipantAction = _wfElement.ActionEvent as WarnMsgParticipantAction;
            // Pushes the receivers loaded in OnInitialize into the dialog's controls.
            SetReceiverValueForMSG(msgParticipantAction.Receivers);
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            // Only forwards the event to the extension plug-ins; no value checks happen here.
            InvokePluginMethod("BeforeUpdateValue", e);
        }

        /// <summary>
        /// 多组织控制用到的内容
        /// 多组织控制方案中，参考子公司必须参与，因此流程设计时，设计参考子公司为变量。
        /// 而参与者中记录的是一个包含主组织ID.变量名称的字符串
        /// 此处要转换，传入消息界面的是变量名称，不带主组织的
        /// </summary>
        private void ResetMemberId(InitializeEventArgs e, WarnMessageMembers warnMessageMembers)
        {
            var objId = ObjectUtils.GetString(e.Paramter.GetCustomParameters()["objectId"]);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objId))
            {
                FormMetadata meta = (FormMetadata)Kingdee.BOS.ServiceHelper.FormMetaDataCache.GetCachedFormMetaData(View.Context, objId);
                BusinessInfo businessInfo = meta.BusinessInfo;
                int dotIndex;
                foreach (var mem in warnMessageMembers.Receivers)
                {
                    // Only Ids with a dot are candidates; the split happens at the first dot, so
                    // "E.A.B" becomes "A.B" if E is an entity of the form.
                    if (mem.Id.Contains("."))
                    {
                        dotIndex = mem.Id.IndexOf(".");
                        try
                        {
                            //存在当前实体才折分，否则直接使用ID
                            var entityEle = businessInfo.GetEntity(mem.Id.Substring(0, dotIndex));
                            if (entityEle != null)
                            {
                                mem.Id = mem.Id.Substring(dotIndex + 1);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure is logged, and that member keeps its original Id while the
                            // loop continues with the next receiver.
                            LoggerWithContext.Error(Context, "BAS", string.Format("消息接收人初始化异常", ex.Message), ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by all instances and used both to read the incoming payload and to write the
        /// returned one.
        /// </summary>
        private static WorkflowSerializer workflowSerializer;

        static MsgReceiverSelectPlugIn()
        {
            // The serializer is configured with the entity types of the member classes and the
            // WarnMessageMembers container that pass through this dialog.
            workflowSerializer = new WorkflowSerializer(new List<IDataEntityType>()
            {
                OrmUtils.GetDataEntityType(typeof(BaseMember)),
                OrmUtils.GetDataEntityType(typeof(DepartmentMemeber)),
                OrmUtils.GetDataEntityType(typeof(PostMemeber)),
                OrmUtils.GetDataEntityType(typeof(ReportLineMemeber)),
                OrmUtils.GetDataEntityType(typeof(RoleMember)),
                OrmUtils.GetDataEntityType(typeof(StaffMember)),
                OrmUtils.GetDataEntityType(typeof(UserMember)),
                OrmUtils.GetDataEntityType(typeof(VariableMember)),
                OrmUtils.GetDataEntityType(typeof(WarnMessageMembers)),
                OrmUtils.GetDataEntityType(typeof(VariableMemberForPhoneMSG)),
                OrmUtils.GetDataEntityType(typeof(VariableMemberForMailMSG))
            });
        }
    }
}
