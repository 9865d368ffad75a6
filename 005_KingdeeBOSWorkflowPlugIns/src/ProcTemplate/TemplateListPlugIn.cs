/*
 * Filters a workflow template list down to rows with FTMPID>0, gates opening a template's bill
 * form on a permission check, and lets the user add the selected templates to their favorites.
 * Toolbar clicks arrive in BarItemClick, and the "btnAddFaver" key runs AddFavorTemplate.
 * AddFavorTemplate loads the favorites form metadata once and keeps it in _faverMetaDate. It then
 * builds one record per selected template that is not yet a favorite for the current user and
 * organization, and saves those records in a single batch. Double-clicking a row calls the
 * inherited ShowBillForm. GetTemplateID, GetFormPKValue and BeforeOpenBillForm are the base-class
 * hooks overridden here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    [HotUpdate]
    public class TemplateListPlugIn : BaseTemplateListPlugIn
    {
        #region 属性字段

        private const string LAUNCH_ITEM = "btnLaunch";
        private const string ADDFAVER_ITEM = "btnAddFaver";
        /// <summary>
        /// 起草流程表单命令
        /// </summary>
        private const string LAUCHFORM_KEY = "wf_LaunchProcess";
        /// <summary>
        /// 我的收藏表单命令
        /// </summary>
        private const string FAVERFORM_KEY = "wf_MyFaver";
        private const string TEMPLATE_KEY = "Template_Id";
        private const string ORG_KEY = "OrgId_Id";
        private const string USER_KEY = "UserId_Id";
        private const string TBVIEW_KEY = "tbView";
        private const string VIEWPRC_KEY = "wf_ViewProcess";
        /// <summary>
        /// 我的收藏表单元数据
        /// </summary>
        private FormMetadata _faverMetaDate;

        #endregion 

        /// <summary>
        /// The base filter is kept and FTMPID&gt;0 is appended with AND, so any conditions the base
        /// class built still apply.
        /// </summary>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            //只过滤流程模板
            e.FilterString = StringUtils.JoinFilterString(e.FilterString, "FTMPID>0", "AND");
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Only the add-favorites key is handled here; every other key has already gone through
            // the base call and is ignored.
            switch (e.BarItemKey)
            {
                    //添加收藏
                case ADDFAVER_ITEM:
                    AddFavorTemplate();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns whatever CheckBillAuth decides; formKeyValue is not consulted.
        /// </summary>
        protected override bool BeforeOpenBillForm(WorkFlowTemplateModel model, string formKeyValue)
        {
            if (!CheckBillAuth(model))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Always returns null, so the selected row never supplies a form primary key.
        /// </summary>
        protected override string GetFormPKValue(ListSelectedRow row)
        {
            return null;
        }

        /// <summary>
        /// Reads only the current row, not the whole multi-selection; with no current row it shows
        /// a notice and returns null.
        /// </summary>
        protected override string GetTemplateID()
        {
           ListSelectedRow row = ListView.CurrentSelectedRowInfo;
           if (row == null)
           {
               View.ShowErrMessage(ResManager.LoadKDString("请选择流程！", "002406030017947", SubSystemType.BOS, new object[0]), "", MessageBoxType.Notice);
               return null;
           }
           return row.PrimaryKeyValue;
        }

        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            ShowBillForm();
        }

        /// <summary>
        /// 添加收藏
        /// </summary>
        private void AddFavorTemplate()
        {
            // Unlike GetTemplateID, this works on every selected row.
            ListSelectedRowCollection rows = (View as IListView).SelectedRowsInfo;
            // Metadata is loaded on the first add and reused by later clicks on this plug-in
            // instance.
            if (_faverMetaDate == null)
            {
                _faverMetaDate = MetaDataServiceHelper.Load(View.Context, FAVERFORM_KEY, true) as FormMetadata;
            }

            List<DynamicObject> faverObjs = new List<DynamicObject>();
            for (int i = 0; i < rows.Count; i++)
            {
                // Convert.ToInt64 throws if a row's primary key is not numeric, which aborts the
                // whole batch before anything is saved.
                long templateId = Convert.ToInt64(rows[i].PrimaryKeyValue);
                long orgId = View.Context.CurrentOrganizationInfo.ID;
                long userId = View.Context.UserId;
                //检查模板是否已经收藏
                if (!WorkflowTemplateServiceHelper.CheckFaverExist(View.Context, templateId, userId, orgId))
                {
                    // Reached only for templates not already favorited by this user in this
                    // organization, so repeated clicks add no duplicates.
                    DynamicObject faverObj = new DynamicObject(_faverMetaDate.BusinessInfo.GetDynamicObjectType());
                    faverObj[TEMPLATE_KEY] = templateId;
                    faverObj[ORG_KEY] = orgId;
                    faverObj[USER_KEY] = userId;
                    faverObjs.Add(faverObj);
                }
            }
            // Save is skipped when nothing new remains, for example when no rows are selected or
            // all are already favorites.
            if (faverObjs.Count > 0)
            {
                BusinessDataServiceHelper.Save(View.Context, faverObjs.ToArray());
            }
            // The success message is shown even when no record was saved.
            View.ShowMessage(ResManager.LoadKDString("添加收藏成功！", "002406030017950", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
        }
    }
}
