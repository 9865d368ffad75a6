using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.WNReport
{
    /// <summary>
    /// 标准模型
    /// </summary>
    public interface IWNReportModel : IDynamicFormModel, IDisposable
    {
        /// <summary>
        /// 参数对象
        /// </summary>
        DynamicObject ParameterData { get; set; }

        /// <summary>
        /// 过滤参数
        /// </summary>
        FilterParameter FilterParameter { get; set; }

        /// <summary>
        /// Fills the given arguments with the document preview configuration; the view exposes the
        /// same data as JSON.
        /// </summary>
        void GetDocPreviewConfig(WNDevRptConfigArgs e);

        /// <summary>
        /// 使用filterParameter 重新获取数据
        /// </summary>
        void Refresh();
        /// <summary>
        /// 将元数据缓存到model中，方便直接使用
        /// </summary>
        /// <param name="info"></param>
        void SetBillBusinessInfo(BusinessInfo info);
    }
}
