/*
 * Offers a two-choice drop-down for the consolidation adjustment type: before adjustment or after.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 合并调整类型参数描述
    /// </summary>
    public class CRAdjustPropertyDesc : ComboxPropertyDesc
    {

        /// <summary>
        /// Replaces Items with a new list instead of adding to the base list, so there are exactly
        /// two entries: B with Seq 1 and A with Seq 2. The stored Value equals the EnumId, and the
        /// captions come from localized resources.
        /// </summary>
        protected override void InitEnumItems()
        {
            Items = new List<EnumItem>();
            Items.Add(new EnumItem()
            {
                EnumId = "B",
                Value = "B",
                Seq = 1,
                Caption = new LocaleValue(ResManager.LoadKDString("调整前", "002410030021622", SubSystemType.REPORT))
            });
            Items.Add(new EnumItem()
            {
                EnumId = "A",
                Value = "A",
                Seq = 2,
                Caption = new LocaleValue(ResManager.LoadKDString("调整后", "002410030021623", SubSystemType.REPORT))
            });
        }
    }
}
