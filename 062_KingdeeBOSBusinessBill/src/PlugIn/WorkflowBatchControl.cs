/*
 * List plug-in for workflow batch approval that removes columns the workflow activity marks as
 * hidden. The first selected assignment id is read from the open parameters when the list
 * initializes. When filter parameters are prepared, that id is used to fetch the activity's batch
 * field settings, and each matching invisible field is taken out of the list's columns.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Core.CommonFilter;

namespace Kingdee.BOS.Business.Bill.PlugIn
{
    /// <summary>
    /// 批审控制个性化
    /// </summary>
    public class WorkflowBatchControl : AbstractListPlugIn
    {
        /// <summary>
        /// 批审时选中的第一个单据的AssignId, 用于控制界面显示
        /// </summary>
        private string _firstAssignId = "";

        public override void OnInitialize(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.InitializeEventArgs e)
        {
            // A missing parameter, or one that is not a string, leaves null here, and
            // SetFieldStatus then does nothing.
            _firstAssignId = e.Paramter.GetCustomParameter("WfFirstAssignId") as string;
        }

        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);

            // Runs after the base preparation, so it removes from the columns the base has already
            // set up.
            SetFieldStatus(e);            
        }
        /// <summary>
        /// 批量处理字段展示设置
        /// </summary>
        /// <param name="e"></param>
        private void SetFieldStatus(FilterArgs e)
        {
            if (string.IsNullOrWhiteSpace(_firstAssignId))
            {
                return;
            }

            var elementControl = Kingdee.BOS.Workflow.ServiceHelper.WorkflowTemplateServiceHelper.GetActivityControlByAssignId(this.View.Context, _firstAssignId);
            // With no activity control or no batch field settings, every column is left as it is.
            if (elementControl == null || elementControl.BatchFieldElementCollection == null || elementControl.BatchFieldElementCollection.Count <= 0)
            {
                return;
            }

            // Only non-null entries whose IsVisable flag is false count as hidden.
            var hideFields = from i in elementControl.BatchFieldElementCollection where i != null && i.IsVisable == false select i;

            foreach (var field in hideFields)
            {
                // Columns are matched by RealKey, ignoring case, and only the first match is
                // removed for each hidden field; hidden fields with no column are ignored.
                var keyField = e.ColumnFields.FirstOrDefault(i => StringUtils.EqualsIgnoreCase(i.RealKey, field.Key));
                if (keyField != null)
                {
                    e.ColumnFields.Remove(keyField);
                }
            }
        }
    }
}
