/*
 * Declares a base-data parameter that keeps the base class's empty filter and its default form,
 * table and key settings.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 科目余额 - 科目来源
    /// </summary>
    public class BudgetItemDataTypePropertyDesc : BaseDataPropertyDesc
    {
        public override string GetFilter(FunctionElementAdpter adpter)
        {
            return base.GetFilter(adpter);
            
        }
    }
}
