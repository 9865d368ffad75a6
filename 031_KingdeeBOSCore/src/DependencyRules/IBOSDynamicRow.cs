using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 行引用
    /// </summary>
    public interface IBOSDynamicRow
    {
        /// <summary>
        /// Dynamic member access by field key; returns false when the key cannot be resolved.
        /// </summary>
        bool TryGetMember(string key, out Object result);

        /// <summary>
        /// Returns false instead of throwing when the value cannot be set.
        /// </summary>
        bool TrySetMember(string key, Object value);

        //
        // 摘要:
        //     模型数据
        IDynamicFormModel Model { get; }
        //
        // 摘要:
        //     分录名或子实体名
        BOSTable ActiveTable { get; }
        //
        // 摘要:
        //     实体对应的动态对象
        DynamicObject ActiveObject { get; }

        /// <summary>
        /// 获取字段值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        object GetFieldValue(string key);

        /// <summary>
        /// 获取字段简单类型值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        object GetFieldSimpleValue(string key);
    }
}
