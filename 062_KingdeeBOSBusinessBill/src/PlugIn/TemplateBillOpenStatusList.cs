/*
 * List plug-in that applies the same rule as the bill-side plug-in, but it hides or shows both the
 * View and Edit toolbar buttons and only after data binding. The two open parameters are read
 * lazily and cached.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Business.Bill.PlugIn
{
    /// <summary>
    /// 标准账表: 启用单据的基本操作状态参数控制修改按钮可见性【列表插件】
    /// 2018-09-26
    /// </summary>
    [HotUpdate]
    [Description("启用干预操作状态参数，设置修改按钮可见性。")]
    public class TemplateBillOpenStatusList : AbstractListPlugIn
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
        /// First access reads and converts the open parameter. Later calls return the cached value,
        /// so a later change to the parameter is not seen.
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
            // Both buttons get the same value: enable=false hides them whatever the other flags
            // say, and enable=true with the configuration flag on shows them.
            var openBillStatus = this.IsEnableBillStatus
                && (this.IsListOpenBillStatus || KDConfiguration.Current.IsOpenBillByViewOperation);

            this.View.GetBarItem("", "tbView").Visible = openBillStatus;
            this.View.GetBarItem("", "tbEdit").Visible = openBillStatus;
        }
    }
}
