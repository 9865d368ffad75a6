/*
 * Hosts two assignment lists in tab panels: the uncompleted list opens at initialization with
 * IsCompleted false, and the completed history list opens with IsCompleted true the first time its
 * tab is chosen. The page ids returned by ShowProcForm are kept so BeforeClosed can close both
 * child views when the frame closes.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Model;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class ProcManageAssignFrame : AbstractProcManageDynamicFormPlugIn
    {
        private string _assignRunningPageId;
        private string _assignCompletedPageId;
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            var paramter = new Dictionary<string, string>();
            paramter.Add("IsCompleted", "false");
            _assignRunningPageId =
                this.ShowProcForm(WFBillConst.ProcManageAssign, "FPanelAssignUnCompleted", true, paramter);
        }
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Tab selection events must be turned on for TabItemSelectedChange to be raised.
            this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.TabControl>("FTab").SetFireSelChanged(true);
        }
        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            // The empty page id check opens the completed list only once; later selections of the
            // tab reuse it.
            if (StringUtils.EqualsIgnoreCase(e.TabKey, "FTab_P1") && StringUtils.IsEmpty(this._assignCompletedPageId))
            {
                var paramter = new Dictionary<string, string>();
                paramter["IsCompleted"] = "true";
                _assignCompletedPageId = this.ShowProcForm(WFBillConst.ProcManageAssignHis,
                    "FPanelAssignCompleted", true, paramter);
            }
        }

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            // Each child is closed only if it was opened and its page id still resolves to a view.
            if (!string.IsNullOrWhiteSpace(this._assignRunningPageId))
            {
                var view = this.View.GetView(this._assignRunningPageId);
                if (view != null)                                           // 2017080400141
                {
                    view.Close();
                }
            }  
            if (!string.IsNullOrWhiteSpace(this._assignCompletedPageId))
            {
                var view = this.View.GetView(this._assignCompletedPageId);
                if (view != null)                                           // 2017080400141
                {
                    view.Close();
                }
            }  
        }
    }
}
