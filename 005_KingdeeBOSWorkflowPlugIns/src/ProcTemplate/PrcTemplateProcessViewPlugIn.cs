/*
 * Shows the processes and versions linked to a workflow template as entry rows, and opens the
 * chart of the selected version. On initialize the template model is loaded by the tmpid open
 * parameter. After new data is created, FillData adds one row per launch config with its process
 * and version. The tbView button opens the chart for the version in the current row in a new main
 * tab.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    /// <summary>
    /// 流程关联版本列表界面插件
    /// </summary>
    public class PrcTemplateProcessViewPlugIn : AbstractDynamicFormPlugIn
    {
        const string ENTITY_KEY = "FPrcViewEntity";
        const string FPRC_KEY = "FPrc";
        const string FVER_KEY = "FVer";
        const string VIEWPRC_KEY = "tbView";

        private WorkFlowTemplateModel _model;
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            LoadParam();
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            FillData();
        }

        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, VIEWPRC_KEY))
            {
                ShowWorkflowChart();
            }
        }

        private void ShowWorkflowChart()
        {
            // Uses the entry's current row; a row whose version is empty does nothing.
            int row = this.View.Model.GetEntryCurrentRowIndex(ENTITY_KEY);
            var version = this.View.Model.GetValue(FVER_KEY, row) as DynamicObject;
            if (version != null)
            {
                string versionId = version["Id"].ToString();
                WorkflowPlugInHelper.ShowWorkflowChartFormByVersionId(this.View, versionId, ShowType.MainNewTabPage);
            }
        }

        private void LoadParam()
        {
            var templateKey = this.View.OpenParameter.GetCustomParameter("tmpid");
            if (templateKey != null)
            {
                // When tmpid is absent, _model stays null.
                _model = (WorkFlowTemplateModel)BusinessDataServiceHelper.LoadSingle(this.View.Context, templateKey, WorkFlowTemplateModel.WorkFlowTemplateModelType);
            }
        }

        private void FillData()
        {
            // row follows the index of each appended row, so values land in the new row as long as
            // the entry starts empty; e.g. with two launch configs, rows 0 and 1 get the first and
            // second.
            int row = 0;
            foreach (var prc in _model.PrcLaunchConfig)
            {
                this.View.Model.CreateNewEntryRow(ENTITY_KEY);
                this.View.Model.SetValue(FPRC_KEY, prc.PrcID, row);
                this.View.Model.SetValue(FVER_KEY, prc.Version, row);
                row++;
            }
        }
    }
}
