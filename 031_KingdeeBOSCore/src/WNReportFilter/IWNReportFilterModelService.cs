using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.WNReportFilter
{
    /// <summary>
    /// 标准报表过滤条件模型服务
    /// </summary>
    public interface IWNReportFilterModelService : ICommonFilterModelService, IDynamicFormModelService
    {
        /// <summary>
        /// 报表注册存储单、或多据数据包的表单元数据信息
        /// </summary>
        FormMetadata ReportFormMetaData { get; set; }
        /// <summary>
        /// 实体列表
        /// </summary>
        EntityObject EntityObject { get; }
        /// <summary>
        /// 是否返回单据体信息
        /// </summary>
        bool IsDspDetailInfo { get; set; }
        /// <summary>
        /// 方案实体
        /// </summary>
        WNReportFilterSchemeEntity SchemeEntity { get; }
        /// <summary>
        /// 切换实体
        /// </summary>
        /// <param name="selection"></param>
        void ChangeEntitySelection(string selection);
    }
}
