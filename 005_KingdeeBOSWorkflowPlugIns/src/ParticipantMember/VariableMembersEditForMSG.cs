/*
 * Before an F7 lookup on the variable-name column, opens the variable selection form over the
 * handler's filtered variable context and passes it the keys already present in the
 * FPartipantVariable rows.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper.ParticipantMember;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 参与人变量接收人设计界面插件
    /// </summary>
    [Description("参与人变量接收人设计界面插件")]
    public class VariableMembersEditForMSG : BaseMembersEdit<VariableHandlerForMSG>
    {
        /// <summary>
        /// F7选择前，显示变量选择界面
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Upper-casing makes the match ignore case. Any field other than FVariableName falls
            // through with no action.
            string fieldKey = e.FieldKey.ToUpperInvariant();
            switch (fieldKey)
            {
                case "FVARIABLENAME":
                    // These tell the base edit which columns receive the chosen variable's key and
                    // name.
                    ContextKey = "FVariableKey";
                    ContextName = "FVariableName";
                    var entity = View.BusinessInfo.GetEntity( "FPartipantVariable" );//取实体
                    var entryRows = View.Model.GetEntityDataObject( entity );//当前行取值已经选中的值
                    // Every current row adds its key string, blank rows included, so the selection
                    // form receives every key already in the grid.
                    var existingKeys = new List<string>();
                    if ( entryRows != null )
                    {
                        foreach ( var row in entryRows )
                        {
                            existingKeys.Add( ObjectUtils.GetString( row[ "FVariableKey" ] ) );
                        }
                    }
                    //显示变量选择界面
                    ShowVariableSelectForm( MemberHandler.FlowDesignContextData.FilteredDesignContextDataForVar, existingKeys );
                    break;
            }
        }
    }
}
