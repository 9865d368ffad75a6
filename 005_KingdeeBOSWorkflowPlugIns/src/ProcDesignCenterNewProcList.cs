/*
 * Opens the workflow designer for the process definition picked in a list, from either a row
 * double-click or the "tbOk" toolbar button. Both entry points call NavigateToWorkflowDesigner.
 * That method reads the current selected row, checks the modify permission, loads only the row's
 * FProcessType, and opens the designer in "Edit" mode. AfterBindData switches the FList grid to
 * single selection, which matches the one current row that navigation reads.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Workflow.PlugIns.ProcManage;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class ProcDesignCenterNewProcList : AbstractListPlugIn
    {
        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            // 跳转到流程设计界面
            this.NavigateToWorkflowDesigner();
        }

        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            // Only the "tbOk" key, compared case-insensitively, opens the designer; every other
            // toolbar item falls through and does nothing here.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbOk"))
            {
                this.NavigateToWorkflowDesigner();
            }
            
        }
        public override void AfterBindData(EventArgs e)
        {
            EntryGrid fList = this.View.GetControl<EntryGrid>("FList");
            // The grid may not be found in the view, so the property is set only when the control
            // exists.
            if (null != fList)
                fList.SetCustomPropertyValue("IsListMultiSel", false);
        }

        private void NavigateToWorkflowDesigner()
        {
            // With no current row there is nothing to open, so the method returns silently without
            // a message.
            if (ListView.CurrentSelectedRowInfo == null)
            {
                return;
            }
            string pkValue = ListView.CurrentSelectedRowInfo.PrimaryKeyValue;

            // CheckRight has already shown its own notice on failure, so this only stops.
            if (!CheckRight(pkValue))
            {
                return;
            }

            QueryBuilderParemeter queryParam = new QueryBuilderParemeter();

            // A sub-business info limited to FProcessType makes LoadSingle fetch just that one
            // field for the selected key.
            BusinessInfo subBusinessInfo = base.View.BillBusinessInfo.GetSubBusinessInfo(new List<string>
            {
                "FProcessType"
            });
            DynamicObject procType = BusinessDataServiceHelper.LoadSingle(base.View.Context, pkValue, subBusinessInfo.GetDynamicObjectType());

            // 优先使用选中记录的流程类型，为空时使用默认类型
            string procClassType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(procType["FProcessType"])
                                 ? "300"
                                 : procType["FProcessType"].ToString();
           
            base.View.GetView(FormConst.MainPageId);
            // The process type goes to the designer alongside the key; the last argument is passed
            // empty.
            WorkflowPlugInHelper.OpenDesignerWindow(this.View, "Edit", pkValue, procClassType, "");
        }

        private bool CheckRight(string pkValue)
        {
            bool checkdesign = true;
            string permissionItemId = "WF_ProcDefBill";
            string permss = "f323992d896745fbaab4a2717c79ce2e";
            string permssName = ResManager.LoadKDString("修改", "002406030017695", SubSystemType.NET, new object[0]);
            string message = ResManager.LoadKDString("没有", "002406030018010", SubSystemType.NET, new object[0]) + "\"" + ResManager.LoadKDString("修改", "002406030017695", SubSystemType.NET, new object[0]) + "\"" + ResManager.LoadKDString("权限", "002406030017701", SubSystemType.NET, new object[0]);
            // Function permission is checked for the WF_ProcDefBill business object against the
            // permission id above.
            PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, new BusinessObject
            {
                Id = permissionItemId
            }, permss);
            // A failed check shows a notice built from localized pieces and makes the method
            // return false; otherwise it stays true.
            if (!permissionAuthResult.Passed)
            {
                this.View.ShowMessage(string.Format(message, permssName), MessageBoxType.Notice);
                
                checkdesign = false;
            }
            return checkdesign;
        }
    }
}
