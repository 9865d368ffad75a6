/*
 * Dispatches each report view event to the registered plug-ins one by one, in the order PlugIns
 * yields them. Every plug-in is called even if an earlier one set Cancel. All of them get the same
 * argument object, so later plug-ins see changes made by earlier ones.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.WNReport.PlugIn
{
    /// <summary>
    ///【插件】IWNReportViewPlugIn插件代理类
    /// </summary>
    public class WNReportViewPlugInProxy : DynamicFormViewPlugInProxy
    {
        /// <summary>
        /// [说明]初始化WNReportForm
        /// [描述]在WNReportForm打开时触发
        /// </summary>
        public void FireReportInitialize(WNReportInitializeEventArgs e)
        {
            // foreach casts each element to IWNReportViewPlugIn, so a registered plug-in that does
            // not implement it throws InvalidCastException here.
            foreach (IWNReportViewPlugIn plugin in PlugIns)
            {
                plugin.ReportInitialize(e);
            }
        }

        /// <summary>
        /// 报表按钮前触发,选择后处理前触发
        /// </summary>
        /// <param name="Args">报表参数MENUargs</param>
        public void FireBeforeButtonClick(WNMenuArgs Args)
        {
            foreach (IWNReportViewPlugIn plugin in PlugIns)
            {
                plugin.BeforeButtonClick(Args);
            }
        }

        /// <summary>
        /// 报表按钮后触发,选择后处理后触发
        /// </summary>
        /// <param name="Args">报表参数MENUargs</param>
        public void FireAfterButtonClick(WNMenuArgs Args)
        {
            foreach (IWNReportViewPlugIn plugin in PlugIns)
            {
                plugin.AfterButtonClick(Args);
            }
        }

        /// <summary>
        /// 数据设置后触发
        /// </summary>
        public void FireAfterGetData()
        {
            foreach (IWNReportViewPlugIn plugin in PlugIns)
            {
                plugin.AfterGetData();
            }
        }
    }
}
