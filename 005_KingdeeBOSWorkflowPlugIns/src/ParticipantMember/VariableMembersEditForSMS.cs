/*
 * Opens the variable picker for SMS variable participants. For the variable name field, matched in
 * any letter case, it points ContextKey and ContextName at the variable key and name fields. It
 * then copies the qualifying design context entries into a new JSONArray and shows only that
 * subset.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using System;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.JSON;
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
    public class VariableMembersEditForSMS : BaseMembersEdit<VariableHandlerForSMS>
    {
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            string fieldKey = e.FieldKey.ToUpperInvariant();
            switch (fieldKey)
            {
                case "FVARIABLENAME":
                    this.ContextKey = "FVariableKey";
                    this.ContextName = "FVariableName";
                    // 只展示参数个数少于5个的变量
                    var canUseVariableParas = new JSONArray();
                    // Each design context entry is enumerated as a JSONArray; an entry of 4
                    // elements is kept, one of 5 or more is left out, and the handler's own
                    // context data is not changed.
                    foreach (JSONArray variable in this.MemberHandler.FlowDesignContextData.DesignContextData)
                    {
                        if(variable.Count < 5)
                        {
                            canUseVariableParas.Add(variable);
                        }
                    }
                   
                    this.ShowDesignContextForm(canUseVariableParas);
                    break;
            }
        }
    }
}
