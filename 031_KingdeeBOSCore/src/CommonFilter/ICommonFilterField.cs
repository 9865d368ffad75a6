using System.Data;
using System.ServiceModel;

using Kingdee.BOS.Core.DynamicForm.Operation;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// A column that can be shown in a filter scheme, tied to the entity it belongs to.
    /// </summary>
    public interface ICommonFilterField
    {
        /// <summary>
        /// 字段标识
        /// </summary>
        string Key { get; set; }
        /// <summary>
        /// 字段名称
        /// </summary>
        string FieldName { get; set; }
        /// <summary>
        /// 字段别名
        /// </summary>
        LocaleValue Caption { get; set; }
        /// <summary>
        /// 显示列所属实体
        /// </summary>
        string EntityKey { get; set; }
        /// <summary>
        /// Display name of EntityKey's entity, shown to tell apart columns with the same name.
        /// </summary>
        LocaleValue EntityCaption { get; set; }
    }
}
