/*
 * Edits the receiver list of a system monitoring message node and returns the result to the form
 * that opened it. On initialize, it decodes the Base64 "inputData" parameter into
 * WarnMessageMembers and sets those receivers as a constant argument on a new
 * WarnMsgParticipantAction. It also adds the variable rows from "veriablesData" to the design
 * context. The inherited GetValue and SetValue move receivers between that action and the form. On
 * the return button, it re-reads the form, serializes the receivers with the shared static
 * serializer and builds a grouped display text, then returns both as one pair and closes.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.PlugIns.ProcDesign;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.Warn
{
    /// <summary>
    /// 系统监控节点接收者设计器插件
    /// </summary>
    public class WarnMsgParticipantPlugin : ProcDesignBaseEdit<ActionEventExtend>
    {
        /// <summary>
        /// A single instance both decodes the incoming "inputData" and encodes the value handed
        /// back, so both directions register exactly this list of member and container types.
        /// </summary>
        static WorkflowSerializer workflowSerializer = new WorkflowSerializer(new List<IDataEntityType>
            {
                OrmUtils.GetDataEntityType(typeof(BaseMember)),
                OrmUtils.GetDataEntityType(typeof(DepartmentMemeber)),
                OrmUtils.GetDataEntityType(typeof(PostMemeber)),
                OrmUtils.GetDataEntityType(typeof(ReportLineMemeber)),
                OrmUtils.GetDataEntityType(typeof(RoleMember)),
                OrmUtils.GetDataEntityType(typeof(StaffMember)),
                OrmUtils.GetDataEntityType(typeof(UserMember)),
                OrmUtils.GetDataEntityType(typeof(VariableMember)),
                OrmUtils.GetDataEntityType(typeof(WarnMessageMembers))
            });

        /// <summary>
        /// 统一初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Extension plug-ins get OnInitialize before this form sets up its own action element
            // and context.
            InvokePluginMethod("OnInitialize", e);
            //消息节点逻辑
            string inputData = e.Paramter.GetCustomParameter("inputData").ToString();
            ActionEventExtend actionEvent = new ActionEventExtend();
            WarnMsgParticipantAction warnAction = new WarnMsgParticipantAction();
            actionEvent.ActionEvent = warnAction;
            // With empty input, the action's Receivers keeps whatever value a new
            // WarnMsgParticipantAction starts with.
            if (!string.IsNullOrEmpty(inputData))
            {
                // The decoded container's Receivers become a constant argument, which
                // GetSerializeValue and GetDisplayString later read back with GetConstValue.
                WarnMessageMembers warnMessageMembers = workflowSerializer.DeserializeFromBase64<WarnMessageMembers>(inputData);
                var argument = new InArgument<IEnumerable<IMember>>();
                argument.SetConstValue<IEnumerable<IMember>>(warnMessageMembers.Receivers);
                warnAction.Receivers = argument;
            }

            // The context must exist before SetVeriables runs, because that method adds rows to
            // it.
            _flowDesignContextData = new Kingdee.BOS.Workflow.PlugIns.PlugInHelper.FlowDesignContextData(this.Context, actionEvent);
            SetVeriables(e);
            // The base class reads and writes the action through _wfElement, so GetValue, SetValue
            // and the methods below all depend on this assignment.
            this._wfElement = actionEvent;
        }

        /// <summary>
        /// 设置自动解析变量
        /// </summary>
        /// <param name="parameter"></param>
        private void SetVeriables(InitializeEventArgs parameter)
        {
            JSONArray jsonArray = parameter.Paramter.GetCustomParameters()["veriablesData"] as JSONArray;
            // A missing or empty array adds nothing, and the context then has only what its
            // constructor set up.
            if (jsonArray != null && jsonArray.Count > 0)
            {
                _flowDesignContextData.AddDynamicTextData(jsonArray);
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            InvokePluginMethod("BarItemClick", e);
            // Keys are compared in upper case, so "tbReturn" and "TBRETURN" both take the return
            // branch.
            switch (e.BarItemKey.ToUpper())
            {
                // 返回
                case "TBRETURN":
                    ReturnData();
                    break;
                // 取消
                case "TBCANCEL":
                    // Cancel closes without calling ReturnToParentWindow, so the parent gets no
                    // new value.
                    View.Close();
                    break;
            }
        }

        /// <summary>
        /// 返回
        /// </summary>
        private void ReturnData()
        {// 获取当前新的参与者对象
            // GetValue runs first so that the serialized value and the display text both come from
            // what is on the form now, not from the initial input. The pair returned has the
            // display text as its key and the Base64 value as its value.
            GetValue();

            // 获取新的参与者序列化值
            var newParticipantValue = GetSerializeValue();
            // 获取新的显示字符串
            var newDisplayString = GetDisplayString();

            // 加载数据
            View.ReturnToParentWindow(new KeyValuePair<string, string>(newDisplayString, newParticipantValue));

            // close
            View.Close();
        }
        /// <summary>
        /// 获取序列化后的值
        /// </summary>
        /// <returns></returns>
        private string GetSerializeValue()
        {
            var actionEvent = this._wfElement.ActionEvent as WarnMsgParticipantAction;
            var receiversValue = actionEvent.Receivers.GetConstValue<IEnumerable<IMember>>();
            // No receivers gives an empty string rather than an encoded empty container.
            if (receiversValue == null || receiversValue.Count() == 0)
            {
                return string.Empty;
            }
            else
            {
                WarnMessageMembers warnMessageMembers = new WarnMessageMembers();
                var receiverList = receiversValue.ToList();
                for (int i = 0; i < receiverList.Count; i++)
                {
                    IMember member = receiverList[i];
                    // 如果汇报关系参与类型为未知时刷新其参与类型
                    var reportLine = member as ReportLineMemeber;
                    // Report-line and variable members whose type is still UnKnow are changed in
                    // place on the member objects, so the display text built afterwards works with
                    // the same updated objects.
                    if (reportLine != null && reportLine.ParticipantType == ParticipantType.UnKnow)
                    {
                        reportLine.ParticipantType = getParticipantTypeByKey(reportLine.Id);
                    }
                    // 如果变量参与类型为未知时刷新其参与类型
                    var varReportLine = member as VariableMember;
                    if (varReportLine != null && varReportLine.ParticipantType == ParticipantType.UnKnow)
                    {
                        varReportLine.ParticipantType = getParticipantTypeByKey(varReportLine.Id);
                    }
                    warnMessageMembers.Receivers.Add(member);
                }
                // Output uses the same container type and serializer that OnInitialize decodes, so
                // a returned value can be opened again as input.
                return workflowSerializer.SerializeToBase64(warnMessageMembers);
            }
        }

        /// <summary>
        /// 获取参与类型
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private ParticipantType getParticipantTypeByKey(string key)
        {
            // Only JSONArray rows are checked, and the first row that qualifies wins. For example,
            // a row whose element 1 is "abc" and whose element 4 is a ParticipantType matches the
            // key "ABC", and that type is returned.
            foreach (var item in this._flowDesignContextData.ApprovalActivityDynamicTextData.OfType<JSONArray>())
            {
                if (item.Count > 4 && item[4] is ParticipantType && item[1].ToString().EqualsIgnoreCase(key))
                {
                    return (ParticipantType)item[4];
                }
            }
            // Without a match the member stays UnKnow.
            return ParticipantType.UnKnow;
        }

        /// <summary>
        /// 获取展示字符串
        /// </summary>
        /// <returns></returns>
        private string GetDisplayString()
        {
            var actionEvent = this._wfElement.ActionEvent as WarnMsgParticipantAction;
            var receiversValue = actionEvent.Receivers.GetConstValue<IEnumerable<IMember>>();
            // Names are grouped by the localized type label. Duplicate names are kept, and the
            // order within a group follows the receivers.
            var memberTypeObjects = new Dictionary<string, List<string>>();
            if (receiversValue != null)
            {
                foreach (var member in receiversValue)
                {
                    var type = member.GetType();
                    if (memberTypeObjects.ContainsKey(GetMemberTypeName(type)))
                    {
                        memberTypeObjects[GetMemberTypeName(type)].Add(member.Name);
                    }
                    else
                    {
                        memberTypeObjects[GetMemberTypeName(type)] = new List<string> { member.Name };
                    }
                }
            }
            var sb = new StringBuilder();
            // 当用户监控人时先输出后续再输出其他类型监控人
            var userType = ResManager.LoadKDString("用户", "002406030017329", SubSystemType.BOS);
            if (memberTypeObjects.ContainsKey(userType))
            {
                // User names come first with no label. For example, users u1 and u2 plus role r1
                // give "u1,u2,<role label>(r1)".
                sb.Append(string.Join(",", memberTypeObjects[userType]));
                sb.Append(",");
                memberTypeObjects.Remove(userType);
            }
            // Every other group is written as "label(name,name)" followed by a comma.
            foreach (var key in memberTypeObjects.Keys)
            {
                sb.Append(key).Append("(").Append(string.Join(",", memberTypeObjects[key])).Append(")").Append(",");
            }
            var result = sb.ToString();
            if (!string.IsNullOrEmpty(result))
            {
                // Every append ends in a comma, so removing the last character only drops the
                // trailing separator. No receivers gives an empty string.
                result = result.Substring(0, result.Length - 1);
            }
            return result;
        }

        /// <summary>
        /// 成员类型名称
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetMemberTypeName(Type type)
        {
            // Types are matched exactly with Equals, so a subclass of any type listed here falls
            // through to the "other" label.
            if (type.Equals(typeof(UserMember)))
            {
                return ResManager.LoadKDString("用户", "002406030017329", SubSystemType.BOS);
            }
            else if (type.Equals(typeof(RoleMember)))
            {
                return ResManager.LoadKDString("角色", "002406030017338", SubSystemType.BOS);
            }
            else if (type.Equals(typeof(StaffMember)))
            {
                return ResManager.LoadKDString("员工", "002406030017968", SubSystemType.BOS);
            }
            else if (type.Equals(typeof(PostMemeber)))
            {
                return ResManager.LoadKDString("岗位", "002406030017335", SubSystemType.BOS);
            }
            else if (type.Equals(typeof(DepartmentMemeber)))
            {
                return ResManager.LoadKDString("部门", "002406030017332", SubSystemType.BOS);
            }
            else if (type.Equals(typeof(ReportLineMemeber)))
            {
                return ResManager.LoadKDString("汇报关系", "002406030017344", SubSystemType.BOS);
            }
            else if (type.Equals(typeof(VariableMember)))
            {
                return ResManager.LoadKDString("关联用户", "002406030017971", SubSystemType.BOS);
            }
            else
            {
                return ResManager.LoadKDString("其他", "002406030017974", SubSystemType.BOS);
            }
        }

        /// <summary>
        /// 获取界面数据
        /// </summary>
        protected override void GetValue()
        {
            // Replaces the action's Receivers with what the inherited GetReceiverValue reads from
            // the form.
            var actionEvent = this._wfElement.ActionEvent as WarnMsgParticipantAction;
            actionEvent.Receivers = GetReceiverValue();
        }

        /// <summary>
        /// 填充设置页面的值
        /// </summary>
        protected override void SetValue()
        {
            // Fills the form from the action's current Receivers, which come from the decoded
            // input when there was any.
            var actionEvent = this._wfElement.ActionEvent as WarnMsgParticipantAction;
            SetReceiverValue(actionEvent.Receivers);
        }

        /// <summary>
        /// 刷新值之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            // Only forwards the event to extension plug-ins. No check of its own happens here.
            InvokePluginMethod("BeforeUpdateValue", e);
        }
    }
}
