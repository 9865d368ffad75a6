using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.WNReportFilter
{
    /// <summary>
    /// 标准报表界面
    /// </summary>
    public interface IWNReportFilterModel : ICommonFilterModel, IDynamicFormModel, IDisposable
    {
        /// <summary>
        /// 报表注册存储单、或多据数据包的表单元数据信息
        /// </summary>
        FormMetadata ReportFormMetaData { get; set; }


    }
}
