/*
 * Design-form plugin for a message-receiver phone-number variable member, built the same way as
 * the email variant. Opening the variable name lookup sets the context key and name to the
 * variable fields and shows the handler's message-variable design context.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper.ParticipantMember;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    [Description("消息接收人手机号变量设计界面插件")]
    public class PhoneVariableEdit : BaseMembersEdit<PhoneVariableHandler>
    {
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Field keys are compared upper-cased, so a lookup on any field other than
            // FVARIABLENAME leaves the event untouched here.
            var field = e.FieldKey.ToUpperInvariant();
            switch (field)
            {
                case "FVARIABLENAME":
                    {
                        ContextKey = MemberDefine.FVariableKey;
                        ContextName = MemberDefine.FVariableName;
                        ShowDesignContextForm(MemberHandler.FlowDesignContextData.DesignContextDataForMessageVar);
                        break;
                    }
            }
        }
    }
}
