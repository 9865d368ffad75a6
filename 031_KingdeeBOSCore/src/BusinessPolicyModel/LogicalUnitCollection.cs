/*
 * Keyed collection of logical units in which each unit is found by its Name, which GetKeyForItem
 * returns.
 */
using Kingdee.BOS.Collections.ObjectModel;

namespace Kingdee.BOS.Core.BusinessPolicyModel
{
    /// <summary>
    /// 逻辑单元集合
    /// </summary>
    public class LogicalUnitCollection : LazyKeyedCollection<string, LogicalUnit>
    {
        protected override string GetKeyForItem(LogicalUnit item)
        {
            return item.Name;
        }
    }
}
