/*
 * Lists process instance records, by default only those of the current user, newest first. Opener
 * parameters can turn off the user filter or hide the toolbar. Toolbar items, row double-clicks
 * and the discussion-count cell open the bill, the flow chart, the discussion list or a history
 * list in a new main tab. The lookup on the object-type filter field is limited to types that have
 * a process definition with FEnableStatus 0.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using Kingdee.BOS.Workflow.Model;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Kingdee.BOS.Util.HotUpdate]
    public class ProcInstSearchList : AbstractListPlugIn
    {
        public override void PrepareFilterParameter(FilterArgs e)
        {
            // A missing OpenParameter or a missing "IsValidateUser" value counts as true, so the
            // user filter is the default. Only a value that Convert.ToBoolean reads as false shows
            // every user's records, and a string it cannot parse throws.
            object value = (View.OpenParameter == null) ? null : View.OpenParameter.GetCustomParameter("IsValidateUser");
            if ((value == null) || Convert.ToBoolean(value))
            {
                e.AppendQueryFilter(string.Format(" FUSERID={0}", Context.UserId));
            }
            e.AppendQueryOrderby(" FCREATETIME Desc ");
        }

        public override void AfterBindData(EventArgs e)
        {
            object value = (View.OpenParameter == null) ? null : View.OpenParameter.GetCustomParameter("IsHideMenu");
            // Here a missing value counts as false: menus are hidden only when "IsHideMenu"
            // converts to true. Otherwise the discussion item is docked to the right.
            if ((value != null) && Convert.ToBoolean(value))
            {
                View.GetMainBarItem("tbFilter").Visible = false;
                View.GetMainBarItem("tbViewBill").Visible = false;
                View.GetMainBarItem("tbViewProcess").Visible = false;
                View.GetMainBarItem("tbRefresh").Visible = false;
                View.GetMainBarItem("tbWFShowDiscuss").Visible = false;
                View.GetMainBarItem("ToolBar").Visible = false;
            }
            else
            {
                WorkflowPlugInHelper.SetMenuDockRight(View, "tbWFShowDiscuss");
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Upper-casing the key lets the upper-case case labels match any casing of the key.
            var barItemKey = e.BarItemKey.ToUpper();
            switch (barItemKey)
            {
                case "TBVIEWBILL":
                    ShowBill();
                    break;
                case "TBVIEWPROCESS":
                    ShowProcess();
                    break;
                case "TBVIEWBACKUP":
                    // 查看流程历史信息界面
                    OpenBackupView();
                    break;
                case "TBWFSHOWDISCUSS":
                    {
                        // The discussion list is opened for the focused row only.
                        ListSelectedRow rowInfo = (this.View as IListView).CurrentSelectedRowInfo;
                        if (rowInfo == null)
                            return;
                        string primaryKeyValue = rowInfo.PrimaryKeyValue;
                        DynamicFormShowParameter parameter =
                            WorkflowPlugInHelper.GetShowParameterDiscussList(this.View, primaryKeyValue);
                        View.ShowForm(parameter);
                    }
                    break;
            }
        }
        //过滤掉未启动的单据类型
        public override void BeforeFilterGridF7Select(BeforeFilterGridF7SelectEventArgs e)
        {
            base.BeforeFilterGridF7Select(e);
            // The key may carry a sub-path, and only the part before the first dot is compared.
            // For example, "FObjectType.FName" still matches "FObjectType".
            string key = e.Key.Split(new char[] { '.' })[0];
            if (StringUtils.EqualsIgnoreCase(key, "FObjectType"))
            {
                // Assigning Filter replaces any filter the lookup already had rather than adding
                // to it.
                e.ListFilterParameter.Filter = string.Format(" FID in (select FObjectTypeId from t_WF_ProcDef where FEnableStatus = {0})", 0);
            }
        }
        /// <summary>
        /// 双击打开办理界面
        /// </summary>
        /// <param name="e"></param>
        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            ShowBill();
            // Cancelling the event after opening the bill stops any further handling of the
            // double-click.
            e.Cancel = true;
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Row is treated as 1-based, as in the running list: row n reads CurrentPageRowsInfo[n
            // - 1].
            if (e.Row < 1)
                return;
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FDiscussCount"))
            {
                string procInstId = base.ListView.CurrentPageRowsInfo[e.Row - 1].PrimaryKeyValue;
                DynamicFormShowParameter parameter = WorkflowPlugInHelper.GetShowParameterDiscussList(this.View, procInstId);
                View.ShowForm(parameter);
            }
        }

        private void ShowBill()
        {
            ListSelectedRow rowInfo = (this.View as IListView).CurrentSelectedRowInfo;
            if (rowInfo == null)
                return;
            ProcManageServiceHelper.GetFormIdAndKeyValue(View.Context, rowInfo.PrimaryKeyValue, out string formId, out string KeyValue);
            WorkflowPlugInHelper.OpenBillWindow(base.View, formId, KeyValue, false);
        }

        private void ShowProcess()
        {
            ListSelectedRow rowInfo = (this.View as IListView).CurrentSelectedRowInfo;
            if (rowInfo == null)
                return;
            string primaryKeyValue = rowInfo.PrimaryKeyValue;
            WorkflowPlugInHelper.ShowWorkflowChartFormByProcInstId(base.View, primaryKeyValue);
        }

        private void OpenBackupView()
        {
            // A fresh GUID page id is made on each click, and the history list is parented to the
            // console page and opened as a new main tab.
            ListShowParameter listShowParameter = new ListShowParameter()
            {
                Context = base.Context,
                PageId = Guid.NewGuid().ToString(),
                FormId = WFBillConst.ProcInstSearchEndHis,
                ParentPageId = this.View.Context.ConsolePageId
            };
            listShowParameter.OpenStyle.TagetKey = "FMainTab";
            listShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            this.View.ShowForm(listShowParameter);
        }
    }
}
