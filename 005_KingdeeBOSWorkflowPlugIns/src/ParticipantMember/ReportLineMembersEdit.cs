/*
 * Opens the design-context picker for the report-line reference field, offering the filtered
 * reference context data. ContextKey and ContextName are first pointed at FReferenceKey and
 * FReference, so the chosen item's key and name land in those columns.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 汇报关系型参与人设计界面
    /// </summary>
    [Description("汇报关系型参与人设计界面")]
    public class ReportLineMembersEdit : BaseMembersEdit<ReportLineHandler>
    {
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Upper-casing makes the match case-insensitive; other fields fall through untouched.
            string fieldKey = e.FieldKey.ToUpperInvariant();
            switch (fieldKey)
            {
                case "FREFERENCE":
                    ContextKey = "FReferenceKey";
                    ContextName = "FReference";
                    ShowDesignContextForm(MemberHandler.FlowDesignContextData.FilteredDesignContextDataForRef);
                    break;
                default:
                    break;
            }
        }
    }
}
