/*
 * Offers a two-item combo of net value sign types, codes 0 and 1, with 0 as the default. Each code
 * becomes an EnumItem Value, with its loaded text as the Caption.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{  
     public class ReAcctNetTypePropertyDesc : ComboxPropertyDesc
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
            // Keys are strings, so the stored Value is the text 0 or 1 rather than an integer.
            _itemDict.Add("0", ResManager.LoadKDString("0   净值负数", "002410030032195", SubSystemType.GL));//Negative net value
            _itemDict.Add("1", ResManager.LoadKDString("1   净值正数", "002410030032196", SubSystemType.GL));//Positive net value
          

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
                // Matches the key 0 added above, so a new element starts on that item.
                return "0";
            }
        }
    }
}
