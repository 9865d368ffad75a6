/*
 * Model contract for system parameter forms. It extends the dynamic form model with a parameter
 * level, a business object identifier and a global-user flag.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.SystemParameter
{
    /// <summary>
    /// Implementers must also supply Dispose through IDisposable.
    /// </summary>
    public interface ISystemParameterBaseModel : IDynamicFormModel, IDisposable
    {
        /// <summary>
        ///  参数级别
        /// </summary>
        int ParameterLevel { set; get; }

        /// <summary>
        /// 业务对象标识
        /// </summary>
        string BusinessObjectId { set; get; }

        /// <summary>
        /// 全局用户参数
        /// </summary>
        bool IsGlobalUserParameter { set; get; }
    }
}
