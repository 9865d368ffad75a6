/*
 * Customer-group selector that reuses GroupPropertyDesc and supplies only its table name.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 客群组属性
    /// </summary>
    public class CustomerGroupPropertyDesc : GroupPropertyDesc
    {
        public override string DBTableName => "T_BD_CUSTOMERGROUP";
    }
}
