/*
 * Offers a two-item combo of opening and ending figure types, codes C and Y, with Y as the
 * default. Each code becomes an EnumItem Value, with its loaded text as the Caption.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{  
     public class ReAcctTakingTypePropertyDesc : ComboxPropertyDesc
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
            // C and Y are also keys in AcctExtTakingTypePropertyDesc, paired there with different
            // captions, so a code's meaning depends on which descriptor produced it.
            _itemDict.Add("C", ResManager.LoadKDString("C   期初数", "002410030032251", SubSystemType.GL));//Category initial
            _itemDict.Add("Y", ResManager.LoadKDString("Y   期末数", "002410030032252", SubSystemType.GL));//Category Ending
          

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
                return "Y";
            }
        }
    }
}
