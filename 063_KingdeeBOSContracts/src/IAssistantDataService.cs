/*
 * Declares duplicate checks on an assistant-data record, one for its name and one for its code.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// The name check returns an int with three states, including -1 for failure, while the code
    /// check returns bool, so callers must handle them differently.
    /// </summary>
    public interface IAssistantDataService
    {
        /// <summary>
        /// 判断是否存在相同名称的辅助资料
        /// </summary>
        /// <returns>1-存在，0-不存在，-1-判断失败</returns>
        int IsExistSameName(Context ctx, DynamicObject dynamicObject);

        /// <summary>
        /// 判断是否存在相同编码的辅助资料
        /// </summary>
        /// <returns>是否存在</returns>
        bool IsExistSameCode(Context ctx, DynamicObject dynamicObject);
    }
}
