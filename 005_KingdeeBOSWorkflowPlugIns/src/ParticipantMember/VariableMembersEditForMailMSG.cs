/*
 * Before an F7 lookup on the variable-name column, builds the list of selectable variables from
 * the handler's design context and opens the selection form with the keys already in the
 * FPartipantVariable rows. The header-inclusive set is used under the warning-participant parent
 * form, and the all-text set otherwise.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper.ParticipantMember;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 邮箱变量接收人设计界面插件
    /// </summary>
    [Description("邮箱变量设计界面")]
    public class VariableMembersEditForMailMSG : BaseMembersEdit<VariableHandlerForMailMSG>
    {
        /// <summary>
        /// 构型每一行成员添加
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            string fieldKey = e.FieldKey.ToUpperInvariant();
            // Starts empty and stays empty when the context or the chosen set is null. In that
            // case the selection form gets an empty list instead of an exception.
            JSONArray variableContextData = new JSONArray();
            switch ( fieldKey )
            {
                case "FVARIABLENAME": //上下文字段
                    // These tell the base edit which columns receive the chosen variable's key and
                    // name.
                    ContextKey = "FVariableKey";
                    ContextName = "FVariableName";
                    var entity = View.BusinessInfo.GetEntity("FPartipantVariable");//取实体
                    var entryRows = View.Model.GetEntityDataObject( entity );//当前行取值已经选中的值
                    // Every current row adds its key string, blank rows included, so the selection
                    // form receives every key already chosen.
                    var existingKeys = new List<string>();
                    if ( entryRows != null ) {
                        foreach ( var row in entryRows) {
                            existingKeys.Add( ObjectUtils.GetString( row[ "FVariableKey" ] ) );
                            }
                        }                       
                    //主动消息接收人都可以取表头上下文，邮箱类消息接收人只可以选消息
                    if ( View.ParentFormView != null && StringUtils.EqualsIgnoreCase( View.ParentFormView.UserParameterKey, "BAS_WarnParticipantDesign" ) )
                    {
                        // Under a parent form whose UserParameterKey is BAS_WarnParticipantDesign
                        // (case ignored), AllTextDataWithHead is copied. Each item is cast to
                        // JSONArray as it is added, so the set must hold only JSONArray items.
                        if ( this.MemberHandler.FlowDesignContextData != null
                            && this.MemberHandler.FlowDesignContextData.AllTextDataWithHead != null )
                        {
                            foreach ( JSONArray designContextData in this.MemberHandler.FlowDesignContextData.AllTextDataWithHead )
                              {
                                 variableContextData.Add( designContextData );
                              }                            
                        }
                    }
                    else
                    {
                        // For any other parent, or for none, DesignContextDataForAllText is copied
                        // with the same null guard and JSONArray cast.
                        // VariableHandlerForPhoneMSG.SetReceivers uses the same test to choose
                        // where names are looked up.
                        if ( this.MemberHandler.FlowDesignContextData != null
                            && this.MemberHandler.FlowDesignContextData.DesignContextDataForAllText != null )
                        {
                            foreach ( JSONArray designContextData in this.MemberHandler.FlowDesignContextData.DesignContextDataForAllText )
                            {
                                variableContextData.Add( designContextData );
                            }

                        }
                    }

                    //显示变量选择界面
                    ShowVariableSelectForm( variableContextData, existingKeys );
                    break;
            }
        }
    }
}
