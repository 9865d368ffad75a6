/*
 * Hosts three tabbed pages for process instances (running, completed and exception) and decides
 * which one opens first. OnInitialize collects the instance number and template filter from the
 * open parameters and, when a number is given, looks up the instance status. AfterBindData then
 * selects a tab from the explicit type or from that status, and loads its page with those filters.
 * The other tabs load their pages the first time they are selected. The page ids recorded in the
 * three fields let BeforeClosed close every child page that was opened.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class ProcManageProcInstFrame : AbstractProcManageDynamicFormPlugIn
    {
        /// <summary>
        /// 异常页面id
        /// </summary>
        private string _procExceptionPageId;
        /// <summary>
        /// 进行中页面id
        /// </summary>
        private string _procRunningPageId;
        /// <summary>
        /// 已结束的页面id
        /// </summary>
        private string _procCompletedPageId;

        /// <summary>
        /// Status codes compared against the value from GetProcInstStatu. Any other value,
        /// including the default 0 when no number is given, is treated as running.
        /// </summary>
        private const int ProcInstStatuCompleted = 1;
        private const int ProcInstStatuSuspended = 3;
        private const int ProcInstStatuTerminated = 4;

        /// <summary>
        /// 流程实例状态
        /// </summary>
        private int _statu = 0;
        /// <summary>
        /// Holds the "FType" open parameter; when it stays empty, the status decides the tab.
        /// </summary>
        private string _type = string.Empty;
        /// <summary>
        /// Filters passed to the first page shown; only keys present in the open parameters are
        /// added.
        /// </summary>
        private Dictionary<string, string> _dicParam = new Dictionary<string, string>();
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
                        
            if (!ObjectUtils.IsNullOrEmpty(this.View.OpenParameter.GetCustomParameter("FNumber")))
            {
                string fnumber = this.View.OpenParameter.GetCustomParameter("FNumber").ToString();
                _dicParam.Add("FNumber", 
                    fnumber);
                // The status is fetched only when a number is supplied, so _statu stays 0
                // otherwise.
                _statu = ProcManageServiceHelper.GetProcInstStatu(this.View.Context, fnumber);
            }
            if (!ObjectUtils.IsNullOrEmpty(this.View.OpenParameter.GetCustomParameter("FTempler")))
            {
                string fTempler = this.View.OpenParameter.GetCustomParameter("FTempler").ToString();
                _dicParam.Add("FTempler", fTempler);
            }
            if (!ObjectUtils.IsNullOrEmpty(this.View.OpenParameter.GetCustomParameter("FType")))
            {
                _type = this.View.OpenParameter.GetCustomParameter("FType").ToString();
            }
        }
        
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            
            // An explicit type of "Running", "Completed" or "Exception" (compared ignoring case)
            // overrides the status. Each branch selects the matching tab index and records the
            // page id so BeforeClosed can close it.
            if (StringUtils.EqualsIgnoreCase(_type, "Running"))
            {
                TabControl tab = View.GetControl<TabControl>("FTab");
                tab.SelectedIndex = 0;
                _procRunningPageId = this.ShowProcForm(WFBillConst.ProcManageProcInst, "FPanelProcInstRunning", true, _dicParam);
            }
            else if (StringUtils.EqualsIgnoreCase(_type, "Completed"))
            {
                TabControl tab = View.GetControl<TabControl>("FTab");
                tab.SelectedIndex = 1;
                _procCompletedPageId = this.ShowProcForm(WFBillConst.ProcManageProcInstHis, "FPanelProcInstCompleted", true, _dicParam);
            }
            else if (StringUtils.EqualsIgnoreCase(_type, "Exception"))
            {
                TabControl tab = View.GetControl<TabControl>("FTab");
                tab.SelectedIndex = 2;
                _procExceptionPageId = this.ShowProcForm(WFBillConst.ProcManageProcInstException, "FPanelProcInstException", true, _dicParam);
            }
            else
            {
                // Without a type, the status picks the tab: completed (1) or terminated (4) go to
                // index 1 and suspended (3) to index 2. Anything else, e.g. 0 or 2, goes to the
                // running tab at index 0.
                if(_statu != ProcInstStatuCompleted &&
                _statu != ProcInstStatuTerminated &&
                _statu != ProcInstStatuSuspended)
                {
                    TabControl tab = View.GetControl<TabControl>("FTab");
                    tab.SelectedIndex = 0;
                    this._procRunningPageId = this.ShowProcForm(WFBillConst.ProcManageProcInst, "FPanelProcInstRunning", true, this._dicParam);
                }
                else
                {
                    if ((_statu == ProcInstStatuTerminated || _statu == ProcInstStatuCompleted))
                    {
                        TabControl tab = View.GetControl<TabControl>("FTab");
                        tab.SelectedIndex = 1;
                        this._procCompletedPageId = this.ShowProcForm (WFBillConst.ProcManageProcInstHis, "FPanelProcInstCompleted", true, this._dicParam);
                    }
                    if(_statu == ProcInstStatuSuspended)
                    {
                        TabControl tab = View.GetControl<TabControl>("FTab");
                        tab.SelectedIndex = 2;
                        this._procExceptionPageId = this.ShowProcForm (WFBillConst.ProcManageProcInstException, "FPanelProcInstException", true, this._dicParam);
                    }
                }
            }
            // Selection-change events are enabled only after the first tab and page are in place,
            // so later tab switches reach TabItemSelectedChange.
            View.GetControl<TabControl>("FTab").SetFireSelChanged(true);
        }
        #region 动态页面处理逻辑
        
        /// <summary>
        /// Loads a tab's page the first time it is selected, mapping tab keys FTab_P0, FTab_P1 and
        /// FTab_P2 to the running, completed and exception pages. A page that already has an id is
        /// not reloaded. These later loads pass no parameters, so the number and template filters
        /// reach only the page opened in AfterBindData.
        /// </summary>
        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            if (StringUtils.EqualsIgnoreCase(e.TabKey, "FTab_P0"))
            {
                if (StringUtils.IsEmpty(_procRunningPageId))
                {
                    this._procRunningPageId = this.ShowProcForm(WFBillConst.ProcManageProcInst, "FPanelProcInstRunning", true, null);
                }
            }
            if (StringUtils.EqualsIgnoreCase(e.TabKey, "FTab_P1"))
            {
                if (StringUtils.IsEmpty(_procCompletedPageId))
                {
                    this._procCompletedPageId = this.ShowProcForm(WFBillConst.ProcManageProcInstHis, "FPanelProcInstCompleted", true, null);
                }
            }
            if (StringUtils.EqualsIgnoreCase(e.TabKey, "FTab_P2"))
            {
                if (StringUtils.IsEmpty(_procExceptionPageId))
                {
                    this._procExceptionPageId = this.ShowProcForm(WFBillConst.ProcManageProcInstException, "FPanelProcInstException", true, null);
                }
            }
        }

        /// <summary>
        /// Closes each child page whose id was recorded; ids that no longer resolve to a view are
        /// skipped.
        /// </summary>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {

            if (!string.IsNullOrWhiteSpace(_procRunningPageId))
            {
                IDynamicFormView view = View.GetView(this._procRunningPageId);
                if (view != null)
                {
                    view.Close();
                }
            }
            if (!string.IsNullOrWhiteSpace(_procCompletedPageId))
            {
                IDynamicFormView view = View.GetView(this._procCompletedPageId);
                if (view != null)
                {
                    view.Close();
                }
            }
            if (!string.IsNullOrWhiteSpace(_procExceptionPageId))
            {
                IDynamicFormView view = View.GetView(this._procExceptionPageId);
                if (view != null)
                {
                    view.Close();
                }
            }
        }
        #endregion
    }
}
