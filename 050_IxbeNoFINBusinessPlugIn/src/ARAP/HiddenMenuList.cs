/*
 * A list plug-in that, when the list is opened with an FFUNCTION custom parameter, narrows the
 * rows shown and hides or renames toolbar operations according to that parameter's mode.
 * PrepareFilterParameter reads the parameter into IsNeed and ShowMode and appends a status filter.
 * AfterBindData uses the same two properties to hide menu items through BaseFunction, and returns
 * early unless IsNeed was already set during filtering. Subclasses can set F_ControlField and
 * F_RalateField before calling the base filter method to change the compared amounts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.Business.PlugIn.ARAP
{
    // 表单插件
    [Description("根据特定条件隐藏列表上的菜单")]
    public class HiddenMenuList : AbstractListPlugIn
    {
        // 状态检测类型
        // 1：基于付款金额检测（隐藏付款菜单）
        // 2：基于收款金额检测（隐藏收款菜单）
        // 0：基于单据状态进行检测（上游单据审核，则下游单据不允许操作）
        public short ShowMode { get; set; }

        /// <summary>
        /// True only when the FFUNCTION open parameter is present. False turns off both the extra
        /// filter and the menu hiding.
        /// </summary>
        public bool IsNeed { get; set; }

        // 需要检测的控制字段
        protected string F_ControlField = "FPAYAMOUNTFOR";

        // 需要检测的关联字段
        protected string F_RalateField = "FRELATEHADPAYAMOUNT_P";

        // 重命名单据操作项菜单名
        public string ReNamePushMenu { get; set; }

        /// <summary>
        /// 界面操作前处理
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);

            // 引用来源单据审核后，来源单据不允许反审核
            e.Cancel = BaseFunction.ControlUnAuditWhenMatch(this.Context, this.View, e);
        }

        /// <summary>
        /// 绑定控件数据后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // 重设主工具栏菜单
            HideMainBarItems(this.View, this.ListView);
            // For the payable list opened with Direct "I", the split operation button is hidden. A
            // missing Direct parameter becomes an empty string through Convert.ToString, so the
            // comparison is simply false.
            string fid = this.ListView.BillBusinessInfo.GetForm().Id;
            string direct = Convert.ToString(this.View.OpenParameter.GetCustomParameter("Direct"));
            bool isInardecrease = direct.Equals("I", StringComparison.OrdinalIgnoreCase);
            if (fid.Equals("AP_Payable", StringComparison.OrdinalIgnoreCase))
            {
                if (isInardecrease)
                {
                    Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.BarItemControl prtBar = this.ListView.GetMainBarItem("tbSplitOperate");
                    prtBar.Visible = false;
                }
            }
        }

        /// <summary>
        /// 列表数据过滤前
        /// </summary>
        /// <param name="e"></param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);

            // 主界面传参
            IsNeed = GetCustomerPara(this.View);

            string postFilter = GetAppendFilter();   // 根据场景附加状态过滤

            // 如果参数原本过滤串不为空,且 附加过滤串 不为空
            if (!String.IsNullOrWhiteSpace(e.FilterString) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(postFilter))
            {
                // The original filter is wrapped in parentheses so its OR terms cannot bind with
                // the appended condition. For example, "A OR B" becomes "(A OR B) AND
                // FDOCUMENTSTATUS=...". The appended text starts with spaces so the joined string
                // stays valid.
                e.FilterString = "(" + e.FilterString + ") AND";  // 加and
            }

            // When either part is empty the other is used alone, because no AND was added.
            e.FilterString += postFilter;
        }

        /// <summary>
        /// 添加参数
        /// </summary>
        /// <returns></returns>
        private string GetAppendFilter()
        {
            string filter = string.Empty;

            // Without the parameter no extra filter is applied.
            if (!IsNeed)
            {
                return filter;
            }

            // Any ShowMode other than the three listed leaves the filter empty, even when IsNeed
            // is true.
            switch (ShowMode)
            {
                // Pay and Receive share one filter: audited rows whose control amount still
                // differs from the related amount. With the default fields this gives
                // "FDOCUMENTSTATUS='C'  AND FPAYAMOUNTFOR <> FRELATEHADPAYAMOUNT_P".
                case (short)HiddenMenuCondition.Pay:
                case (short)HiddenMenuCondition.Receive:
                    filter = @"  FDOCUMENTSTATUS='C'";
                    filter += string.Format("  AND {0} <> {1} ", F_ControlField, F_RalateField);
                    break;

                case (short)HiddenMenuCondition.Audit:    // 全部菜单不允许操作
                    filter = "  FDOCUMENTSTATUS <> 'C'";        //  单据状态为已审核(C)
                    filter += "  AND FDOCUMENTSTATUS <> 'Z'";    //  单据状态为暂存(Z)
                    break;
            }
            return filter;
        }

        /// <summary>
        /// 获取主界面传入参数
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        protected bool GetCustomerPara(IDynamicFormView view)
        {
            // Only the parameter's presence sets IsNeed, whatever its value.
            object para = view.OpenParameter.GetCustomParameter("FFUNCTION");
            bool isNeed = false;
            if (para != null)
            {
                isNeed = true;
                // The value must be text that converts to a short; otherwise Convert.ToInt16
                // throws while the list is being filtered.
                ShowMode = Convert.ToInt16(para.ToString());
            }
            return isNeed;
        }

        /// <summary>
        /// 以特定条件隐藏列表界面菜单
        /// </summary>
        /// <param name="mView"></param>
        /// <param name="listview"></param>
        protected void HideMainBarItems(IDynamicFormView mView, IListView listview)
        {
            if (!IsNeed)   // 无传参直接返回
            {
                return;
            }

            // 获取控制菜单成对的ID列表
            Kingdee.BOS.Core.Metadata.FormElement.FormAppearance _apper = listview.BillLayoutInfo.GetFormAppearance();
            Kingdee.BOS.Core.Metadata.BarElement.BarDataManager _menu = _apper.ListMenu;

            // 判断符合菜单隐藏条件的 菜单项ID
            List<long> _ids = BaseFunction.GetListOperationIDs((HiddenMenuCondition)ShowMode);

            // 重新命名单据下推的菜单名
            switch (ShowMode)
            {
                // Only Pay and Receive relabel the push menu with localized text. Other modes
                // leave ReNamePushMenu unchanged before it is passed to HideListBarItems.
                case (int)HiddenMenuCondition.Pay:
                    ReNamePushMenu = ResManager.LoadKDString("付款", "003192000009341", SubSystemType.GL);
                    break;

                case (int)HiddenMenuCondition.Receive:
                    ReNamePushMenu = ResManager.LoadKDString("收款", "003192000009342", SubSystemType.GL);
                    break;
            }

            // 各业务工作流 引用来源单据后， 单据来源工作流
            // 隐藏列表上工具栏的相关操作菜单
            BaseFunction.HideListBarItems(mView, listview, _ids, ReNamePushMenu);
        }
    }
}
