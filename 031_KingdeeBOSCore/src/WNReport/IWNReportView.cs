/*
 * Report view contract exposing its report model, its open parameter and a JSON document preview
 * configuration.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.WNReport
{
    /// <summary>
    /// 标准报表界面
    /// </summary>
    public interface IWNReportView : IDynamicFormView
    {
        /// <summary>
        /// Narrows the view's model to IWNReportModel.
        /// </summary>
        IWNReportModel Model { get; }
        /// <summary>
        /// 标准报表打开参数
        /// </summary>
        WNReportOpenParameter OpenParameter { get; }

        JSONObject GetDocPreviewConfig();
    }
}
