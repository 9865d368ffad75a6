/*
 * Opens the variable picker for variable participants. For the variable name field, matched in any
 * letter case, it points ContextKey and ContextName at the variable key and name fields and shows
 * the handler's design context data filtered for variables. Other fields get no custom F7
 * handling.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// ParticipantList插件
    /// </summary>
    [Description("变量型参与人设计界面")]
    public class VariableMembersEdit : BaseMembersEdit<VariableHandler>
    {
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            string fieldKey = e.FieldKey.ToUpperInvariant();
            switch (fieldKey)
            {
                case "FVARIABLENAME":
                    this.ContextKey = "FVariableKey";
                    this.ContextName = "FVariableName";

                    // MemberHandler.FlowDesignContextData must be set before this F7 fires.
                    this.ShowDesignContextForm(
                        this.MemberHandler.FlowDesignContextData.FilteredDesignContextDataForVar);
                    break;
            }
        }
    }
}
