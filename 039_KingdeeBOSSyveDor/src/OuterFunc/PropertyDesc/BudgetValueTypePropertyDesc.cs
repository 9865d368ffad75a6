/*
 * Defines a required drop-down of five value-basis options whose default is "3". EnumId and Value
 * are the same string for each item, and Seq sets the display order.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 取值口径枚举
    /// </summary>
    public class BudgetValueTypePropertyDesc : ComboxPropertyDesc
    {
        protected override void InitEnumItems()
        {
            // Assigns a new list on every call, replacing any items set before, so the five
            // entries are not added twice.
            Items = new List<EnumItem>();
            // Seq 1 places option "3" first so that the list starts with the default value
            // returned by DefaultValue.
            Items.Add(new EnumItem() { EnumId = "3", Value = "3", Seq = 1, Caption = new LocaleValue(ResManager.LoadKDString("原始预算数+调整数","002410000005065",SubSystemType.GARTEDOR)) });
            Items.Add(new EnumItem() { EnumId = "1", Value = "1", Seq = 2, Caption = new LocaleValue(ResManager.LoadKDString("原始预算数", "002410000005066", SubSystemType.GARTEDOR))});
            Items.Add(new EnumItem() { EnumId = "2", Value = "2", Seq = 3, Caption = new LocaleValue(ResManager.LoadKDString("仅预算调整数", "002410000005067", SubSystemType.GARTEDOR))});

            Items.Add(new EnumItem() { EnumId = "4", Value = "4", Seq = 4, Caption = new LocaleValue(ResManager.LoadKDString("仅计入原始数的调整", "002410030035497", SubSystemType.GARTEDOR)) });
            Items.Add(new EnumItem() { EnumId = "5", Value = "5", Seq = 5, Caption = new LocaleValue(ResManager.LoadKDString("仅计入调整数的调整", "002410030035498", SubSystemType.GARTEDOR)) });
        }


        public override bool IsMustInput
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// "3" must match the Value of one of the items built in InitEnumItems.
        /// </summary>
        public override object DefaultValue
        {
            get
            {
                return "3";
            }
        }
    }
}
