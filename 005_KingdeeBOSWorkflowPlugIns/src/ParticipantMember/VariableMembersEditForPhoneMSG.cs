/*
 * Design-form plugin for phone-number variable members whose variable lookup builds its own
 * candidate list instead of passing a single context array. It gathers the variable keys already
 * present in the participant-variable entry rows. It then picks a text-variable source by parent
 * form: warning-participant design gets the headed list of all text data, and any other parent
 * gets the all-text design context. Those arrays are copied into one JSONArray and handed, with
 * the keys, to the variable select form.
 */
using System;
using System.Collections.Generic;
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
    [Description("手机号变量设计界面")]
    public class VariableMembersEditForPhoneMSG : BaseMembersEdit<VariableHandlerForPhoneMSG>
    {
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            var field = e.FieldKey.ToUpperInvariant();
            switch (field)
            {
                case "FVARIABLENAME":
                    {
                        ContextKey = MemberDefine.FVariableKey;
                        ContextName = MemberDefine.FVariableName;

                        var designContextData = new JSONArray();
                        // Existing rows of the FPartipantVariable entry are read so their keys can
                        // go to the select form; a null entity data object leaves the key list
                        // empty.
                        var variableMemberEntity = View.BusinessInfo.GetEntity("FPartipantVariable");
                        var variableMemberObject = View.Model.GetEntityDataObject(variableMemberEntity);
                        var variableMemberKeys = new List<string>();
                        if (variableMemberObject != null)
                        {
                            foreach (DynamicObject variableMemberModel in variableMemberObject)
                            {
                                variableMemberKeys.Add(ObjectUtils.GetString(variableMemberModel[MemberDefine.FVariableKey]));
                            }
                        }

                        // With no parent view this is false and the workflow text-variable branch
                        // is taken; the parent key comparison ignores case.
                        var isVariableEditBase = View.ParentFormView != null && StringUtils.EqualsIgnoreCase(View.ParentFormView.UserParameterKey, "BAS_WarnParticipantDesign");
                        if (isVariableEditBase)
                        {
                            // If the context data or the chosen array is null, nothing is copied
                            // and the select form opens with an empty array.
                            if (MemberHandler.FlowDesignContextData != null && MemberHandler.FlowDesignContextData.AllTextDataWithHead != null)
                            {
                                foreach (JSONArray item in MemberHandler.FlowDesignContextData.AllTextDataWithHead)
                                {
                                    designContextData.Add(item);
                                }
                            }
                        }
                        else
                        {
                            // 获取工作流消息相关的变量基（指定生成文本型变量）
                            if (MemberHandler.FlowDesignContextData != null && MemberHandler.FlowDesignContextData.DesignContextDataForAllText != null)
                            {
                                // Each item is added as a JSONArray, so every element of the
                                // source list must be one.
                                foreach (JSONArray item in MemberHandler.FlowDesignContextData.DesignContextDataForAllText)
                                {
                                    designContextData.Add(item);
                                }
                            }
                        }

                        ShowVariableSelectForm(designContextData, variableMemberKeys);
                        break;
                    }
            }
        }
    }
}
