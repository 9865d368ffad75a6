/*
 * Defines a required drop-down parameter with three fixed amount kinds, valued 1 to 3 and
 * defaulting to 1: original-currency amount, original amount converted to local currency, and
 * combined local-currency amount.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 取数参数面板属性描述 - 数据类型
    /// </summary>
    public class BudgetDataTypePropertyDesc : ComboxPropertyDesc
    {
        protected override void InitEnumItems()
        {
            // Items is replaced rather than appended to, so each call leaves exactly these three
            // choices. EnumId, Value and Seq are kept equal for every item.
            Items = new List<EnumItem>();
            Items.Add(new EnumItem
            {
                EnumId = "1",
                Value = "1",
                Seq = 1,
                Caption = new LocaleValue(ResManager.LoadKDString("原币金额", "002410030020905", SubSystemType.BOS))//原币金额
            });
            Items.Add(new EnumItem
            {
                EnumId = "2",
                Value = "2",
                Seq = 2,
                Caption = new LocaleValue(ResManager.LoadKDString("原币折合本位币金额", "002410000003788", SubSystemType.BOS))//原币折合本位币金额
            });
            Items.Add(new EnumItem
            {
                EnumId = "3",
                Value = "3",
                Seq = 3,
                Caption = new LocaleValue(ResManager.LoadKDString("综合本位币金额", "002410000003789", SubSystemType.BOS))//综合本位币金额
            });
        }
        public override bool IsMustInput
        {
            get
            {
                return true;
            }
        }

        public override object DefaultValue
        {
            get
            {
                // Fixed at the first item's value, ignoring any configured default.
                return "1";
            }
        }
    }
}
