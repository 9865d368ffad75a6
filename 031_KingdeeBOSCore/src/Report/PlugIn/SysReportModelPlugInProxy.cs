/*
 * Forwards two report model events, preparing filter parameters and creating filter editor
 * controls, to each plugin in PlugIns in list order. Each plugin gets the same args object, so
 * later plugins see earlier changes. Each entry is cast to ISysReportModelPlugIn, which throws
 * InvalidCastException for a plugin that does not implement it.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Report.PlugIn.Args;

namespace Kingdee.BOS.Core.Report.PlugIn
{
    /// <summary>
    /// 报表插件集合
    /// </summary>
    public class SysReportModelPlugInProxy : DynamicFormModelPlugInProxy
    {
        /// <summary>
        /// 处理准备Filter交互的动态表单参数
        /// </summary>
        /// <param name="e"></param>
        public void FirePrepareFilterParameter(FilterArgs e)
        {
            foreach (ISysReportModelPlugIn plugIn in this.PlugIns)
            {
                plugIn.PrepareFilterParameter(e);
            }
        }

        /// <summary>
        /// 根据参数文件设置动态控件类型
        /// </summary>
        /// <param name="e">动态控件相关属性</param>
        public void FireCreateFilterEditorControl(CreateControlEventArgs e)
        {
            foreach (ISysReportModelPlugIn plugIn in this.PlugIns)
            {
                plugIn.CreateFilterEditorControl(e);
            }
        }
    }
}
