/*
 * Lists favourite workflow templates and resolves a selected favourite row to its template. The
 * list filter keeps only rows whose FTemplate reference is above zero, and opening a bill first
 * requires CheckBillAuth to pass. GetWorkflowModel and GetTemplateID both load the favourite
 * record by the row's primary key and read the template id through the reference property of the
 * FTemplate base-data field.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;

namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    /// <summary>
    /// 我收藏的流程界面插件
    /// </summary>
    [HotUpdate]
    public class MyFaverTemplatePlugIn : BaseTemplateListPlugIn
    {
        const string FTEMPLATE_KEY = "FTemplate";

        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // Adds the condition to any incoming filter with AND, so rows without a linked
            // template are never listed.
            e.FilterString = StringUtils.JoinFilterString(e.FilterString, "FTemplate>0", "AND");
        }

        protected override bool BeforeOpenBillForm(WorkFlowTemplateModel model, string formKeyValue)
        {
            return CheckBillAuth(model);
        }

        protected override string GetFormPKValue(ListSelectedRow row)
        {
            // No primary key is returned, so the bill is opened without pointing at an existing
            // record.
            return null;
        }

        protected override WorkFlowTemplateModel GetWorkflowModel(ListSelectedRow row)
        {
            var key = row.PrimaryKeyValue;
            var biz = this.View.BillBusinessInfo.GetDynamicObjectType();
            // Loads the favourite record, then follows its template reference to load the full
            // template model; a missing reference gives an empty id string.
            var faver = BusinessDataServiceHelper.LoadSingle(this.View.Context, key, biz);
            var field = this.View.BillBusinessInfo.GetField(FTEMPLATE_KEY) as BaseDataField;
            var templateId = Convert.ToString(field.RefIDDynamicProperty.GetValue(faver));
            return (WorkFlowTemplateModel)BusinessDataServiceHelper.LoadSingle(this.Context, templateId, WorkFlowTemplateModel.WorkFlowTemplateModelType);
        }

        protected override string GetTemplateID()
        {
            var currentRow = ListView.CurrentSelectedRowInfo;
            // Without a selected row the user is asked to choose a process and null is returned;
            // null is also returned when the favourite has no template reference.
            if(currentRow == null)
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择流程", "002406030017857", Kingdee.BOS.Resource.SubSystemType.FORM), "", MessageBoxType.Notice);
                return null;
            }
            string dataKey = currentRow.PrimaryKeyValue;
            var faverData = BusinessDataServiceHelper.LoadSingle(this.View.Context, dataKey, this.View.BillBusinessInfo.GetDynamicObjectType());
            var templateField = (this.View.BillBusinessInfo.GetField(FTEMPLATE_KEY)) as BaseDataField;
            var templateKey = templateField.RefIDDynamicProperty.GetValue(faverData);
            if (templateKey == null)
            {
                return null;
            }
            return templateKey.ToString();
        }
    }
}
