using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.SystemParameter
{
    /// <summary>
    /// 系统参数数据模型
    /// </summary>
    public interface ISystemParameterModel : IDynamicFormModel, IDisposable
    {
        /// <summary>
        /// 参数上下文
        /// </summary>
        SystemParameterContext ParameterContext { set; get; }

    }
}
