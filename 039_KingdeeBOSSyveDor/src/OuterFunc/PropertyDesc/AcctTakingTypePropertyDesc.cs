/*
 * Builds a combo list whose code-to-caption pairs come from TakingTypeUtil.GetAcctTakingType
 * rather than being listed here. Each pair becomes an EnumItem with the code as Value and the text
 * as Caption, and Y is the default.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System.Collections.Generic;
using Kingdee.BOS.MeldaRo;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class AcctTakingTypePropertyDesc : ComboxPropertyDesc
    {
        /// <summary>
        /// 构造环境
        /// </summary>
        Dictionary<string, string> _itemDict = new Dictionary<string, string>();


        /// <summary>
        /// 初始化枚举项
        /// </summary>
        protected override void InitEnumItems()
        {
            base.InitEnumItems();
            // Replaces the field's empty dictionary with the util's result, and the loop below
            // adds whatever entries it holds.
            _itemDict = Kingdee.BOS.MeldaRo.TakingTypeUtil.GetAcctTakingType();

            foreach (var item in _itemDict)
            {
                EnumItem enumItem = new EnumItem();
                enumItem.Value = item.Key;
                enumItem.Caption = new LocaleValue(item.Value);
                this.Items.Add(enumItem);
            }

        }

        public override object DefaultValue
        {
            get
            {
                // The default matches an item only if the util's dictionary contains the key Y.
                return "Y";
            }
        }
    }
}
