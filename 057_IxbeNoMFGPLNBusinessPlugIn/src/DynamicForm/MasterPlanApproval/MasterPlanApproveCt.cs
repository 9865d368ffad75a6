/*
 * Hosts a master plan approval form inside one of two split-container panels and re-creates that
 * form each time a filter is confirmed. On load it opens the filter dialog, using the scheme id
 * returned by GetDefaultcheme when that call succeeds. The dialog's callback stores the returned
 * FilterParameter and embeds "PLN_MasterPlanApproval" under one of two page ids generated once per
 * instance. BarItemClick looks up the embedded child through the same two page ids and forwards
 * refresh, modify, save and export commands to it.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.PLN.MasterPlanApproval;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.DynamicReport;
using System;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.MasterPlanApproval
{
    /// <summary>
    /// 主计划核准容器
    /// </summary>
    [Description("主计划核准容器")]
    public class MasterPlanApproveCt : BaseControlRpt
    {
        /// <summary>
        /// 主计划核准页面,对象视图ID
        /// </summary>
        protected string _approveViewPage1 = SequentialGuid.NewGuid().ToString();
        /// <summary>
        /// 交货日期页面,对象视图ID
        /// </summary>
        protected string _approveViewPage2 = SequentialGuid.NewGuid().ToString();
        /// <summary>
        /// 过滤条件：主要是自定义过滤界面
        /// </summary>
        protected FilterParameter _filterParam;

        
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            String defaultSchemeId = "";
            // When this reports success, the filter dialog opens with the returned scheme id;
            // otherwise it opens with no scheme.
            bool isSucess = GetDefaultcheme("PLN_MaterApproveCt", "PLN_MasterPlanApprovalFilter", out this._filterParam, out defaultSchemeId);
            if (isSucess)
            {
                this.ShowFilter(defaultSchemeId);
            }
            else
            {
                this.ShowFilter();
            }
        }


        /// <summary>
        /// 菜单项点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            //刷新、修改、保存、导出物料需求
            if (e.BarItemKey.Equals("tbRefresh")
             || e.BarItemKey.Equals("tbModify")
             || e.BarItemKey.Equals("tbSave")
             || e.BarItemKey.Equals("tbExportCenterData")
             || e.BarItemKey.Equals("tbExportOrderData"))
            {
                // Page 1 is tried first and page 2 only when page 1 is not found; if neither view
                // is found, the command is ignored.
                IDynamicFormView childView = View.GetView(_approveViewPage1);
                if (ObjectUtils.IsNullOrEmpty(childView))
                {
                    childView = View.GetView(_approveViewPage2);
                }
                if (!ObjectUtils.IsNullOrEmpty(childView))
                {
                    var itemKey = e.BarItemKey;
                    (childView as IDynamicFormViewService).CustomEvents(this.View.PageId, itemKey, string.Empty);
                    // 将命令产生的插件变化同步到客户端
                    View.SendDynamicFormAction(childView);
                }
            }
            //重新查询主计划核准单
            else if (e.BarItemKey.Equals("tbFilter"))
            {
                // Reopens the filter dialog without a default scheme, so a confirmed result
                // rebuilds the embedded form.
                this.ShowFilter();
            }

        }



        /// <summary>
        /// 显示过滤界面
        /// </summary>
        /// <param name="defaultSchemeId"></param>
        private void ShowFilter(string defaultSchemeId = "")
        {
            MFGBillUtil.ShowFilterForm(this.View, "PLN_MaterApproveCt", defaultSchemeId, delegate (FormResult filterResult)
            {
                // Only a FilterParameter result rebuilds the child; a cancel or any other return
                // data leaves the current embedded form as it is.
                if (filterResult.ReturnData is FilterParameter)
                {
                    this._filterParam = (filterResult.ReturnData as FilterParameter);
                    this.AfterFilter();
                }
            }, "PLN_MasterPlanApprovalFilter", ShowType.Default);

        }

        /// <summary>
        /// 过滤完毕后，开始构造主计划核准界面
        /// </summary>
        private void AfterFilter()
        {
            string tragetPanel = "FPanel1";//目标Panel
            string pageId = _approveViewPage1;
            IDynamicFormView flowApproveView = View.GetView(_approveViewPage1);
            IDynamicFormView timeApproveView = View.GetView(_approveViewPage2);
            SplitContainer splitContainer = (SplitContainer)this.View.GetControl("FSpliteContainer");

            // The two panels alternate. If the page-1 view is found, it is closed and the form is
            // re-embedded in FPanel2 under page 2. Otherwise any page-2 view is closed and FPanel1
            // with page 1 is used. The panel holding the new form is the only one left visible.
            if (!ObjectUtils.IsNullOrEmpty(flowApproveView))
            {
                flowApproveView.Close();
                // Sends the close to the client so the old embedded form is removed there too.
                View.SendDynamicFormAction(flowApproveView);

                tragetPanel = "FPanel2";
                pageId = _approveViewPage2;
                splitContainer.HideFirstPanel(true);
                splitContainer.HideSecondPanel(false);

            }
            else
            {
                if (!ObjectUtils.IsNullOrEmpty(timeApproveView))
                {
                    timeApproveView.Close();
                    View.SendDynamicFormAction(timeApproveView);
                }
                splitContainer.HideSecondPanel(true);
                splitContainer.HideFirstPanel(false);
            }

            this.ShowSummary(tragetPanel, pageId);
        }

        /// <summary>
        /// 显示SplitContainer下一个Pannel的内容（按物料显示的主计划核准界面）
        /// </summary>
        private void ShowSummary(string tragetPanel, string pageId)
        {
            // 打开详细界面
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "PLN_MasterPlanApproval";

            // A fixed page id lets AfterFilter and BarItemClick find this child later through
            // View.GetView.
            param.PageId = pageId;
            param.ParentPageId = View.PageId;
            //这里一定要设置，否则客户端会认为主窗口关闭时，子容器会被销毁
            param.SyncCallBackAction = true;
            // The stored filter and the container model's ParameterData go to the child as complex
            // parameters named filterParam and userOption.
            param.CustomComplexParams.Add("filterParam", _filterParam);
            param.CustomComplexParams.Add("userOption", View.Model.ParameterData);
            // The target panel key set by AfterFilter decides which half of FSpliteContainer
            // receives the form.
            param.OpenStyle.TagetKey = tragetPanel;
            param.OpenStyle.ShowType = ShowType.InContainer;//嵌入容器显示
            View.ShowForm(param);
        }
    }
}
