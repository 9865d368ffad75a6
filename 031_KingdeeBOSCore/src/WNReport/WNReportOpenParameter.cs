using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.WNReport
{
    /// <summary>
    /// 套打/开发报表的打开参数
    /// </summary>
    [System.Serializable]
    public class WNReportOpenParameter : DynamicFormOpenParameter
    {
        public WNReportOpenParameter(string formID, string layoutID) : base(formID, layoutID)
        {
        }

        /// <summary>
        /// 报表类型
        /// </summary>
        public BOSEnums.Enu_DevReportType ReporType { get; set; }
    }

    /// <summary>
    /// 开发报表（文档预览）配置事件参数
    /// </summary>
    public class WNDevRptConfigArgs : System.EventArgs
    {
    }
}
