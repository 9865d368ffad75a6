/*
 * Bill plug-in that shows or hides the Edit toolbar button from two open parameters and a global
 * configuration flag. Each parameter is read once and cached in a nullable field. Visibility is
 * set again after data binding and after every view-state update.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Business.Bill.PlugIn
{
    /// <summary>
    /// 标准账表: 启用单据的基本操作状态参数控制修改按钮可见性【单据插件】
    /// 2018-09-26
    /// </summary>
    [HotUpdate]
    [Description("启用干预操作状态参数，设置修改按钮可见性。")]
    public class TemplateBillOpenStatusEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 列表界面是否控制基本操作状态
        /// </summary>
        private bool? _isListOpenBillStatus;
        /// <summary>
        /// 是否启用远程参数——控制打开基本操作状态
        /// </summary>
        private bool? _isEnableBillStatus;

        /// <summary>
        /// Reads the open parameter on first access and caches it. Convert.ToBoolean gives false
        /// for null, parses "true"/"false" strings and throws on other strings.
        /// </summary>
        private bool IsListOpenBillStatus
        {
            get
            {
                if (!_isListOpenBillStatus.HasValue)
                {
                    var customValue = this.View.OpenParameter.GetCustomParameter("BOS_IsListOpenBillStatus");
                    _isListOpenBillStatus = Convert.ToBoolean(customValue);
                    return _isListOpenBillStatus.Value;
                }
                return _isListOpenBillStatus.Value;
            }
        }

        private bool IsEnableBillStatus
        {
            get
            {
                if (!_isEnableBillStatus.HasValue)
                {
                    var customValue = this.View.OpenParameter.GetCustomParameter("BOS_IsEnableBillStatus");
                    _isEnableBillStatus = Convert.ToBoolean(customValue);
                    return _isEnableBillStatus.Value;
                }
                return _isEnableBillStatus.Value;
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            SetControlVisible();
        }

        public override void AfterUpdateViewState(EventArgs e)
        {
            // Applying the rule again here as well as after binding keeps the button visibility
            // set each time the view state is updated.
            SetControlVisible();
        }

        private void SetControlVisible()
        {
            // The button shows only when the enable parameter is true and either the list
            // parameter or the configuration flag is true. For example, enable=true, list=false,
            // config=false hides Edit.
            var openBillStatus = this.IsEnableBillStatus
                && (this.IsListOpenBillStatus || KDConfiguration.Current.IsOpenBillByViewOperation);

            this.View.GetBarItem("", "tbEdit").Visible = openBillStatus;
        }

    }
}
