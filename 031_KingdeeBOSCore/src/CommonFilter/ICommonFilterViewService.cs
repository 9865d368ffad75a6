using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using System;

namespace Kingdee.BOS.Core.CommonFilter
{
#pragma warning disable CS0612 // 类型或成员已过时
    /// <summary>
    /// The view is disposable and should be disposed with its form.
    /// </summary>
    public interface ICommonFilterViewService : IDynamicFormViewService, IDisposable
    {
        /// <summary>
        /// 检查筛选面板确定后的条件是否大于255个。支持32767个条件。
        /// </summary>
        bool CheckFilterConditionCount { get; set; }
    }
#pragma warning restore CS0612 // 类型或成员已过时
}
