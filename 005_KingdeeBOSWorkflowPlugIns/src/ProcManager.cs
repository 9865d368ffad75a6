/*
 * Shows a navigation tree of three entries (process instances, to-do tasks and process log) and
 * swaps between three panels, each hosting a child page. The process-instance page opens at
 * initialisation with the number, template and type filters from the open parameters. The other
 * two open the first time their node is clicked, without parameters. The page ids kept in three
 * fields prevent reloading and let BeforeClosed close every child page that was opened.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Model;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class ProcManager : AbstractProcManageDynamicFormPlugIn
    {
        #region 动态页面处理逻辑
        /// <summary>
        /// Node ids of the tree; TreeNodeClick matches the clicked node against them.
        /// </summary>
        private const string AssisEntryProcInstId = "WF_PM_PROCINST";
        private const string AssisEntryAssignmentId = "WF_PM_ASSIGNMENT";
        private const string AssisEntryLogId = "WF_PM_Log";

        /// <summary>
        /// Ids of the child pages returned by ShowProcForm; each stays empty until its page has
        /// been opened.
        /// </summary>
        string prcInstViewId = "";
        string prcAssignViewId = "";
        string prcLogViewId = "";

        public override List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
        {
            return this.InitTreeData();
        }
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            Dictionary<string, string> param = new Dictionary<string, string>();

            // Only parameters with a value are forwarded, so the child frame receives just the
            // keys that were supplied.
            if (!ObjectUtils.IsNullOrEmpty(this.View.OpenParameter.GetCustomParameter("FNumber")))
            {
                string fnumber = this.View.OpenParameter.GetCustomParameter("FNumber").ToString();
                param.Add("FNumber", fnumber);
            }
            if (!ObjectUtils.IsNullOrEmpty(this.View.OpenParameter.GetCustomParameter("FTempler")))
            {
                string fTempler = this.View.OpenParameter.GetCustomParameter("FTempler").ToString();
                param.Add("FTempler", fTempler);
            }
            if (!ObjectUtils.IsNullOrEmpty(this.View.OpenParameter.GetCustomParameter("FType")))
            {
                string _type = this.View.OpenParameter.GetCustomParameter("FType").ToString();
                param.Add("FType", _type);
            }
           
            // The page id is stored right away, so a later click on the instance node finds it and
            // does not reopen the frame.
            prcInstViewId = this.ShowProcForm(WFDynamicFormConst.ProcManageProcInstFrame, "FPanelBillProc", false, param);
        }
        /// <summary>
        /// Shows only the instance panel at first, matching the one page loaded in OnInitialize.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            this.View.GetControl("FPanelBillProc").Visible = true;
            this.View.GetControl("FPanelBillAssign").Visible = false;
            this.View.GetControl("FPanelBillLog").Visible = false;
        }
     

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // Each known node opens its page on first use and then leaves exactly one of the three
            // panels visible. Node ids outside the three constants change nothing.
            switch (e.NodeId)
            {
                case AssisEntryProcInstId:
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(prcInstViewId))
                    {
                        prcInstViewId = this.ShowProcForm(WFDynamicFormConst.ProcManageProcInstFrame, "FPanelBillProc", false, null);
                    }
                    this.View.GetControl("FPanelBillProc").Visible = true;
                    this.View.GetControl("FPanelBillAssign").Visible = false;
                    this.View.GetControl("FPanelBillLog").Visible = false;
                    break;
                case AssisEntryAssignmentId:
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(prcAssignViewId))
                    {
                        prcAssignViewId = this.ShowProcForm(WFDynamicFormConst.ProcManageAssignFrame, "FPanelBillAssign", false, null);
                    }
                    this.View.GetControl("FPanelBillProc").Visible = false;
                    this.View.GetControl("FPanelBillAssign").Visible = true;
                    this.View.GetControl("FPanelBillLog").Visible = false;
                    break;
                case AssisEntryLogId:
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(prcLogViewId))
                    {
                        // The log page is opened by the form id "WF_Log" directly, with the third
                        // argument true, unlike the two frames above.
                        prcLogViewId = this.ShowProcForm("WF_Log", "FPanelBillLog", true, null);
                    }
                    this.View.GetControl("FPanelBillProc").Visible = false;
                    this.View.GetControl("FPanelBillAssign").Visible = false;
                    this.View.GetControl("FPanelBillLog").Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Builds three top-level nodes with empty child lists, their captions loaded through
        /// ResManager.LoadKDString.
        /// </summary>
        private List<TreeNode> InitTreeData()
        {
            List<TreeNode> treeNodes = new List<TreeNode>
            {
                new TreeNode
                {
                    id = AssisEntryProcInstId,
                    text = ResManager.LoadKDString("流程实例","002406030017782",SubSystemType.GSP),
                    children = new List<TreeNode>()
                },
                new TreeNode
                {
                    id = AssisEntryAssignmentId,
                    text = ResManager.LoadKDString("待办任务","002406030017785",SubSystemType.GSP),
                    children = new List<TreeNode>()
                },
                new TreeNode
                {
                    id = AssisEntryLogId,
                    text = ResManager.LoadKDString("流程日志","002406030035598",SubSystemType.GSP),
                    children = new List<TreeNode>()
                }
            };

            return treeNodes;
        }

        /// <summary>
        /// Closes each child page whose id was recorded; an id whose view is no longer found is
        /// skipped.
        /// </summary>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(prcInstViewId))
            {
                IDynamicFormView view = View.GetView(this.prcInstViewId);
                if (view != null)
                {
                    view.Close();
                }
            }
            if (!string.IsNullOrWhiteSpace(prcAssignViewId))
            {
                IDynamicFormView view = View.GetView(this.prcAssignViewId);
                if (view != null)
                {
                    view.Close();
                }
            }
            if (!string.IsNullOrWhiteSpace(prcLogViewId))
            {
                IDynamicFormView view = View.GetView(this.prcLogViewId);
                if (view != null)
                {
                    view.Close();
                }
            }
        }
        #endregion
    }
}
